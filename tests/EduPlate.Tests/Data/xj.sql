-- A grade of the school with a class and four students, a grade without students; a student's account (with its
-- parent's) for student 1701, a teacher as the class's head teacher; the head teacher's changes wait for approval (XJClassAudit 1).
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1701, 0, '学籍届', 11, 0, 2, 0), (1702, 1701, '1班', 12, 0, 2, 1), (1703, 0, '学籍空届', 11, 0, 2, 0)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES (1701, 211, '2025', 3, 0, 2), (1703, 311, '2025', 3, 0, 2);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES (1702, 1701, '1班', '01', 2);
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID) VALUES
  (1710, 'sch1_s17a', '0192023A7BBD73250516F069DF18B500', '吴一', 5, 2, 1702),
  (1711, 'sch1_p17a', '0192023A7BBD73250516F069DF18B500', '吴一家长', 6, 2, 1702),
  (1712, 'sch1_t17a', '0192023A7BBD73250516F069DF18B500', '郑老师', 3, 2, 1);
INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, Sex, Birthday, Class_ID, User_ID, Unit_ID) VALUES
  (1701, 'X1701', '吴一', 1, '2012-01-01', 1702, 1710, 2), (1702, 'X1702', '吴二', 2, '2012-02-02', 1702, NULL, 2),
  (1703, 'X1703', '吴三', 1, '2012-03-03', 1702, NULL, 2), (1704, 'X1704', '吴四', 2, '2012-04-04', 1702, NULL, 2);
INSERT IGNORE INTO eduStudentClass (ID, Student_ID, StudentNo, Class_ID, InClassType_ID, BeginDate, BeginSTerm_ID) VALUES
  (1701, 1701, 'X1701', 1702, 1, '2025-09-01', 211), (1702, 1702, 'X1702', 1702, 1, '2025-09-01', 211),
  (1703, 1703, 'X1703', 1702, 1, '2025-09-01', 211), (1704, 1704, 'X1704', 1702, 1, '2025-09-01', 211);
INSERT IGNORE INTO eduParentChild (Child_ID, Parent_ID) VALUES (1710, 1711);
INSERT IGNORE INTO eduBZR (Class_ID, User_ID, STerm_ID, IsMain) VALUES (1702, 1712, 211, 1);
INSERT INTO sysConfig (Unit_ID, Module_ID, ConfigKey, ConfigValue) VALUES (2, 0, 'XJClassAudit', '1')
  ON DUPLICATE KEY UPDATE ConfigValue = '1';
-- Student 1701's entry data with the grade's one entry subject.
INSERT IGNORE INTO eduXJMarkCol (MarkCol_ID, Grade_ID, MarkType, Col_ID, ColName) VALUES (1701, 1701, 0, 1, '入学语文');
INSERT IGNORE INTO eduXJStuInInfo (StuInInfo_ID, Student_ID, EnrolNo, FromSchool, InMark, InMC, InMark1) VALUES
  (1701, 1701, 'L1701', '第一小学', 95, 3, '96');
