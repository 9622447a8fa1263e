-- A grade of the school in 初一上 (211) with two classes, set back on each load with no
-- assignments or head teachers; a lesson-preparation group (初一 数学) with two teachers.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1101, 0, '任课级', 11, 0, 2, 0), (1102, 1101, '1班', 12, 0, 2, 1), (1103, 1101, '2班', 12, 0, 2, 2),
  (1104, 0, '初一数学组', 13, 0, 2, 11)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES (1101, 211, '2025', 3, 0, 2)
ON DUPLICATE KEY UPDATE STerm_ID = VALUES(STerm_ID);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1102, 1101, '1班', '01', 2), (1103, 1101, '2班', '02', 2);
INSERT IGNORE INTO eduTrGroup (TrGroup_ID, SGrade_ID, Subject_ID, SGradeIDs, SubjectIDs, Unit_ID) VALUES (1104, 21, 2, '', '', 2);
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID) VALUES
  (1110, 'sch1_rk1', '0192023A7BBD73250516F069DF18B500', '任老师', 3, 2, 1104),
  (1111, 'sch1_rk2', '0192023A7BBD73250516F069DF18B500', '课老师', 3, 2, 1104);
DELETE FROM eduCCT WHERE Class_ID IN (1102, 1103);
DELETE FROM eduBZR WHERE Class_ID IN (1102, 1103);
