-- Seed rows: the centre unit and one school, an administrator for each (password admin123,
-- stored as ITool.MD5), the modules with the ids the pages use, the grants and the leader roles.

INSERT INTO sysUnit (Unit_ID, UnitID, UnitName, IsCenter, UnitType_ID) VALUES
  (1, 'center', '区教育中心', 1, 0),
  (2, 'sch1', '第一中学', 0, 1);

INSERT INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID) VALUES
  (1, 'center_admin', '0192023A7BBD73250516F069DF18B500', '中心管理员', 2, 1),
  (2, 'sch1_admin', '0192023A7BBD73250516F069DF18B500', '学校管理员', 2, 2);

-- OrgTree names the organisation tree whose nodes Default.aspx lists for a page that takes &ID=.
INSERT INTO sysModule (Module_ID, ModuleName, Url, OrgTree, Sort) VALUES
  (102, '部门管理', 'OrgNormal.aspx', 'normal', 1),
  (103, '教研组管理', 'OrgTeacher.aspx', NULL, 2),
  (104, '年级班级管理', 'OrgGradeClass.aspx', NULL, 3),
  (201, '教师管理', 'UserTeacher.aspx', 'dept', 10),
  (202, '职工管理', 'UserEmployee.aspx', 'dept', 11),
  (203, '离职教师', 'UserTeacherHistory.aspx', NULL, 12),
  (204, '离职职工', 'UserEmployeeHistory.aspx', NULL, 13),
  (206, '学生管理', 'StudentSchool.aspx', 'class', 20),
  (207, '离校学生', 'StudentHistory.aspx', 'grade', 21),
  (208, '学生名单导入', 'StudentInput.aspx', 'grade', 22),
  (209, '分班', 'StudentFenBan.aspx', NULL, 23),
  (214, '学号调整', 'StudentNoGenarate.aspx', 'class', 24),
  (215, '学生账号生成', 'StudentUserGenerate.aspx', NULL, 25),
  (211, '科目管理', 'SubjectList.aspx', NULL, 30),
  (212, '课程管理', 'CourseList.aspx', 'subject', 31),
  (216, '升学期', 'UpTerm.aspx', NULL, 32),
  (217, '学期管理', 'TermManage.aspx', NULL, 33),
  (221, '任课教师', 'RenkeTeacher.aspx', 'dept', 40),
  (222, '班级任课', 'RenkeClass.aspx', 'class', 41),
  (223, '班主任', 'BanZhuRen.aspx', 'grade', 42),
  (225, '教师名单导入', 'UserTeacherInput.aspx', NULL, 43),
  (226, '全区学生', 'CenterStudentSchool.aspx', 'grade', 50),
  (231, '统一考试', 'ExamUnite.aspx', NULL, 44),
  (227, '学籍查询', 'XJQuery.aspx', NULL, 51),
  (228, '学籍修改记录', 'XJEditLog.aspx', NULL, 52),
  (229, '学籍审核', 'XJAuditList.aspx', NULL, 53),
  (235, '学生名单', 'XJXSMT.aspx', NULL, 54),
  (236, '学籍统计', 'XJStat.aspx', NULL, 54),
  (237, '班级统计', 'XJClassStat.aspx', NULL, 54),
  (238, '在校生年龄统计', 'XJZXSStat.aspx', NULL, 54),
  (239, '特殊学生统计', 'XJSpecialStudentStat.aspx', NULL, 54),
  (240, '兵役登记统计', 'XJBYStat.aspx', NULL, 54),
  (218, '学籍导入', 'XJStudentInput.aspx', 'grade', 55),
  (219, '学籍导出', 'XJExport.aspx', NULL, 56),
  (16640, '我的学籍', 'XJView.aspx', NULL, 60),
  (16641, '班级学籍', 'XJView.aspx', NULL, 61);

-- Administrators hold every right (0) on every module of their unit; students (5) and
-- parents (6) the own-record module; teachers (3) the class record module.
INSERT INTO sysGrant (Unit_ID, UserType_ID, Module_ID, Right_ID)
  SELECT n.Unit_ID, 2, m.Module_ID, 0 FROM sysUnit n CROSS JOIN sysModule m
  WHERE m.Module_ID NOT IN (16640, 16641);
INSERT INTO sysGrant (Unit_ID, UserType_ID, Module_ID, Right_ID)
  SELECT n.Unit_ID, t.UserType_ID, 16640, 0 FROM sysUnit n CROSS JOIN (SELECT 5 AS UserType_ID UNION SELECT 6) t;
INSERT INTO sysGrant (Unit_ID, UserType_ID, Module_ID, Right_ID)
  SELECT n.Unit_ID, 3, 16641, 0 FROM sysUnit n;

INSERT INTO sysRole (Role_ID, RoleName) VALUES
  (62, '教研组长'), (63, '备课组长'), (72, '年级组长');

-- Organisation types (Kind: N department, T teacher group, G grade, C class) and what each holds.
INSERT INTO sysOrgType (OrgType_ID, OrgTypeName, Kind) VALUES
  (1, '行政部门', 'N'), (2, '科室', 'N'), (10, '教研组', 'T'), (11, '年级', 'G'), (12, '班级', 'C'), (13, '备课组', 'T');
INSERT INTO sysOrgTypeChild (POrgType_ID, OrgType_ID) VALUES
  (0, 1), (0, 2), (1, 1), (1, 2), (2, 2), (11, 12);

-- Each unit's first departments.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1, 0, '教务处', 1, 0, 2, 1),
  (2, 0, '总务处', 1, 0, 2, 2),
  (3, 0, '教研室', 1, 0, 1, 1);

-- Standard grades: SGrade_ID = stage * 10 + year (stage 1 primary, 2 junior, 3 senior), the
-- stage's graduated as year 9; standard terms: STerm_ID = SGrade_ID * 10 + half (1, 2), the
-- graduated with one term.
INSERT INTO eduSGrade (SGrade_ID, SGradeName, MinGradeName, IsGraduate) VALUES
  (11, '一年级', '一年级', 0), (12, '二年级', '二年级', 0), (13, '三年级', '三年级', 0), (14, '四年级', '四年级', 0),
  (15, '五年级', '五年级', 0), (16, '六年级', '六年级', 0), (19, '小学毕业', '小学毕业', 1),
  (21, '初一', '初一', 0), (22, '初二', '初二', 0), (23, '初三', '初三', 0), (29, '初中毕业', '初中毕业', 1),
  (31, '高一', '高一', 0), (32, '高二', '高二', 0), (33, '高三', '高三', 0), (39, '高中毕业', '高中毕业', 1);
INSERT INTO eduSTerm (STerm_ID, SGrade_ID, STermName, MinTermName, IsGraduate)
  SELECT SGrade_ID * 10 + h.Half, SGrade_ID, IF(IsGraduate, SGradeName, CONCAT(SGradeName, IF(h.Half = 1, '上学期', '下学期'))),
    IF(IsGraduate, MinGradeName, CONCAT(MinGradeName, IF(h.Half = 1, '上', '下'))), IsGraduate
  FROM eduSGrade CROSS JOIN (SELECT 1 AS Half UNION SELECT 2) h WHERE h.Half = 1 OR NOT IsGraduate;

-- Employees: how an employee comes into a department (1 is eduUsers.cInOrgType.SelfIn, the
-- move within the school) and leaves it (1 moves to another department, the page shows the
-- department list for it; the others leave the school). The leavers' page takes a year and month
-- as its ID, not a department, so Default lists it without a tree.
INSERT INTO eduInOrgType (InOrgType_ID, InOrgTypeName) VALUES
  (1, '校内调动'), (2, '新进'), (3, '调入'), (4, '返聘');
INSERT INTO eduOutOrgType (OutOrgType_ID, OutOrgTypeName) VALUES
  (1, '校内调动'), (2, '调出'), (3, '辞职'), (4, '退休');

-- The common subjects (Unit_ID 0) and a school's own subject, a few common courses.
INSERT INTO eduSubject (Subject_ID, SubjectName, IsMain, QZ, Unit_ID) VALUES
  (1, '语文', 1, 1, 0), (2, '数学', 1, 1, 0), (3, '英语', 1, 1, 0),
  (4, '物理', 0, 0.8, 0), (5, '化学', 0, 0.8, 0), (6, '体育', 0, 0.5, 0),
  (21, '书法', 0, 0.5, 2);
INSERT INTO eduCourse (CourseName, Subject_ID, STerm_ID, Unit_ID) VALUES
  ('初一语文', 1, 211, 0), ('初一语文', 1, 212, 0), ('初一数学', 2, 211, 0), ('初一数学', 2, 212, 0);

-- Students: how a student comes into a class (1 is eduUsers.cInClassType.Init, also the move
-- from class to class; the add page offers 3 and up) and leaves it (1 moves to another class, the
-- page shows the class list for it; the others leave the school for the grade's virtual class).
INSERT INTO eduInClassType (InClassType_ID, InClassTypeName) VALUES
  (1, '编班'), (2, '复学'), (3, '转入'), (4, '新生入学');
INSERT INTO eduOutClassType (OutClassType_ID, OutClassTypeName) VALUES
  (1, '调班'), (2, '转出'), (3, '退学'), (4, '休学');
-- The school (UnitType 1) teaches the junior and senior grades; unit type 2 the primary ones.
INSERT INTO eduUnitTypeSGrade (UnitType_ID, SGrade_ID) VALUES
  (1, 21), (1, 22), (1, 23), (1, 29), (1, 31), (1, 32), (1, 33), (1, 39),
  (2, 11), (2, 12), (2, 13), (2, 14), (2, 15), (2, 16), (2, 19);

-- Exams: the common exam types.
INSERT INTO cjExamType (ExamType_ID, ExamTypeName, Unit_ID, Sort) VALUES
  (1, '单元测验', 0, 1), (2, '月考', 0, 2), (3, '期中考试', 0, 3), (4, '期末考试', 0, 4);

-- Teachers and status records: the lists a teacher's details and a student's record name
-- (nation, political status (3 is the student record page's default), schooling, degree,
-- professional rank), a few rows each.
INSERT INTO eduNation (Nation_ID, NationName) VALUES
  (1, '汉族'), (2, '蒙古族'), (3, '回族'), (4, '藏族'), (5, '维吾尔族'), (6, '苗族'), (7, '壮族'), (8, '满族');
INSERT INTO eduZZMM (ZZMM_ID, ZZMMName) VALUES
  (1, '中共党员'), (2, '中共预备党员'), (3, '少先队员'), (4, '共青团员'), (5, '民主党派'), (13, '群众');
INSERT INTO eduEduDegree (EduDegree_ID, EduDegreeName) VALUES
  (1, '研究生'), (2, '大学本科'), (3, '大学专科'), (4, '中专'), (5, '高中');
INSERT INTO eduXueWei (XueWei_ID, XueWeiName) VALUES
  (1, '博士'), (2, '硕士'), (3, '学士'), (4, '无');
INSERT INTO eduTeacherRank (TeacherRank_ID, TeacherRankName) VALUES
  (1, '正高级教师'), (2, '高级教师'), (3, '一级教师'), (4, '二级教师'), (5, '三级教师');

-- Student status records: household types, the remark fields the junior grades show.
INSERT INTO eduHKType (HKType_ID, HKTypeName) VALUES
  (1, '本市户口'), (2, '外省市户口'), (3, '港澳台'), (4, '外籍');
INSERT INTO eduXJRemarkCol (SGrade_ID, Col_ID, ColName) VALUES
  (21, 1, '特长'), (22, 1, '特长'), (23, 1, '特长');
