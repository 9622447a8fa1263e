-- Two grades of the school in the school year 2026 (考试六年级 in 六年级上, 考试初一 in 初一上),
-- the lowest and the highest entry year of the school, so that the exam pages take 2026学年第一学期
-- as the current term whatever other tests add; a class each. 考试设置卷 of 考试初一 with 初一语文
-- (course 1) in its class, to be set up; 往期统考 and 往期单考 of the term before.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1601, 0, '考试六年级', 11, 0, 2, 0), (1602, 0, '考试初一', 11, 0, 2, 0),
  (1611, 1601, '1班', 12, 0, 2, 0), (1612, 1602, '1班', 12, 0, 2, 0)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES
  (1601, 161, '2021', 6, 0, 2), (1602, 211, '2026', 3, 0, 2)
ON DUPLICATE KEY UPDATE STerm_ID = VALUES(STerm_ID), RXNF = VALUES(RXNF);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1611, 1601, '1班', '01', 2), (1612, 1602, '1班', '01', 2);
DELETE FROM cjXT WHERE Exams_ID IN (1601, 1602);
DELETE FROM cjDT WHERE Exams_ID IN (1601, 1602);
DELETE FROM cjECC WHERE Exams_ID IN (1601, 1602);
DELETE FROM cjExams WHERE Exams_ID IN (1601, 1602);
DELETE FROM cjUExams WHERE UExams_ID = 1601;
INSERT INTO cjExams (Exams_ID, ExamName, ExamType_ID, Grade_ID, STerm_ID, Term_ID, ExamDate, Unit_ID, UExams_ID) VALUES
  (1601, '考试设置卷', 2, 1602, 211, 20261, '2026-10-10', 2, 0),
  (1602, '往期单考', 2, 1601, 151, 20251, '2025-10-10', 2, 0);
INSERT INTO cjECC (Exams_ID, Course_ID, Class_ID, InputType, OutType, FullMark, DTS, ExamDate, Unit_ID, InCA) VALUES
  (1601, 1, 1612, 1, 1, 100, 0, '2026-10-10', 2, 0);
INSERT INTO cjUExams (UExams_ID, ExamName, ExamType_ID, ExamDate, Term_ID, Unit_ID) VALUES
  (1601, '往期统考', 4, '2026-01-15', 20251, 2);
