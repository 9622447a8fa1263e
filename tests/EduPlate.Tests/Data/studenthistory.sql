-- A grade of the school with two classes and its virtual class; three students in class 1, one
-- who left a month ago (on leave of absence, type 4) with its and its parent's accounts switched
-- off, and the accounts of a student in class 1 and its parent.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1301, 0, '离校届', 11, 0, 2, 0), (1302, 1301, '1班', 12, 0, 2, 1), (1303, 1301, '2班', 12, 0, 2, 2),
  (1309, 1301, 'V班', 12, 1, 2, 99)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES (1301, 211, '2025', 3, 0, 2);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1302, 1301, '1班', '01', 2), (1303, 1301, '2班', '02', 2), (1309, 1301, 'V班', '999', 2);
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID, IsRelease) VALUES
  (1310, 'sch1_s13a', '0192023A7BBD73250516F069DF18B500', '吴一', 5, 2, 1302, 1),
  (1311, 'sch1_p13a', '0192023A7BBD73250516F069DF18B500', '吴一家长', 6, 2, 1302, 1),
  (1312, 'sch1_s13d', '0192023A7BBD73250516F069DF18B500', '吴四', 5, 2, 1309, 0),
  (1313, 'sch1_p13d', '0192023A7BBD73250516F069DF18B500', '吴四家长', 6, 2, 1309, 0);
INSERT IGNORE INTO eduParentChild (Child_ID, Parent_ID) VALUES (1310, 1311), (1312, 1313);
INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, TYBH, Sex, Birthday, IsJieDu, IsOut, Class_ID, User_ID, Unit_ID) VALUES
  (1301, 'H1301', '吴一', 'TH1301', 1, '2012-01-01', 0, 0, 1302, 1310, 2),
  (1302, 'H1302', '吴二', 'TH1302', 2, '2012-02-02', 0, 0, 1302, NULL, 2),
  (1303, 'H1303', '吴三', 'TH1303', 1, '2012-03-03', 0, 0, 1302, NULL, 2),
  (1304, 'H1304', '吴四', 'TH1304', 2, '2012-04-04', 1, 4, 1309, 1312, 2);
INSERT IGNORE INTO eduStudentClass (ID, Student_ID, StudentNo, Class_ID, InClassType_ID, BeginDate, BeginSTerm_ID,
  OutClassType_ID, EndDate, EndSTerm_ID, OutRemark) VALUES
  (1301, 1301, 'H1301', 1302, 4, '2025-09-01', 211, NULL, NULL, NULL, ''),
  (1302, 1302, 'H1302', 1302, 4, '2025-09-01', 211, NULL, NULL, NULL, ''),
  (1303, 1303, 'H1303', 1302, 4, '2025-09-01', 211, NULL, NULL, NULL, ''),
  (1304, 1304, 'H1304', 1302, 4, '2025-09-01', 211, 4, NOW() - INTERVAL 30 DAY, 211, '病休');
