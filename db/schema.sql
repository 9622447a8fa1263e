-- EduPlate's tables, in MariaDB's dialect.

CREATE TABLE sysUnit (
  Unit_ID INT NOT NULL PRIMARY KEY,
  UnitID VARCHAR(50) NOT NULL,
  UnitName VARCHAR(100) NOT NULL,
  IsCenter BOOLEAN NOT NULL DEFAULT 0,
  UnitType_ID INT NOT NULL DEFAULT 0
);

-- IsRelease: the account may sign in (User_ChangeState turns it over).
CREATE TABLE sysUser (
  User_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  LoginID VARCHAR(50) NOT NULL UNIQUE,
  PassWord VARCHAR(64) NOT NULL DEFAULT '',
  UserName VARCHAR(50) NOT NULL,
  UserNo VARCHAR(50) NOT NULL DEFAULT '',
  UserType_ID INT NOT NULL,
  Unit_ID INT NOT NULL,
  Organization_ID INT NOT NULL DEFAULT 0,
  IsRelease BOOLEAN NOT NULL DEFAULT 1,
  State INT NOT NULL DEFAULT 1,
  Sex INT NOT NULL DEFAULT 1,
  Nick VARCHAR(50) NOT NULL DEFAULT '',
  QQ VARCHAR(50) NOT NULL DEFAULT '',
  MSN VARCHAR(100) NOT NULL DEFAULT '',
  Email VARCHAR(100) NOT NULL DEFAULT '',
  Tel VARCHAR(50) NOT NULL DEFAULT '',
  MPhone VARCHAR(50) NOT NULL DEFAULT '',
  Photo VARCHAR(200) NOT NULL DEFAULT '',
  ReMark VARCHAR(500) NOT NULL DEFAULT ''
);

-- Kind: N department, T teacher group, G grade, C class.
CREATE TABLE sysOrgType (
  OrgType_ID INT NOT NULL PRIMARY KEY,
  OrgTypeName VARCHAR(50) NOT NULL,
  Kind CHAR(1) NOT NULL
);

-- Which types an organisation of type POrgType_ID may hold (0: the unit itself).
CREATE TABLE sysOrgTypeChild (
  POrgType_ID INT NOT NULL,
  OrgType_ID INT NOT NULL,
  PRIMARY KEY (POrgType_ID, OrgType_ID)
);

-- Each unit's organisations are one tree; POrganization_ID 0 is the unit.
CREATE TABLE sysOrganization (
  Organization_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  POrganization_ID INT NOT NULL DEFAULT 0,
  OrganizationName VARCHAR(100) NOT NULL,
  OrgType_ID INT NOT NULL,
  IsVirtual BOOLEAN NOT NULL DEFAULT 0,
  Unit_ID INT NOT NULL,
  Sort INT NOT NULL DEFAULT 0
);

CREATE TABLE sysOrgLeader (
  OrgLeader_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Organization_ID INT NOT NULL,
  User_ID INT NOT NULL,
  Role_ID INT NOT NULL,
  TitleName VARCHAR(150) NOT NULL,
  UserName VARCHAR(50) NOT NULL,
  IsMain BOOLEAN NOT NULL,
  AssumeDate DATETIME NOT NULL,
  LeaveDate DATETIME NULL
);

CREATE TABLE sysModule (
  Module_ID INT NOT NULL PRIMARY KEY,
  ModuleName VARCHAR(100) NOT NULL,
  Url VARCHAR(200) NOT NULL,
  OrgTree VARCHAR(20) NULL,
  Sort INT NOT NULL DEFAULT 0
);

-- A grant to a user type of a unit, or to one user; Right_ID 0 holds every right.
CREATE TABLE sysGrant (
  Grant_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Unit_ID INT NOT NULL,
  UserType_ID INT NULL,
  User_ID INT NULL,
  Module_ID INT NOT NULL,
  Right_ID INT NOT NULL DEFAULT 0
);

CREATE TABLE sysRole (
  Role_ID INT NOT NULL PRIMARY KEY,
  RoleName VARCHAR(50) NOT NULL
);

CREATE TABLE sysOperateLog (
  Log_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  User_ID INT NOT NULL,
  Unit_ID INT NOT NULL,
  OperateTime DATETIME NOT NULL,
  Operate_SortID INT NOT NULL,
  IsCritical BOOLEAN NOT NULL,
  Content TEXT NOT NULL
);

CREATE TABLE sysConfig (
  Unit_ID INT NOT NULL,
  Module_ID INT NOT NULL,
  ConfigKey VARCHAR(100) NOT NULL,
  ConfigValue TEXT NULL,
  PRIMARY KEY (Unit_ID, Module_ID, ConfigKey)
);

-- A grade is an organisation of kind G; its class data, and its current standard term.
CREATE TABLE eduGrade (
  Grade_ID INT NOT NULL PRIMARY KEY,
  STerm_ID INT NOT NULL DEFAULT 0,
  RXNF VARCHAR(10) NOT NULL DEFAULT '',
  XZ INT NOT NULL DEFAULT 3,
  IsLocked BOOLEAN NOT NULL DEFAULT 0,
  Unit_ID INT NOT NULL
);

-- A class is an organisation of kind C under its grade; the virtual class (ClassNo 999) holds a
-- grade's students who wait for a class or have left.
CREATE TABLE eduClass (
  Class_ID INT NOT NULL PRIMARY KEY,
  Grade_ID INT NOT NULL,
  ClassName VARCHAR(50) NOT NULL,
  ClassNo VARCHAR(10) NOT NULL,
  Unit_ID INT NOT NULL
);

-- The organisation each unit hangs its grades (and its teacher groups) under.
CREATE TABLE eduUnitPOrg (
  Unit_ID INT NOT NULL PRIMARY KEY,
  GradePOrg_ID INT NOT NULL DEFAULT 0,
  TeacherPOrg_ID INT NOT NULL DEFAULT 0
);

-- Standard grades (a year of a school stage) and standard terms (see the seed for their ids).
CREATE TABLE eduSGrade (
  SGrade_ID INT NOT NULL PRIMARY KEY,
  SGradeName VARCHAR(50) NOT NULL,
  MinGradeName VARCHAR(20) NOT NULL,
  IsGraduate BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE eduSTerm (
  STerm_ID INT NOT NULL PRIMARY KEY,
  SGrade_ID INT NOT NULL,
  STermName VARCHAR(50) NOT NULL,
  MinTermName VARCHAR(20) NOT NULL,
  IsGraduate BOOLEAN NOT NULL DEFAULT 0
);

-- Employees: an employee beside the platform account (User_ID -1: none), the departments
-- they passed through (one row per stay; OutDate NULL while there) and how they came and went.
CREATE TABLE eduEmployee (
  Employee_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  EmployeeNo VARCHAR(50) NOT NULL,
  EmployeeName VARCHAR(50) NOT NULL,
  Sex INT NOT NULL DEFAULT 1,
  Organization_ID INT NOT NULL DEFAULT 0,
  User_ID INT NOT NULL DEFAULT -1,
  Unit_ID INT NOT NULL,
  IsOut BOOLEAN NOT NULL DEFAULT 0,
  OutDate DATETIME NULL
);

CREATE TABLE eduEmployeeOrg (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Employee_ID INT NOT NULL,
  EmployeeNo VARCHAR(50) NOT NULL,
  Organization_ID INT NOT NULL,
  InOrgType_ID INT NOT NULL,
  InDate DATETIME NOT NULL,
  InRemark VARCHAR(500) NOT NULL DEFAULT '',
  OutOrgType_ID INT NULL,
  OutDate DATETIME NULL,
  OutRemark VARCHAR(500) NOT NULL DEFAULT ''
);

CREATE TABLE eduInOrgType (
  InOrgType_ID INT NOT NULL PRIMARY KEY,
  InOrgTypeName VARCHAR(50) NOT NULL
);

CREATE TABLE eduOutOrgType (
  OutOrgType_ID INT NOT NULL PRIMARY KEY,
  OutOrgTypeName VARCHAR(50) NOT NULL
);

-- School terms and advancing grades
-- A unit's school terms: Term_ID = school year * 10 + half (1 upper, 2 lower).
CREATE TABLE eduTerm (
  Term_ID INT NOT NULL,
  Unit_ID INT NOT NULL,
  TermName VARCHAR(50) NOT NULL,
  BeginDate DATETIME NOT NULL,
  EndDate DATETIME NOT NULL,
  PRIMARY KEY (Unit_ID, Term_ID)
);

-- Teaching assignments: who teaches which course in which class, in a standard term.
CREATE TABLE eduCCT (
  CCT_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Class_ID INT NOT NULL,
  Course_ID INT NOT NULL,
  User_ID INT NOT NULL,
  STerm_ID INT NOT NULL,
  UNIQUE KEY (Class_ID, Course_ID, User_ID, STerm_ID)
);

-- Subjects and courses. Subject_ID is a code chosen from the free ones; Unit_ID 0 marks
-- the common subjects and courses that the centre unit keeps for every school.
CREATE TABLE eduSubject (
  Subject_ID INT NOT NULL PRIMARY KEY,
  SubjectName VARCHAR(50) NOT NULL,
  IsMain BOOLEAN NOT NULL DEFAULT 0,
  QZ DECIMAL(6,2) NOT NULL DEFAULT 1,
  Unit_ID INT NOT NULL DEFAULT 0
);

-- A course is a subject taught in one standard term.
CREATE TABLE eduCourse (
  Course_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CourseName VARCHAR(100) NOT NULL,
  Subject_ID INT NOT NULL,
  STerm_ID INT NOT NULL,
  Unit_ID INT NOT NULL DEFAULT 0
);

-- Teacher groups: a teacher group is an organisation of kind T; a lesson-preparation group
-- names one subject and one standard grade (SGrade_ID, Subject_ID), any other group NULL there
-- and a list of subjects and of standard grades instead (SubjectIDs, SGradeIDs: ids joined by
-- commas; SGradeIDs '0' or '' for every grade).
CREATE TABLE eduTrGroup (
  TrGroup_ID INT NOT NULL PRIMARY KEY,
  SGrade_ID INT NULL,
  Subject_ID INT NULL,
  SGradeIDs VARCHAR(500) NOT NULL DEFAULT '',
  SubjectIDs VARCHAR(500) NOT NULL DEFAULT '',
  Unit_ID INT NOT NULL
);

-- Students: a student beside the platform account (User_ID NULL: none), in one class at a time
-- (Class_ID; the grade's virtual class once out of school). Sex 1 male, 2 female; Birthday as
-- entered (yyyy-MM-dd); IsJieDu 0 no, 1 from the city, 2 from another province; IsZJ 1 while on
-- the school's register; IsOut 0 in school, else the out-class type the student left by.
CREATE TABLE eduStudent (
  Student_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  StudentNo VARCHAR(50) NOT NULL,
  StudentName VARCHAR(50) NOT NULL,
  TYBH VARCHAR(50) NOT NULL DEFAULT '',
  Sex INT NOT NULL DEFAULT 1,
  Birthday VARCHAR(20) NOT NULL DEFAULT '',
  IsJieDu INT NOT NULL DEFAULT 0,
  IsZJ INT NOT NULL DEFAULT 1,
  IsOut INT NOT NULL DEFAULT 0,
  WL_ID INT NULL,
  ZJUnit_ID INT NULL,
  Class_ID INT NOT NULL,
  User_ID INT NULL,
  Unit_ID INT NOT NULL,
  KEY (Class_ID),
  KEY (User_ID)
);

-- A student's stays in classes, one row each (EndDate NULL while there), with the grade's standard
-- term at either end, how and why the student came and went.
CREATE TABLE eduStudentClass (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Student_ID INT NOT NULL,
  StudentNo VARCHAR(50) NOT NULL,
  Class_ID INT NOT NULL,
  InClassType_ID INT NOT NULL,
  BeginDate DATETIME NOT NULL,
  BeginSTerm_ID INT NOT NULL DEFAULT 0,
  InRemark VARCHAR(500) NOT NULL DEFAULT '',
  OutClassType_ID INT NULL,
  EndDate DATETIME NULL,
  EndSTerm_ID INT NULL,
  OutRemark VARCHAR(500) NOT NULL DEFAULT '',
  KEY (Student_ID)
);

CREATE TABLE eduInClassType (
  InClassType_ID INT NOT NULL PRIMARY KEY,
  InClassTypeName VARCHAR(50) NOT NULL
);

CREATE TABLE eduOutClassType (
  OutClassType_ID INT NOT NULL PRIMARY KEY,
  OutClassTypeName VARCHAR(50) NOT NULL
);

-- A parent's account (UserType 6) linked to a child's account (the student's User_ID); one
-- parent per child.
CREATE TABLE eduParentChild (
  Child_ID INT NOT NULL PRIMARY KEY,
  Parent_ID INT NOT NULL,
  KEY (Parent_ID)
);

-- Which standard grades a type of unit (sysUnit.UnitType_ID) teaches.
CREATE TABLE eduUnitTypeSGrade (
  UnitType_ID INT NOT NULL,
  SGrade_ID INT NOT NULL,
  PRIMARY KEY (UnitType_ID, SGrade_ID)
);

-- Exams: exam types (Unit_ID 0: common), unified exams of a unit's term, an exam of one grade
-- in one standard term (UExams_ID: the unified exam it belongs to, 0 none), the exam's courses per
-- class (ECC), the paper's big questions (DT) and small questions (XT) of an exam's course, and
-- the courses marked online (omExamCourse).
CREATE TABLE cjExamType (
  ExamType_ID INT NOT NULL PRIMARY KEY,
  ExamTypeName VARCHAR(50) NOT NULL,
  Unit_ID INT NOT NULL DEFAULT 0,
  Sort INT NOT NULL DEFAULT 0
);

CREATE TABLE cjUExams (
  UExams_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ExamName VARCHAR(100) NOT NULL,
  ExamType_ID INT NOT NULL,
  ExamDate DATETIME NOT NULL,
  Term_ID INT NOT NULL,
  Unit_ID INT NOT NULL
);

CREATE TABLE cjExams (
  Exams_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ExamName VARCHAR(100) NOT NULL,
  ExamType_ID INT NOT NULL,
  Grade_ID INT NOT NULL,
  STerm_ID INT NOT NULL,
  Term_ID INT NOT NULL,
  ExamDate DATETIME NOT NULL,
  Unit_ID INT NOT NULL,
  UExams_ID INT NOT NULL DEFAULT 0
);

-- InCA: 1 marks entered in mark tables, 2 marked online.
CREATE TABLE cjECC (
  ECC_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Exams_ID INT NOT NULL,
  Course_ID INT NOT NULL,
  Class_ID INT NOT NULL,
  InputType INT NOT NULL DEFAULT 1,
  OutType INT NOT NULL DEFAULT 1,
  FullMark INT NOT NULL DEFAULT 100,
  DTS INT NOT NULL DEFAULT 0,
  ExamDate DATETIME NOT NULL,
  Unit_ID INT NOT NULL,
  InCA INT NOT NULL DEFAULT 0,
  IsInputed BOOLEAN NOT NULL DEFAULT 0,
  UNIQUE KEY (Exams_ID, Course_ID, Class_ID)
);

CREATE TABLE cjDT (
  Exams_ID INT NOT NULL,
  Course_ID INT NOT NULL,
  DTH INT NOT NULL,
  DTName VARCHAR(100) NOT NULL,
  FullMark DECIMAL(6,1) NOT NULL DEFAULT 0,
  XTS INT NOT NULL DEFAULT 0,
  PRIMARY KEY (Exams_ID, Course_ID, DTH)
);

CREATE TABLE cjXT (
  Exams_ID INT NOT NULL,
  Course_ID INT NOT NULL,
  DTH INT NOT NULL,
  XTH INT NOT NULL,
  FullMark DECIMAL(6,1) NOT NULL DEFAULT 0,
  PRIMARY KEY (Exams_ID, Course_ID, DTH, XTH)
);

CREATE TABLE omExamCourse (
  Exams_ID INT NOT NULL,
  Course_ID INT NOT NULL,
  PRIMARY KEY (Exams_ID, Course_ID)
);

-- Teachers: a teacher beside the platform account (User_ID -1: none), in a department or a
-- teacher group, with the groups they passed through (one row per stay; OutDate NULL while
-- there; the in/out types are those of eduInOrgType and eduOutOrgType), their details (one row
-- per teacher, -1 where a list was left empty) and the lists those details name.
CREATE TABLE eduTeacher (
  Teacher_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TeacherNo VARCHAR(50) NOT NULL,
  TeacherName VARCHAR(50) NOT NULL,
  Sex INT NOT NULL DEFAULT 1,
  Title VARCHAR(50) NOT NULL DEFAULT '',
  SubjectName VARCHAR(50) NOT NULL DEFAULT '',
  SGradeName VARCHAR(50) NOT NULL DEFAULT '',
  Organization_ID INT NOT NULL DEFAULT 0,
  User_ID INT NOT NULL DEFAULT -1,
  Unit_ID INT NOT NULL,
  IsOut BOOLEAN NOT NULL DEFAULT 0,
  OutDate DATETIME NULL
);

CREATE TABLE eduTeacherOrg (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Teacher_ID INT NOT NULL,
  TeacherNo VARCHAR(50) NOT NULL,
  Organization_ID INT NOT NULL,
  InTRGroupType_ID INT NOT NULL,
  InDate DATETIME NOT NULL,
  InRemark VARCHAR(500) NOT NULL DEFAULT '',
  OutTRGroupType_ID INT NULL,
  OutDate DATETIME NULL,
  OutRemark VARCHAR(500) NOT NULL DEFAULT ''
);

CREATE TABLE eduTeacherDetail (
  TeacherDetail_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Teacher_ID INT NOT NULL UNIQUE,
  Birthday DATETIME NULL,
  Nation_ID INT NOT NULL DEFAULT -1,
  ZZMM_ID INT NOT NULL DEFAULT -1,
  Photo VARCHAR(200) NOT NULL DEFAULT '',
  IDNum VARCHAR(18) NOT NULL DEFAULT '',
  Address VARCHAR(200) NOT NULL DEFAULT '',
  PostCode VARCHAR(6) NOT NULL DEFAULT '',
  MPhone VARCHAR(50) NOT NULL DEFAULT '',
  Tel VARCHAR(50) NOT NULL DEFAULT '',
  EduDegree_ID INT NOT NULL DEFAULT -1,
  XueWei_ID INT NOT NULL DEFAULT -1,
  TeacherRank_ID INT NOT NULL DEFAULT -1,
  Remark VARCHAR(500) NOT NULL DEFAULT ''
);

-- Student status records. Lookups: nations, household types, political status.
CREATE TABLE eduNation (
  Nation_ID INT NOT NULL PRIMARY KEY,
  NationName VARCHAR(50) NOT NULL
);



CREATE TABLE eduHKType (
  HKType_ID INT NOT NULL PRIMARY KEY,
  HKTypeName VARCHAR(50) NOT NULL
);

CREATE TABLE eduZZMM (
  ZZMM_ID INT NOT NULL PRIMARY KEY,
  ZZMMName VARCHAR(50) NOT NULL
);

CREATE TABLE eduEduDegree (
  EduDegree_ID INT NOT NULL PRIMARY KEY,
  EduDegreeName VARCHAR(50) NOT NULL
);

CREATE TABLE eduXueWei (
  XueWei_ID INT NOT NULL PRIMARY KEY,
  XueWeiName VARCHAR(50) NOT NULL
);

CREATE TABLE eduTeacherRank (
  TeacherRank_ID INT NOT NULL PRIMARY KEY,
  TeacherRankName VARCHAR(50) NOT NULL
);

-- Class split: a grade's students under a split (one row each, while it runs): the class they
-- were in when taken in (OClass_ID; the virtual class for those waiting), the class the split puts
-- them in (Class_ID; the virtual class while waiting) and the mark they are split by.
CREATE TABLE eduFenBan (
  Student_ID INT NOT NULL PRIMARY KEY,
  Grade_ID INT NOT NULL,
  Unit_ID INT NOT NULL,
  OClass_ID INT NOT NULL,
  Class_ID INT NOT NULL,
  Mark DECIMAL(6,1) NOT NULL DEFAULT 0,
  KEY (Grade_ID, Unit_ID),
  KEY (Class_ID)
);

-- Student accounts: each user's sign-ins, counted by Login.aspx (the never-signed-in list).
ALTER TABLE sysUser ADD COLUMN LoginTimes INT NOT NULL DEFAULT 0, ADD COLUMN LastLoginTime DATETIME NULL;

-- Head teachers: a class's head teachers in a standard term, the main one (IsMain) and
-- deputies; one row per teacher, class and term.
CREATE TABLE eduBZR (
  BZR_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Class_ID INT NOT NULL,
  User_ID INT NOT NULL,
  STerm_ID INT NOT NULL,
  IsMain BOOLEAN NOT NULL DEFAULT 0,
  UNIQUE KEY (Class_ID, User_ID, STerm_ID),
  KEY (User_ID)
);

-- The remark fields (Col_ID 1-5) a standard grade shows.
CREATE TABLE eduXJRemarkCol (
  SGrade_ID INT NOT NULL,
  Col_ID INT NOT NULL,
  ColName VARCHAR(50) NOT NULL,
  PRIMARY KEY (SGrade_ID, Col_ID)
);

-- A student's status record beside eduStudent (which keeps StudentNo, Sex, Birthday, IsJieDu);
-- made with its defaults the first time the record is read. IsNY 1 agricultural household; IsCJ
-- disabled; IsJS boarding; IsJW 1 overseas; Photo the file under UpLoad/StuPhoto ('' none).
CREATE TABLE eduXJStudent (
  Student_ID INT NOT NULL PRIMARY KEY,
  XJNo VARCHAR(50) NOT NULL DEFAULT '',
  JG VARCHAR(100) NOT NULL DEFAULT '',
  IDNum VARCHAR(30) NOT NULL DEFAULT '',
  Address VARCHAR(200) NOT NULL DEFAULT '',
  PostCode VARCHAR(10) NOT NULL DEFAULT '',
  JD VARCHAR(100) NOT NULL DEFAULT '',
  HJAddress VARCHAR(200) NOT NULL DEFAULT '',
  HJPostCode VARCHAR(10) NOT NULL DEFAULT '',
  HJJD VARCHAR(100) NOT NULL DEFAULT '',
  Tel VARCHAR(50) NOT NULL DEFAULT '',
  Tel2 VARCHAR(50) NOT NULL DEFAULT '',
  Tel3 VARCHAR(50) NOT NULL DEFAULT '',
  RTDate VARCHAR(50) NOT NULL DEFAULT '',
  RTPlace VARCHAR(100) NOT NULL DEFAULT '',
  TYNo VARCHAR(50) NOT NULL DEFAULT '',
  MilitoryNo VARCHAR(50) NOT NULL DEFAULT '',
  Hobby VARCHAR(200) NOT NULL DEFAULT '',
  ZW VARCHAR(100) NOT NULL DEFAULT '',
  Remark1 VARCHAR(200) NOT NULL DEFAULT '',
  Remark2 VARCHAR(200) NOT NULL DEFAULT '',
  Remark3 VARCHAR(200) NOT NULL DEFAULT '',
  Remark4 VARCHAR(200) NOT NULL DEFAULT '',
  Remark5 VARCHAR(200) NOT NULL DEFAULT '',
  Remark VARCHAR(500) NOT NULL DEFAULT '',
  IsCJ BOOLEAN NOT NULL DEFAULT 0,
  IsJS BOOLEAN NOT NULL DEFAULT 0,
  IsNY INT NOT NULL DEFAULT 0,
  IsJW INT NOT NULL DEFAULT 0,
  Nation_ID INT NULL,
  ZZMM_ID INT NULL,
  HKType_ID INT NULL,
  Photo VARCHAR(100) NOT NULL DEFAULT ''
);

-- Every change of a record, written at once (IsDraft 0) or waiting (1) or sent back (2). Deal 1
-- the base data (eduXJStuDetail), 2 a family member (eduXJFamilyMember), 3 a reward or punishment
-- (eduXJRPLog): the change's data row carries the Edit_ID as its id. Root_ID: the Edit_ID itself
-- for an addition, the row changed for a modification (0 for the base data), minus the row for a
-- deletion.
CREATE TABLE eduXJEditLog (
  Edit_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Student_ID INT NOT NULL,
  Deal INT NOT NULL,
  Root_ID INT NOT NULL DEFAULT 0,
  IsDraft INT NOT NULL DEFAULT 0,
  User_ID INT NOT NULL,
  UserName VARCHAR(50) NOT NULL,
  EditTime DATETIME NOT NULL,
  AuditUser_ID INT NULL,
  AuditUserName VARCHAR(50) NOT NULL DEFAULT '',
  AuditTime DATETIME NULL,
  Unit_ID INT NOT NULL,
  KEY (Student_ID)
);

CREATE TABLE eduXJStuDetail (
  Edit_ID INT NOT NULL PRIMARY KEY,
  Student_ID INT NOT NULL,
  XJStudentNo VARCHAR(50) NOT NULL,
  XJNo VARCHAR(50) NOT NULL DEFAULT '',
  JG VARCHAR(100) NOT NULL DEFAULT '',
  IDNum VARCHAR(30) NOT NULL DEFAULT '',
  Address VARCHAR(200) NOT NULL DEFAULT '',
  PostCode VARCHAR(10) NOT NULL DEFAULT '',
  JD VARCHAR(100) NOT NULL DEFAULT '',
  HJAddress VARCHAR(200) NOT NULL DEFAULT '',
  HJPostCode VARCHAR(10) NOT NULL DEFAULT '',
  HJJD VARCHAR(100) NOT NULL DEFAULT '',
  Tel VARCHAR(50) NOT NULL DEFAULT '',
  Tel2 VARCHAR(50) NOT NULL DEFAULT '',
  Tel3 VARCHAR(50) NOT NULL DEFAULT '',
  RTDate VARCHAR(50) NOT NULL DEFAULT '',
  RTPlace VARCHAR(100) NOT NULL DEFAULT '',
  TYNo VARCHAR(50) NOT NULL DEFAULT '',
  MilitoryNo VARCHAR(50) NOT NULL DEFAULT '',
  Hobby VARCHAR(200) NOT NULL DEFAULT '',
  ZW VARCHAR(100) NOT NULL DEFAULT '',
  Remark1 VARCHAR(200) NOT NULL DEFAULT '',
  Remark2 VARCHAR(200) NOT NULL DEFAULT '',
  Remark3 VARCHAR(200) NOT NULL DEFAULT '',
  Remark4 VARCHAR(200) NOT NULL DEFAULT '',
  Remark5 VARCHAR(200) NOT NULL DEFAULT '',
  Remark VARCHAR(500) NOT NULL DEFAULT '',
  IsCJ BOOLEAN NOT NULL,
  XJIsJieDu INT NOT NULL,
  IsJS BOOLEAN NOT NULL,
  XJSex INT NOT NULL,
  IsNY INT NOT NULL,
  IsJW INT NOT NULL,
  Nation_ID INT NOT NULL,
  ZZMM_ID INT NOT NULL,
  HKType_ID INT NOT NULL,
  Photo VARCHAR(100) NOT NULL DEFAULT '',
  Birthday VARCHAR(20) NOT NULL DEFAULT ''
);

-- IsCurrent: the row stands in the record (a waiting, sent-back or replaced row does not). CSNF
-- the year of birth.
CREATE TABLE eduXJFamilyMember (
  FM_ID INT NOT NULL PRIMARY KEY,
  Student_ID INT NOT NULL,
  Relation VARCHAR(20) NOT NULL,
  FMName VARCHAR(50) NOT NULL,
  CSNF INT NOT NULL,
  ZZMM_ID INT NOT NULL,
  UnitName VARCHAR(100) NOT NULL DEFAULT '',
  Post VARCHAR(50) NOT NULL DEFAULT '',
  UnitAddress VARCHAR(200) NOT NULL DEFAULT '',
  UnitPostCode VARCHAR(10) NOT NULL DEFAULT '',
  RestDay VARCHAR(50) NOT NULL DEFAULT '',
  FMTel VARCHAR(50) NOT NULL DEFAULT '',
  FMTel2 VARCHAR(50) NOT NULL DEFAULT '',
  FMTel3 VARCHAR(50) NOT NULL DEFAULT '',
  IsCurrent BOOLEAN NOT NULL DEFAULT 0,
  KEY (Student_ID)
);

-- RPType 1 a reward, 0 a punishment; RPDate as entered.
CREATE TABLE eduXJRPLog (
  RPLog_ID INT NOT NULL PRIMARY KEY,
  Student_ID INT NOT NULL,
  RPDate VARCHAR(50) NOT NULL,
  RPPlace VARCHAR(100) NOT NULL,
  Descript VARCHAR(1000) NOT NULL,
  RPType BOOLEAN NOT NULL,
  IsCurrent BOOLEAN NOT NULL DEFAULT 0,
  KEY (Student_ID)
);

-- Entry data (InMark1-10: the marks of the grade's entry subjects, eduXJMarkCol MarkType 0, by
-- Col_ID) and leaving data (OutMark0-9: the marks of the leaving subjects, MarkType 2, in their
-- order).
CREATE TABLE eduXJMarkCol (
  MarkCol_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Grade_ID INT NOT NULL,
  MarkType INT NOT NULL,
  Col_ID INT NOT NULL,
  ColName VARCHAR(50) NOT NULL
);

CREATE TABLE eduXJStuInInfo (
  StuInInfo_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Student_ID INT NOT NULL,
  EnrolNo VARCHAR(50) NOT NULL DEFAULT '',
  FromSchool VARCHAR(100) NOT NULL DEFAULT '',
  InMark DECIMAL(8,2) NOT NULL DEFAULT 0,
  InMC INT NOT NULL DEFAULT 0,
  AddMark VARCHAR(50) NOT NULL DEFAULT '',
  InMark1 VARCHAR(20) NOT NULL DEFAULT '', InMark2 VARCHAR(20) NOT NULL DEFAULT '',
  InMark3 VARCHAR(20) NOT NULL DEFAULT '', InMark4 VARCHAR(20) NOT NULL DEFAULT '',
  InMark5 VARCHAR(20) NOT NULL DEFAULT '', InMark6 VARCHAR(20) NOT NULL DEFAULT '',
  InMark7 VARCHAR(20) NOT NULL DEFAULT '', InMark8 VARCHAR(20) NOT NULL DEFAULT '',
  InMark9 VARCHAR(20) NOT NULL DEFAULT '', InMark10 VARCHAR(20) NOT NULL DEFAULT '',
  KEY (Student_ID)
);

CREATE TABLE eduXJStuOutInfo (
  Student_ID INT NOT NULL PRIMARY KEY,
  OutDate VARCHAR(20) NOT NULL DEFAULT '',
  ToSchool VARCHAR(100) NOT NULL DEFAULT '',
  GraduateNo VARCHAR(50) NOT NULL DEFAULT '',
  OutMark0 VARCHAR(20) NOT NULL DEFAULT '', OutMark1 VARCHAR(20) NOT NULL DEFAULT '',
  OutMark2 VARCHAR(20) NOT NULL DEFAULT '', OutMark3 VARCHAR(20) NOT NULL DEFAULT '',
  OutMark4 VARCHAR(20) NOT NULL DEFAULT '', OutMark5 VARCHAR(20) NOT NULL DEFAULT '',
  OutMark6 VARCHAR(20) NOT NULL DEFAULT '', OutMark7 VARCHAR(20) NOT NULL DEFAULT '',
  OutMark8 VARCHAR(20) NOT NULL DEFAULT '', OutMark9 VARCHAR(20) NOT NULL DEFAULT ''
);

-- Status records import and export: the entry data's date (the day it was written), the
-- leaving data's total, the kind of the next school and the major, as the export reads them.
ALTER TABLE eduXJStuInInfo ADD InDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP;
ALTER TABLE eduXJStuOutInfo ADD OutMark VARCHAR(20) NOT NULL DEFAULT '',
  ADD ToSchoolTypeName VARCHAR(50) NOT NULL DEFAULT '', ADD Major VARCHAR(100) NOT NULL DEFAULT '';
