-- Grades of the school, each for one test: 1401 (two classes) to renumber, 1421 (two classes)
-- to change the first character, 1411 to make accounts, 1441 for the never-signed-in counts (two
-- students with accounts), 1431 to import into (a class and a student already there).
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1401, 0, '学号届', 11, 0, 2, 0), (1402, 1401, '1班', 12, 0, 2, 1), (1403, 1401, '2班', 12, 0, 2, 2),
  (1421, 0, '首字届', 11, 0, 2, 0), (1422, 1421, '1班', 12, 0, 2, 1), (1423, 1421, '2班', 12, 0, 2, 2),
  (1411, 0, '账号届', 11, 0, 2, 0), (1412, 1411, '1班', 12, 0, 2, 1),
  (1441, 0, '未登录届', 11, 0, 2, 0), (1442, 1441, '1班', 12, 0, 2, 1),
  (1431, 0, '导入届', 11, 0, 2, 0), (1432, 1431, '1班', 12, 0, 2, 1)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES
  (1401, 211, '2024', 3, 0, 2), (1421, 211, '2024', 3, 0, 2), (1411, 221, '2023', 3, 0, 2),
  (1441, 221, '2023', 3, 0, 2), (1431, 221, '2023', 3, 0, 2);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1402, 1401, '1班', '01', 2), (1403, 1401, '2班', '02', 2), (1422, 1421, '1班', '01', 2), (1423, 1421, '2班', '02', 2),
  (1412, 1411, '1班', '01', 2), (1442, 1441, '1班', '01', 2), (1432, 1431, '1班', '01', 2);
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID) VALUES
  (1441, 'sch1_s14a', '0192023A7BBD73250516F069DF18B500', '吴一', 5, 2, 1442),
  (1442, 'sch1_s14b', '0192023A7BBD73250516F069DF18B500', '吴二', 5, 2, 1442);
INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, TYBH, Sex, Birthday, Class_ID, User_ID, Unit_ID) VALUES
  (1401, 'A0101', '蒋一', 'T140101', 1, '2012-01-01', 1402, NULL, 2), (1402, 'A0102', '蒋二', 'T140102', 2, '2012-01-02', 1402, NULL, 2),
  (1403, 'A0201', '蒋三', 'T140201', 1, '2012-02-01', 1403, NULL, 2),
  (1421, 'A0101', '卫一', 'T142101', 1, '2012-01-01', 1422, NULL, 2), (1422, 'A0201', '卫二', 'T142201', 2, '2012-02-01', 1423, NULL, 2),
  (1411, 'B0101', '沈一', 'T141101', 2, '2011-01-01', 1412, NULL, 2), (1412, 'B0102', '沈二', 'T141102', 1, '2011-01-02', 1412, NULL, 2),
  (1441, 'E0101', '吴一', 'T144101', 1, '2011-01-01', 1442, 1441, 2), (1442, 'E0102', '吴二', 'T144102', 2, '2011-01-02', 1442, 1442, 2),
  (1443, 'E0103', '吴三', 'T144103', 1, '2011-01-03', 1442, NULL, 2),
  (1431, 'D0101', '郑一', 'T143101', 1, '2011-01-01', 1432, NULL, 2);
INSERT IGNORE INTO eduStudentClass (ID, Student_ID, StudentNo, Class_ID, InClassType_ID, BeginDate, BeginSTerm_ID) VALUES
  (1401, 1401, 'A0101', 1402, 4, '2024-09-01', 211), (1402, 1402, 'A0102', 1402, 4, '2024-09-01', 211),
  (1403, 1403, 'A0201', 1403, 4, '2024-09-01', 211), (1421, 1421, 'A0101', 1422, 4, '2024-09-01', 211),
  (1422, 1422, 'A0201', 1423, 4, '2024-09-01', 211);
