-- Student status records (eduXJ): search, the record, family members, rewards and
-- punishments, the change log and its approval; with the few procedures of other areas these
-- pages reach that no file had yet (student search, a parent's child, the head teacher's class,
-- the class's teachers, the grade's earlier terms).
DELIMITER ;;

-- The unit's students of the grade (-1: of every grade) whose number or name holds the keyword.
CREATE PROCEDURE p_edu_eduUsers_StudentGetList3(IN p_Grade_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.Sex, s.IsOut, s.Class_ID, c.Grade_ID,
         IFNULL(CONCAT(g.OrganizationName, o.OrganizationName), '') AS ClassName
  FROM eduStudent s
    JOIN eduClass c ON c.Class_ID = s.Class_ID
    LEFT JOIN sysOrganization o ON o.Organization_ID = s.Class_ID
    LEFT JOIN sysOrganization g ON g.Organization_ID = c.Grade_ID
  WHERE s.Unit_ID = p_Unit_ID AND (p_Grade_ID = -1 OR c.Grade_ID = p_Grade_ID)
    AND CONCAT(s.StudentNo, ' ', s.StudentName) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY c.Grade_ID, s.Class_ID, s.StudentNo, s.Student_ID;
END;;

-- The child's account linked to the parent's; -1 for none.
CREATE PROCEDURE p_edu_eduUsers_ChildGet(IN p_Parent_ID INT)
BEGIN
  SELECT IFNULL((SELECT Child_ID FROM eduParentChild WHERE Parent_ID = p_Parent_ID ORDER BY Child_ID LIMIT 1), -1) AS Child_ID;
END;;

-- The head teachers of the classes at their grade's current standard term.
CREATE PROCEDURE p_edu_eduRenke_BanZhuRenGetList2()
BEGIN
  SELECT b.User_ID, b.Class_ID, b.STerm_ID, b.IsMain, u.UserName
  FROM eduBZR b
    JOIN eduClass c ON c.Class_ID = b.Class_ID
    JOIN eduGrade g ON g.Grade_ID = c.Grade_ID AND g.STerm_ID = b.STerm_ID
    JOIN sysUser u ON u.User_ID = b.User_ID
  ORDER BY b.Class_ID, b.IsMain DESC, b.User_ID;
END;;

CREATE PROCEDURE p_edu_eduRenke_BanZhuRenGetSingle(IN p_Class_ID INT, IN p_STerm_ID INT)
BEGIN
  SELECT b.User_ID, b.Class_ID, b.STerm_ID, u.UserName
  FROM eduBZR b JOIN sysUser u ON u.User_ID = b.User_ID
  WHERE b.Class_ID = p_Class_ID AND b.STerm_ID = p_STerm_ID
  ORDER BY b.IsMain DESC, b.User_ID LIMIT 1;
END;;

-- The standard terms of the grade's (or the class's grade's) stage up to its current one.
CREATE PROCEDURE p_edu_eduTerm_PreSTermGetList(IN p_ID INT)
BEGIN
  DECLARE v_STerm_ID INT;
  SET v_STerm_ID = (SELECT g.STerm_ID FROM eduGrade g
    WHERE g.Grade_ID = p_ID OR g.Grade_ID = (SELECT c.Grade_ID FROM eduClass c WHERE c.Class_ID = p_ID) LIMIT 1);
  SELECT t.STerm_ID, t.SGrade_ID, t.STermName, t.MinTermName
  FROM eduSTerm t
  WHERE t.STerm_ID <= v_STerm_ID AND t.STerm_ID DIV 100 = v_STerm_ID DIV 100
  ORDER BY t.STerm_ID;
END;;

-- The students of a class.
CREATE PROCEDURE p_edu_eduXJ_ZJStudentGetList(IN p_Class_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName
  FROM eduStudent s WHERE s.Class_ID = p_Class_ID
  ORDER BY s.StudentNo, s.Student_ID;
END;;

-- The student's record; the status record is made with its defaults the first time.
CREATE PROCEDURE p_edu_eduXJ_XJStudentGetSingle(IN p_Student_ID INT)
BEGIN
  INSERT IGNORE INTO eduXJStudent (Student_ID) SELECT Student_ID FROM eduStudent WHERE Student_ID = p_Student_ID;
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.Class_ID, c.Grade_ID, s.Sex, s.IsJieDu, s.Birthday,
         x.XJNo, x.JG, x.IDNum, x.Address, x.PostCode, x.JD, x.HJAddress, x.HJPostCode, x.HJJD, x.Tel, x.Tel2, x.Tel3,
         x.RTDate, x.RTPlace, x.TYNo, x.MilitoryNo, x.Hobby, x.ZW, x.Remark1, x.Remark2, x.Remark3, x.Remark4,
         x.Remark5, x.Remark, x.IsCJ, x.IsJS, x.IsNY, x.IsJW, x.Nation_ID, x.ZZMM_ID, x.HKType_ID, x.Photo,
         (SELECT MAX(d.Edit_ID) FROM eduXJStuDetail d WHERE d.Student_ID = s.Student_ID) AS StuDetail_ID
  FROM eduStudent s
    JOIN eduXJStudent x ON x.Student_ID = s.Student_ID
    LEFT JOIN eduClass c ON c.Class_ID = s.Class_ID
  WHERE s.Student_ID = p_Student_ID;
END;;

-- Entry and leaving data, and the grade's entry and leaving subjects.
CREATE PROCEDURE p_edu_eduXJ_XJSingleStudentInInfoGet(IN p_Student_ID INT)
BEGIN
  SELECT StuInInfo_ID, Student_ID, EnrolNo, FromSchool, InDate, InMark, InMC, AddMark, InMark1, InMark2, InMark3, InMark4,
         InMark5, InMark6, InMark7, InMark8, InMark9, InMark10
  FROM eduXJStuInInfo WHERE Student_ID = p_Student_ID ORDER BY StuInInfo_ID LIMIT 1;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJInSubjectGet(IN p_Grade_ID INT)
BEGIN
  SELECT Col_ID, ColName FROM eduXJMarkCol WHERE Grade_ID = p_Grade_ID AND MarkType = 0 ORDER BY Col_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJSingleStudentOutInfoGet(IN p_Student_ID INT)
BEGIN
  SELECT Student_ID, OutDate, ToSchool, ToSchoolTypeName, Major, GraduateNo, OutMark, OutMark0, OutMark1, OutMark2, OutMark3, OutMark4, OutMark5,
         OutMark6, OutMark7, OutMark8, OutMark9
  FROM eduXJStuOutInfo WHERE Student_ID = p_Student_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJOutSubjectGet(IN p_Grade_ID INT)
BEGIN
  SELECT Col_ID, ColName FROM eduXJMarkCol WHERE Grade_ID = p_Grade_ID AND MarkType = 2 ORDER BY Col_ID;
END;;

-- Lookups.
CREATE PROCEDURE p_edu_eduXJ_NationGetList()
BEGIN
  SELECT Nation_ID AS ID, NationName AS Name FROM eduNation ORDER BY Nation_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_HKTypeGetList()
BEGIN
  SELECT HKType_ID AS ID, HKTypeName AS Name FROM eduHKType ORDER BY HKType_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_ZZMMGetList()
BEGIN
  SELECT ZZMM_ID AS ID, ZZMMName AS Name FROM eduZZMM ORDER BY ZZMM_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_NationNameGet(IN p_Nation_ID INT)
BEGIN
  SELECT NationName FROM eduNation WHERE Nation_ID = p_Nation_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_HKTypeNameGet(IN p_HKType_ID INT)
BEGIN
  SELECT HKTypeName FROM eduHKType WHERE HKType_ID = p_HKType_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_ZZMMNameGet(IN p_ZZMM_ID INT)
BEGIN
  SELECT ZZMMName FROM eduZZMM WHERE ZZMM_ID = p_ZZMM_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_RemarkColsGetList(IN p_SGrade_ID INT)
BEGIN
  SELECT Col_ID, ColName FROM eduXJRemarkCol WHERE SGrade_ID = p_SGrade_ID ORDER BY Col_ID;
END;;

-- Family members and rewards/punishments standing in the record; single rows of any state.
CREATE PROCEDURE p_edu_eduXJ_FamilyMemberGetList(IN p_Student_ID INT)
BEGIN
  SELECT f.FM_ID, f.Student_ID, f.Relation, f.FMName, f.CSNF, f.ZZMM_ID, IFNULL(z.ZZMMName, '') AS ZZMMName,
         f.UnitName, f.Post, f.UnitAddress, f.UnitPostCode, f.RestDay, f.FMTel, f.FMTel2, f.FMTel3
  FROM eduXJFamilyMember f LEFT JOIN eduZZMM z ON z.ZZMM_ID = f.ZZMM_ID
  WHERE f.Student_ID = p_Student_ID AND f.IsCurrent
  ORDER BY f.FM_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_FamilyMemberGetSingle(IN p_FM_ID INT)
BEGIN
  SELECT FM_ID, Student_ID, Relation, FMName, CSNF, ZZMM_ID, UnitName, Post, UnitAddress, UnitPostCode, RestDay,
         FMTel, FMTel2, FMTel3, IsCurrent
  FROM eduXJFamilyMember WHERE FM_ID = p_FM_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_SingleRPTypeLogGetList(IN p_Student_ID INT, IN p_RPType INT)
BEGIN
  SELECT RPLog_ID, Student_ID, RPDate, RPPlace, Descript, RPType
  FROM eduXJRPLog WHERE Student_ID = p_Student_ID AND RPType = p_RPType AND IsCurrent
  ORDER BY RPDate, RPLog_ID;
END;;

CREATE PROCEDURE p_edu_eduXJ_RPInfoGetSingle(IN p_RP_ID INT)
BEGIN
  SELECT RPLog_ID, Student_ID, RPDate, RPPlace, Descript, RPType, IsCurrent FROM eduXJRPLog WHERE RPLog_ID = p_RP_ID;
END;;

-- A change of the student's record, in the log: written at once (Audit 0) or waiting. Root_ID
-- NULL marks an addition (the change's own id).
CREATE PROCEDURE p_edu_eduXJ_EditLogAdd(IN p_Student_ID INT, IN p_Deal INT, IN p_Root_ID INT, IN p_Audit INT,
  IN p_User_ID INT, IN p_UserName VARCHAR(50), OUT p_Edit_ID INT)
BEGIN
  INSERT INTO eduXJEditLog (Student_ID, Deal, Root_ID, IsDraft, User_ID, UserName, EditTime, Unit_ID)
  SELECT p_Student_ID, p_Deal, IFNULL(p_Root_ID, 0), IF(p_Audit = 0, 0, 1), p_User_ID, IFNULL(p_UserName, ''), NOW(), s.Unit_ID
  FROM eduStudent s WHERE s.Student_ID = p_Student_ID;
  SET p_Edit_ID = LAST_INSERT_ID();
  IF p_Root_ID IS NULL THEN
    UPDATE eduXJEditLog SET Root_ID = p_Edit_ID WHERE Edit_ID = p_Edit_ID;
  END IF;
END;;

-- Writes a logged change into the record: the base data into the student, an added row into the
-- record, a modified row in place of the one it changes, a deleted row out of it.
CREATE PROCEDURE p_edu_eduXJ_EditApply(IN p_Edit_ID INT)
BEGIN
  DECLARE v_Deal INT;
  DECLARE v_Root_ID INT;
  DECLARE v_Student_ID INT;
  SELECT Deal, Root_ID, Student_ID INTO v_Deal, v_Root_ID, v_Student_ID FROM eduXJEditLog WHERE Edit_ID = p_Edit_ID;
  IF v_Deal = 1 THEN
    INSERT IGNORE INTO eduXJStudent (Student_ID) VALUES (v_Student_ID);
    UPDATE eduXJStudent x JOIN eduXJStuDetail d ON d.Edit_ID = p_Edit_ID
    SET x.XJNo = d.XJNo, x.JG = d.JG, x.IDNum = d.IDNum, x.Address = d.Address, x.PostCode = d.PostCode, x.JD = d.JD,
        x.HJAddress = d.HJAddress, x.HJPostCode = d.HJPostCode, x.HJJD = d.HJJD, x.Tel = d.Tel, x.Tel2 = d.Tel2,
        x.Tel3 = d.Tel3, x.RTDate = d.RTDate, x.RTPlace = d.RTPlace, x.TYNo = d.TYNo, x.MilitoryNo = d.MilitoryNo,
        x.Hobby = d.Hobby, x.ZW = d.ZW, x.Remark1 = d.Remark1, x.Remark2 = d.Remark2, x.Remark3 = d.Remark3,
        x.Remark4 = d.Remark4, x.Remark5 = d.Remark5, x.Remark = d.Remark, x.IsCJ = d.IsCJ, x.IsJS = d.IsJS,
        x.IsNY = d.IsNY, x.IsJW = d.IsJW, x.Nation_ID = d.Nation_ID, x.ZZMM_ID = d.ZZMM_ID, x.HKType_ID = d.HKType_ID,
        x.Photo = d.Photo
    WHERE x.Student_ID = v_Student_ID;
    UPDATE eduStudent s JOIN eduXJStuDetail d ON d.Edit_ID = p_Edit_ID
    SET s.StudentNo = d.XJStudentNo, s.Sex = d.XJSex, s.IsJieDu = d.XJIsJieDu,
        s.Birthday = IF(d.Birthday = '', s.Birthday, d.Birthday)
    WHERE s.Student_ID = v_Student_ID;
  ELSEIF v_Deal = 2 THEN
    IF v_Root_ID <> p_Edit_ID THEN
      UPDATE eduXJFamilyMember SET IsCurrent = 0 WHERE FM_ID = ABS(v_Root_ID);
    END IF;
    IF v_Root_ID > 0 THEN
      UPDATE eduXJFamilyMember SET IsCurrent = 1 WHERE FM_ID = p_Edit_ID;
    END IF;
  ELSEIF v_Deal = 3 THEN
    IF v_Root_ID <> p_Edit_ID THEN
      UPDATE eduXJRPLog SET IsCurrent = 0 WHERE RPLog_ID = ABS(v_Root_ID);
    END IF;
    IF v_Root_ID > 0 THEN
      UPDATE eduXJRPLog SET IsCurrent = 1 WHERE RPLog_ID = p_Edit_ID;
    END IF;
  END IF;
END;;

-- The base data as changed, under a new change id; PhotoFileName the extension of an uploaded
-- photo (saved as <id>.<extension>), '' to keep the photo.
CREATE PROCEDURE p_edu_eduXJ_StudentBaseInfoSave(OUT p_Edit_ID INT, IN p_Student_ID INT, IN p_StudentNo VARCHAR(50),
  IN p_XJNo VARCHAR(50), IN p_JG VARCHAR(100), IN p_IDNum VARCHAR(30), IN p_Address VARCHAR(200), IN p_PostCode VARCHAR(10),
  IN p_JD VARCHAR(100), IN p_HJAddress VARCHAR(200), IN p_HJPostCode VARCHAR(10), IN p_HJJD VARCHAR(100),
  IN p_Tel VARCHAR(50), IN p_Tel2 VARCHAR(50), IN p_Tel3 VARCHAR(50), IN p_RTDate VARCHAR(50), IN p_RTPlace VARCHAR(100),
  IN p_TYNo VARCHAR(50), IN p_MilitoryNo VARCHAR(50), IN p_Hobby VARCHAR(200), IN p_ZW VARCHAR(100),
  IN p_Remark1 VARCHAR(200), IN p_Remark2 VARCHAR(200), IN p_Remark3 VARCHAR(200), IN p_Remark4 VARCHAR(200),
  IN p_Remark5 VARCHAR(200), IN p_Remark VARCHAR(500), IN p_IsCJ BOOLEAN, IN p_IsJieDu INT, IN p_IsJS BOOLEAN,
  IN p_Sex INT, IN p_IsNY INT, IN p_IsJW INT, IN p_Nation_ID INT, IN p_ZZMM_ID INT, IN p_HKType_ID INT,
  IN p_PhotoFileName VARCHAR(20), IN p_Audit INT, IN p_User_ID INT, IN p_UserName VARCHAR(50), IN p_Birthday VARCHAR(20))
BEGIN
  CALL p_edu_eduXJ_EditLogAdd(p_Student_ID, 1, 0, p_Audit, p_User_ID, p_UserName, p_Edit_ID);
  INSERT INTO eduXJStuDetail (Edit_ID, Student_ID, XJStudentNo, XJNo, JG, IDNum, Address, PostCode, JD, HJAddress,
    HJPostCode, HJJD, Tel, Tel2, Tel3, RTDate, RTPlace, TYNo, MilitoryNo, Hobby, ZW, Remark1, Remark2, Remark3, Remark4,
    Remark5, Remark, IsCJ, XJIsJieDu, IsJS, XJSex, IsNY, IsJW, Nation_ID, ZZMM_ID, HKType_ID, Photo, Birthday)
  VALUES (p_Edit_ID, p_Student_ID, p_StudentNo, IFNULL(p_XJNo, ''), IFNULL(p_JG, ''), IFNULL(p_IDNum, ''),
    IFNULL(p_Address, ''), IFNULL(p_PostCode, ''), IFNULL(p_JD, ''), IFNULL(p_HJAddress, ''), IFNULL(p_HJPostCode, ''),
    IFNULL(p_HJJD, ''), IFNULL(p_Tel, ''), IFNULL(p_Tel2, ''), IFNULL(p_Tel3, ''), IFNULL(p_RTDate, ''),
    IFNULL(p_RTPlace, ''), IFNULL(p_TYNo, ''), IFNULL(p_MilitoryNo, ''), IFNULL(p_Hobby, ''), IFNULL(p_ZW, ''),
    IFNULL(p_Remark1, ''), IFNULL(p_Remark2, ''), IFNULL(p_Remark3, ''), IFNULL(p_Remark4, ''), IFNULL(p_Remark5, ''),
    IFNULL(p_Remark, ''), p_IsCJ, p_IsJieDu, p_IsJS, p_Sex, p_IsNY, p_IsJW, p_Nation_ID, p_ZZMM_ID, p_HKType_ID,
    IF(IFNULL(p_PhotoFileName, '') = '', IFNULL((SELECT Photo FROM eduXJStudent WHERE Student_ID = p_Student_ID), ''),
       CONCAT(p_Edit_ID, '.', p_PhotoFileName)),
    IFNULL(p_Birthday, ''));
  IF p_Audit = 0 THEN
    CALL p_edu_eduXJ_EditApply(p_Edit_ID);
  END IF;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJStuDetailGetInfo(IN p_Edit_ID INT)
BEGIN
  SELECT Edit_ID, Student_ID, XJStudentNo, XJNo, JG, IDNum, Address, PostCode, JD, HJAddress, HJPostCode, HJJD, Tel,
         Tel2, Tel3, RTDate, RTPlace, TYNo, MilitoryNo, Hobby, ZW, Remark1, Remark2, Remark3, Remark4, Remark5, Remark,
         IsCJ, XJIsJieDu, IsJS, XJSex, IsNY, IsJW, Nation_ID, ZZMM_ID, HKType_ID, Photo, Birthday
  FROM eduXJStuDetail WHERE Edit_ID = p_Edit_ID;
END;;

-- A family member added, or changed (OldFM_ID the row it changes), under a new change id.
CREATE PROCEDURE p_edu_eduXJ_FamilyMemberAdd(OUT p_FM_ID INT, IN p_Student_ID INT, IN p_Relation VARCHAR(20),
  IN p_FMName VARCHAR(50), IN p_CSNF INT, IN p_ZZMM_ID INT, IN p_UnitName VARCHAR(100), IN p_Post VARCHAR(50),
  IN p_UnitAddress VARCHAR(200), IN p_UnitPostCode VARCHAR(10), IN p_RestDay VARCHAR(50), IN p_FMTel1 VARCHAR(50),
  IN p_FMTel2 VARCHAR(50), IN p_FMTel3 VARCHAR(50), IN p_Audit INT, IN p_User_ID INT, IN p_UserName VARCHAR(50))
BEGIN
  CALL p_edu_eduXJ_FamilyMemberInfoSave(p_FM_ID, p_Student_ID, p_Relation, p_FMName, p_CSNF, p_ZZMM_ID, p_UnitName,
    p_Post, p_UnitAddress, p_UnitPostCode, p_RestDay, p_FMTel1, p_FMTel2, p_FMTel3, p_Audit, p_User_ID, p_UserName, NULL);
END;;

CREATE PROCEDURE p_edu_eduXJ_FamilyMemberInfoSave(OUT p_FM_ID INT, IN p_Student_ID INT, IN p_Relation VARCHAR(20),
  IN p_FMName VARCHAR(50), IN p_CSNF INT, IN p_ZZMM_ID INT, IN p_UnitName VARCHAR(100), IN p_Post VARCHAR(50),
  IN p_UnitAddress VARCHAR(200), IN p_UnitPostCode VARCHAR(10), IN p_RestDay VARCHAR(50), IN p_FMTel1 VARCHAR(50),
  IN p_FMTel2 VARCHAR(50), IN p_FMTel3 VARCHAR(50), IN p_Audit INT, IN p_User_ID INT, IN p_UserName VARCHAR(50),
  IN p_OldFM_ID INT)
BEGIN
  CALL p_edu_eduXJ_EditLogAdd(p_Student_ID, 2, p_OldFM_ID, p_Audit, p_User_ID, p_UserName, p_FM_ID);
  INSERT INTO eduXJFamilyMember (FM_ID, Student_ID, Relation, FMName, CSNF, ZZMM_ID, UnitName, Post, UnitAddress,
    UnitPostCode, RestDay, FMTel, FMTel2, FMTel3, IsCurrent)
  VALUES (p_FM_ID, p_Student_ID, p_Relation, p_FMName, p_CSNF, p_ZZMM_ID, IFNULL(p_UnitName, ''), IFNULL(p_Post, ''),
    IFNULL(p_UnitAddress, ''), IFNULL(p_UnitPostCode, ''), IFNULL(p_RestDay, ''), IFNULL(p_FMTel1, ''),
    IFNULL(p_FMTel2, ''), IFNULL(p_FMTel3, ''), 0);
  IF p_Audit = 0 THEN
    CALL p_edu_eduXJ_EditApply(p_FM_ID);
  END IF;
END;;

-- A family member deleted: the change keeps a copy of the row under its id.
CREATE PROCEDURE p_edu_eduXJ_FMInfoDelete(OUT p_Edit_ID INT, IN p_FM_ID INT, IN p_Audit INT, IN p_User_ID INT,
  IN p_UserName VARCHAR(50))
BEGIN
  DECLARE v_Student_ID INT;
  SET v_Student_ID = (SELECT Student_ID FROM eduXJFamilyMember WHERE FM_ID = p_FM_ID);
  SET p_Edit_ID = 0;
  IF v_Student_ID IS NOT NULL THEN
    CALL p_edu_eduXJ_EditLogAdd(v_Student_ID, 2, -p_FM_ID, p_Audit, p_User_ID, p_UserName, p_Edit_ID);
    INSERT INTO eduXJFamilyMember (FM_ID, Student_ID, Relation, FMName, CSNF, ZZMM_ID, UnitName, Post, UnitAddress,
      UnitPostCode, RestDay, FMTel, FMTel2, FMTel3, IsCurrent)
    SELECT p_Edit_ID, Student_ID, Relation, FMName, CSNF, ZZMM_ID, UnitName, Post, UnitAddress, UnitPostCode, RestDay,
      FMTel, FMTel2, FMTel3, 0
    FROM eduXJFamilyMember WHERE FM_ID = p_FM_ID;
    IF p_Audit = 0 THEN
      CALL p_edu_eduXJ_EditApply(p_Edit_ID);
    END IF;
  END IF;
END;;

-- A reward (RPType 1) or punishment (0) added, changed (OldRPLog_ID) or deleted, as family members.
CREATE PROCEDURE p_edu_eduXJ_RPLogAdd(OUT p_RP_ID INT, IN p_Student_ID INT, IN p_RPDate VARCHAR(50),
  IN p_RPPlace VARCHAR(100), IN p_Descript VARCHAR(1000), IN p_RPType INT, IN p_Audit INT, IN p_User_ID INT,
  IN p_UserName VARCHAR(50))
BEGIN
  CALL p_edu_eduXJ_RPLogSave(p_RP_ID, p_Student_ID, p_RPDate, p_RPPlace, p_Descript, p_RPType, p_Audit, p_User_ID,
    p_UserName, NULL);
END;;

CREATE PROCEDURE p_edu_eduXJ_RPLogSave(OUT p_RP_ID INT, IN p_Student_ID INT, IN p_RPDate VARCHAR(50),
  IN p_RPPlace VARCHAR(100), IN p_Descript VARCHAR(1000), IN p_RPType INT, IN p_Audit INT, IN p_User_ID INT,
  IN p_UserName VARCHAR(50), IN p_OldRPLog_ID INT)
BEGIN
  CALL p_edu_eduXJ_EditLogAdd(p_Student_ID, 3, p_OldRPLog_ID, p_Audit, p_User_ID, p_UserName, p_RP_ID);
  INSERT INTO eduXJRPLog (RPLog_ID, Student_ID, RPDate, RPPlace, Descript, RPType, IsCurrent)
  VALUES (p_RP_ID, p_Student_ID, p_RPDate, p_RPPlace, p_Descript, p_RPType <> 0, 0);
  IF p_Audit = 0 THEN
    CALL p_edu_eduXJ_EditApply(p_RP_ID);
  END IF;
END;;

CREATE PROCEDURE p_edu_eduXJ_RPLogDelete(OUT p_Edit_ID INT, IN p_RPLog_ID INT, IN p_Audit INT, IN p_User_ID INT,
  IN p_UserName VARCHAR(50))
BEGIN
  DECLARE v_Student_ID INT;
  SET v_Student_ID = (SELECT Student_ID FROM eduXJRPLog WHERE RPLog_ID = p_RPLog_ID);
  SET p_Edit_ID = 0;
  IF v_Student_ID IS NOT NULL THEN
    CALL p_edu_eduXJ_EditLogAdd(v_Student_ID, 3, -p_RPLog_ID, p_Audit, p_User_ID, p_UserName, p_Edit_ID);
    INSERT INTO eduXJRPLog (RPLog_ID, Student_ID, RPDate, RPPlace, Descript, RPType, IsCurrent)
    SELECT p_Edit_ID, Student_ID, RPDate, RPPlace, Descript, RPType, 0 FROM eduXJRPLog WHERE RPLog_ID = p_RPLog_ID;
    IF p_Audit = 0 THEN
      CALL p_edu_eduXJ_EditApply(p_Edit_ID);
    END IF;
  END IF;
END;;

-- The change log: of a student, of the changes a user made, of a unit; and the unit's waiting
-- changes. The caller adds the display columns.
CREATE PROCEDURE p_edu_eduXJ_StudentXJEditLogGet(IN p_ID INT)
BEGIN
  SELECT l.Edit_ID, l.Student_ID, s.StudentNo, s.StudentName, s.Class_ID, l.Deal, l.Root_ID, l.IsDraft, l.UserName,
         l.EditTime, l.AuditUserName, l.AuditTime
  FROM eduXJEditLog l JOIN eduStudent s ON s.Student_ID = l.Student_ID
  WHERE l.Student_ID = p_ID ORDER BY l.Edit_ID DESC;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJEditLogGetList(IN p_ID INT)
BEGIN
  SELECT l.Edit_ID, l.Student_ID, s.StudentNo, s.StudentName, s.Class_ID, l.Deal, l.Root_ID, l.IsDraft, l.UserName,
         l.EditTime, l.AuditUserName, l.AuditTime
  FROM eduXJEditLog l JOIN eduStudent s ON s.Student_ID = l.Student_ID
  WHERE l.User_ID = p_ID ORDER BY l.Edit_ID DESC;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJEditLogGet2(IN p_ID INT)
BEGIN
  SELECT l.Edit_ID, l.Student_ID, s.StudentNo, s.StudentName, s.Class_ID, l.Deal, l.Root_ID, l.IsDraft, l.UserName,
         l.EditTime, l.AuditUserName, l.AuditTime
  FROM eduXJEditLog l JOIN eduStudent s ON s.Student_ID = l.Student_ID
  WHERE l.Unit_ID = p_ID ORDER BY l.Edit_ID DESC;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJAuditGetList(IN p_Unit_ID INT)
BEGIN
  SELECT l.Edit_ID, l.Student_ID, s.StudentNo, s.StudentName, s.Class_ID, l.Deal, l.Root_ID, l.UserName, l.EditTime
  FROM eduXJEditLog l JOIN eduStudent s ON s.Student_ID = l.Student_ID
  WHERE l.Unit_ID = p_Unit_ID AND l.IsDraft = 1 ORDER BY l.Edit_ID;
END;;

-- Approving writes a waiting change into the record; sending back leaves the record as it is.
CREATE PROCEDURE p_edu_eduXJ_XJEditLogAudit(IN p_Edit_ID INT, IN p_Deal INT, IN p_User_ID INT, IN p_UserName VARCHAR(50))
BEGIN
  IF EXISTS (SELECT 1 FROM eduXJEditLog WHERE Edit_ID = p_Edit_ID AND Deal = p_Deal AND IsDraft = 1) THEN
    CALL p_edu_eduXJ_EditApply(p_Edit_ID);
    UPDATE eduXJEditLog SET IsDraft = 0, AuditUser_ID = p_User_ID, AuditUserName = IFNULL(p_UserName, ''), AuditTime = NOW()
    WHERE Edit_ID = p_Edit_ID;
  END IF;
END;;

CREATE PROCEDURE p_edu_eduXJ_XJEditLogBack(IN p_Edit_ID INT, IN p_Deal INT, IN p_User_ID INT, IN p_UserName VARCHAR(50))
BEGIN
  UPDATE eduXJEditLog SET IsDraft = 2, AuditUser_ID = p_User_ID, AuditUserName = IFNULL(p_UserName, ''), AuditTime = NOW()
  WHERE Edit_ID = p_Edit_ID AND Deal = p_Deal AND IsDraft = 1;
END;;

-- Deleting a change takes its data with it unless the data stands in the record.
CREATE PROCEDURE p_edu_eduXJ_XJEditLogDelete(IN p_Edit_ID INT, IN p_Deal INT)
BEGIN
  IF p_Deal = 1 THEN
    DELETE FROM eduXJStuDetail WHERE Edit_ID = p_Edit_ID;
  ELSEIF p_Deal = 2 THEN
    DELETE FROM eduXJFamilyMember WHERE FM_ID = p_Edit_ID AND NOT IsCurrent;
  ELSEIF p_Deal = 3 THEN
    DELETE FROM eduXJRPLog WHERE RPLog_ID = p_Edit_ID AND NOT IsCurrent;
  END IF;
  DELETE FROM eduXJEditLog WHERE Edit_ID = p_Edit_ID AND Deal = p_Deal;
END;;

DELIMITER ;
