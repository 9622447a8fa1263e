-- A grade of the school with two classes (and, once a student leaves, its virtual class), a
-- common grade of the centre with a class of the school; a student's and two parents' accounts.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1201, 0, '学生届', 11, 0, 2, 0), (1202, 1201, '1班', 12, 0, 2, 1), (1203, 1201, '2班', 12, 0, 2, 2),
  (1220, 0, '区统一届', 11, 0, 0, 0), (1221, 1220, '1班', 12, 0, 2, 1)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES
  (1201, 211, '2025', 3, 0, 2), (1220, 211, '2025', 3, 0, 0);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1202, 1201, '1班', '01', 2), (1203, 1201, '2班', '02', 2), (1221, 1220, '1班', '01', 2);
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID, MPhone) VALUES
  (1210, 'sch1_s12a', '0192023A7BBD73250516F069DF18B500', '学生账号甲', 5, 2, 1202, '13800000001'),
  (1211, 'sch1_p12a', '0192023A7BBD73250516F069DF18B500', '家长甲', 6, 2, 1202, '13800000002'),
  (1212, 'sch1_s12b', '0192023A7BBD73250516F069DF18B500', '学生账号乙', 5, 2, 1202, ''),
  (1213, 'sch1_p12b', '0192023A7BBD73250516F069DF18B500', '家长乙', 6, 2, 1202, '');
