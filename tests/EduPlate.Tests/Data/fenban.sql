-- Three grades of the school for the class split, each with its virtual class (V班, 999):
-- 分班甲届 with three empty classes and six new students waiting (two of one name; one with an
-- account and a parent's, both held while the student waits); 分班乙届 with two classes, four
-- waiting students with entry marks, and an exam (listed only past the marks licence); 分班丙届
-- with two classes, the second holding two students who have a stay in it, and one waiting;
-- 分班丁届 with three empty classes and four new students waiting.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1501, 0, '分班甲届', 11, 0, 2, 0), (1502, 1501, '1班', 12, 0, 2, 1), (1503, 1501, '2班', 12, 0, 2, 2),
  (1504, 1501, '3班', 12, 0, 2, 3), (1505, 1501, 'V班', 12, 1, 2, 9),
  (1511, 0, '分班乙届', 11, 0, 2, 0), (1512, 1511, '1班', 12, 0, 2, 1), (1513, 1511, '2班', 12, 0, 2, 2),
  (1515, 1511, 'V班', 12, 1, 2, 9),
  (1521, 0, '分班丙届', 11, 0, 2, 0), (1522, 1521, '1班', 12, 0, 2, 1), (1523, 1521, '2班', 12, 0, 2, 2),
  (1525, 1521, 'V班', 12, 1, 2, 9),
  (1531, 0, '分班丁届', 11, 0, 2, 0), (1532, 1531, '1班', 12, 0, 2, 1), (1533, 1531, '2班', 12, 0, 2, 2),
  (1534, 1531, '3班', 12, 0, 2, 3), (1535, 1531, 'V班', 12, 1, 2, 9)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES
  (1501, 211, '2025', 3, 0, 2), (1511, 211, '2025', 3, 0, 2), (1521, 211, '2025', 3, 0, 2), (1531, 211, '2025', 3, 0, 2);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1502, 1501, '1班', '01', 2), (1503, 1501, '2班', '02', 2), (1504, 1501, '3班', '03', 2), (1505, 1501, 'V班', '999', 2),
  (1512, 1511, '1班', '01', 2), (1513, 1511, '2班', '02', 2), (1515, 1511, 'V班', '999', 2),
  (1522, 1521, '1班', '01', 2), (1523, 1521, '2班', '02', 2), (1525, 1521, 'V班', '999', 2),
  (1532, 1531, '1班', '01', 2), (1533, 1531, '2班', '02', 2), (1534, 1531, '3班', '03', 2), (1535, 1531, 'V班', '999', 2);
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID, IsRelease) VALUES
  (1530, 'sch1_s15a', '0192023A7BBD73250516F069DF18B500', '分甲一', 5, 2, 1505, 0),
  (1531, 'sch1_p15a', '0192023A7BBD73250516F069DF18B500', '分甲一家长', 6, 2, 1505, 0);
INSERT IGNORE INTO eduParentChild (Child_ID, Parent_ID) VALUES (1530, 1531);
INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, Sex, Birthday, Class_ID, User_ID, Unit_ID) VALUES
  (1501, '', '分甲一', 1, '2013-01-01', 1505, 1530, 2), (1502, '', '分甲二', 2, '2013-01-02', 1505, NULL, 2),
  (1503, '', '分甲三', 1, '2013-01-03', 1505, NULL, 2), (1504, '', '分甲四', 2, '2013-01-04', 1505, NULL, 2),
  (1505, '', '周同', 1, '2013-01-05', 1505, NULL, 2), (1506, '', '周同', 1, '2013-01-06', 1505, NULL, 2),
  (1511, '', '分乙一', 1, '2013-02-01', 1515, NULL, 2), (1512, '', '分乙二', 2, '2013-02-02', 1515, NULL, 2),
  (1513, '', '分乙三', 1, '2013-02-03', 1515, NULL, 2), (1514, '', '分乙四', 2, '2013-02-04', 1515, NULL, 2),
  (1521, '0201', '分丙一', 1, '2013-03-01', 1523, NULL, 2), (1522, '0202', '分丙二', 2, '2013-03-02', 1523, NULL, 2),
  (1523, '', '分丙三', 1, '2013-03-03', 1525, NULL, 2),
  (1531, '', '分丁一', 1, '2013-04-01', 1535, NULL, 2), (1532, '', '分丁二', 2, '2013-04-02', 1535, NULL, 2),
  (1533, '', '分丁三', 1, '2013-04-03', 1535, NULL, 2), (1534, '', '分丁四', 2, '2013-04-04', 1535, NULL, 2);
INSERT IGNORE INTO eduStudentClass (ID, Student_ID, StudentNo, Class_ID, InClassType_ID, BeginDate, BeginSTerm_ID) VALUES
  (1521, 1521, '0201', 1523, 4, '2025-09-01', 211), (1522, 1522, '0202', 1523, 4, '2025-09-01', 211);
DELETE FROM eduXJMarkCol WHERE Grade_ID = 1511;
INSERT INTO eduXJMarkCol (Grade_ID, MarkType, Col_ID, ColName) VALUES (1511, 0, 1, '语文'), (1511, 0, 2, '数学');
DELETE FROM eduXJStuInInfo WHERE Student_ID IN (1511, 1512, 1513);
INSERT INTO eduXJStuInInfo (Student_ID, InMark) VALUES (1511, 180), (1512, 195.5), (1513, -3);
INSERT IGNORE INTO cjExams (Exams_ID, ExamName, ExamType_ID, Grade_ID, STerm_ID, Term_ID, ExamDate, Unit_ID, UExams_ID) VALUES
  (1511, '分班摸底考', 2, 1511, 211, 20251, '2025-09-10', 2, 0);
