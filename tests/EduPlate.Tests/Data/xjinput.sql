-- Status records import: a grade of the school with one class (1班), its two entry subjects and a
-- student of it; export: a grade with a class of three students (one off the register), the first
-- with a record, a parent and entry data, the second with leaving data; a second import grade with one class (1班).
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1901, 0, '学籍导入届', 11, 0, 2, 0), (1902, 1901, '1班', 12, 0, 2, 1),
  (1911, 0, '学籍导出届', 11, 0, 2, 0), (1912, 1911, '1班', 12, 0, 2, 1),
  (1921, 0, '学籍导入二届', 11, 0, 2, 0), (1922, 1921, '1班', 12, 0, 2, 1)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES (1901, 311, '2025', 3, 0, 2), (1911, 311, '2024', 3, 0, 2), (1921, 311, '2025', 3, 0, 2);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES (1902, 1901, '1班', '01', 2), (1912, 1911, '1班', '01', 2), (1922, 1921, '1班', '01', 2);
INSERT IGNORE INTO eduXJMarkCol (MarkCol_ID, Grade_ID, MarkType, Col_ID, ColName) VALUES
  (1901, 1901, 0, 1, '语文'), (1902, 1901, 0, 2, '数学'), (1911, 1911, 0, 1, '语文');
INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, Sex, Birthday, IsZJ, Class_ID, Unit_ID) VALUES
  (1901, '190101', '入籍甲', 2, '2010-05-01', 1, 1902, 2),
  (1911, '191101', '冯一', 1, '2009-03-01', 1, 1912, 2), (1912, '191102', '冯二', 2, '2009-04-02', 1, 1912, 2),
  (1913, '191103', '冯三', 1, '2009-05-03', 0, 1912, 2);
INSERT IGNORE INTO eduStudentClass (ID, Student_ID, StudentNo, Class_ID, InClassType_ID, BeginDate, BeginSTerm_ID) VALUES
  (1901, 1901, '190101', 1902, 1, '2025-09-01', 311), (1911, 1911, '191101', 1912, 1, '2024-09-01', 311),
  (1912, 1912, '191102', 1912, 1, '2024-09-01', 311), (1913, 1913, '191103', 1912, 1, '2024-09-01', 311);
INSERT IGNORE INTO eduXJStudent (Student_ID, XJNo, IDNum, Address, Nation_ID, ZZMM_ID, HKType_ID) VALUES
  (1911, 'XJ191101', '110101200903010011', '长安街1号', 3, 4, 1);
INSERT IGNORE INTO eduXJFamilyMember (FM_ID, Student_ID, Relation, FMName, CSNF, ZZMM_ID, UnitName, FMTel, IsCurrent) VALUES
  (1911, 1911, '父亲', '冯父', 1980, 13, '第二工厂', '010-1911', 1);
INSERT IGNORE INTO eduXJStuInInfo (StuInInfo_ID, Student_ID, EnrolNo, FromSchool, InMark, InMC, InMark1, InDate) VALUES
  (1911, 1911, 'L1911', '第三中学', 612.5, 8, '118', '2024-09-01');
INSERT IGNORE INTO eduXJStuOutInfo (Student_ID, OutDate, ToSchool, ToSchoolTypeName, OutMark) VALUES
  (1912, '2027-07-01', '第二大学', '本科', '650');
