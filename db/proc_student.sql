-- Procedures of eduUsers: students, their class history, the in/out-class types, the links
-- between the student's, the parent's and the platform's accounts; the unit types' grades.
DELIMITER ;;

CREATE PROCEDURE p_edu_eduUsers_InClassTypeGetList()
BEGIN
  SELECT InClassType_ID, InClassTypeName FROM eduInClassType ORDER BY InClassType_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_OutClassTypeGetList()
BEGIN
  SELECT OutClassType_ID, OutClassTypeName FROM eduOutClassType ORDER BY OutClassType_ID;
END;;

-- The class's students in school, by number or name; a space in the keyword has become %. With
-- their account and their parent's, and the class's grade (the renumbering page's script posts it).
CREATE PROCEDURE p_edu_eduUsers_StudentGetList(IN p_Class_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, IFNULL(cu.LoginID, '') AS ChildLoginID, s.StudentName,
         IFNULL(pu.LoginID, '') AS ParentLoginID, IFNULL(pu.UserName, '') AS ParentName,
         s.TYBH, s.Sex, s.Birthday, s.IsJieDu, s.IsZJ, s.IsOut, s.Class_ID, s.User_ID, pc.Parent_ID, s.Unit_ID, c.Grade_ID
  FROM eduStudent s
    LEFT JOIN eduClass c ON c.Class_ID = s.Class_ID
    LEFT JOIN sysUser cu ON cu.User_ID = s.User_ID
    LEFT JOIN eduParentChild pc ON pc.Child_ID = s.User_ID
    LEFT JOIN sysUser pu ON pu.User_ID = pc.Parent_ID
  WHERE s.Class_ID = p_Class_ID AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0
    AND CONCAT(s.StudentNo, ' ', s.StudentName, ' ', s.TYBH) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY s.StudentNo, s.Student_ID;
END;;

-- A User_ID of 0 or less adds the student without an account.
CREATE PROCEDURE p_edu_eduUsers_StudentAdd(OUT p_Student_ID INT, IN p_StudentNo VARCHAR(50), IN p_StudentName VARCHAR(50),
  IN p_TYBH VARCHAR(50), IN p_Sex INT, IN p_Birthday VARCHAR(20), IN p_IsJieDu INT, IN p_Class_ID INT, IN p_User_ID INT,
  IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduStudent (StudentNo, StudentName, TYBH, Sex, Birthday, IsJieDu, Class_ID, User_ID, Unit_ID)
  VALUES (p_StudentNo, p_StudentName, IFNULL(p_TYBH, ''), p_Sex, IFNULL(p_Birthday, ''), p_IsJieDu, p_Class_ID,
          IF(p_User_ID > 0, p_User_ID, NULL), p_Unit_ID);
  SET p_Student_ID = LAST_INSERT_ID();
END;;

-- Opens the student's stay in the class, from the grade's current standard term; the student is
-- now in that class under that number.
CREATE PROCEDURE p_edu_eduUsers_StudentInClass(IN p_Student_ID INT, IN p_StudentNo VARCHAR(50), IN p_Class_ID INT,
  IN p_InClassType_ID INT, IN p_Remark VARCHAR(500))
BEGIN
  INSERT INTO eduStudentClass (Student_ID, StudentNo, Class_ID, InClassType_ID, BeginDate, BeginSTerm_ID, InRemark)
  VALUES (p_Student_ID, p_StudentNo, p_Class_ID, p_InClassType_ID, NOW(),
          IFNULL((SELECT g.STerm_ID FROM eduClass c JOIN eduGrade g ON g.Grade_ID = c.Grade_ID WHERE c.Class_ID = p_Class_ID), 0),
          IFNULL(p_Remark, ''));
  UPDATE eduStudent SET Class_ID = p_Class_ID, StudentNo = p_StudentNo WHERE Student_ID = p_Student_ID;
END;;

-- Closes the student's open stay in the class, with the grade's current standard term.
CREATE PROCEDURE p_edu_eduUsers_StudentOutClass(IN p_Student_ID INT, IN p_Class_ID INT, IN p_OutClassType_ID INT,
  IN p_Remark VARCHAR(500))
BEGIN
  UPDATE eduStudentClass SET OutClassType_ID = p_OutClassType_ID, EndDate = NOW(), OutRemark = IFNULL(p_Remark, ''),
    EndSTerm_ID = IFNULL((SELECT g.STerm_ID FROM eduClass c JOIN eduGrade g ON g.Grade_ID = c.Grade_ID WHERE c.Class_ID = p_Class_ID), 0)
  WHERE Student_ID = p_Student_ID AND Class_ID = p_Class_ID AND EndDate IS NULL;
END;;

-- The student waits in (or, out of school, is kept in) the grade's virtual class; no stay opens.
CREATE PROCEDURE p_edu_eduUsers_StudentInVClass(IN p_Student_ID INT, IN p_VClass_ID INT)
BEGIN
  UPDATE eduStudent SET Class_ID = p_VClass_ID WHERE Student_ID = p_Student_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_StudentSetIsOut(IN p_Student_ID INT, IN p_IsOut INT)
BEGIN
  UPDATE eduStudent SET IsOut = p_IsOut WHERE Student_ID = p_Student_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_StudentSetIsZJ(IN p_Student_ID INT, IN p_IsZJ INT)
BEGIN
  UPDATE eduStudent SET IsZJ = p_IsZJ WHERE Student_ID = p_Student_ID;
END;;

-- The student and the class history; the accounts stay (the pages delete them where asked).
CREATE PROCEDURE p_edu_eduUsers_StudentDelete(IN p_Student_ID INT)
BEGIN
  DELETE FROM eduStudentClass WHERE Student_ID = p_Student_ID;
  DELETE FROM eduStudent WHERE Student_ID = p_Student_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_StudentInfoGetSingle(IN p_Student_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.TYBH, s.Sex, s.Birthday, s.IsJieDu, s.IsZJ, s.IsOut,
         s.WL_ID, s.ZJUnit_ID, s.Class_ID, IFNULL(o.OrganizationName, '') AS ClassName, c.Grade_ID, s.User_ID, s.Unit_ID
  FROM eduStudent s
    LEFT JOIN eduClass c ON c.Class_ID = s.Class_ID
    LEFT JOIN sysOrganization o ON o.Organization_ID = s.Class_ID
  WHERE s.Student_ID = p_Student_ID;
END;;

-- The unit's student in school with that number in a class of the grade (the virtual class included;
-- a student who left holds no number, so its own number is free when it comes back).
CREATE PROCEDURE p_edu_eduUsers_StudentInfoGetSingle2(IN p_Grade_ID INT, IN p_StudentNo VARCHAR(50), IN p_Unit_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.TYBH, s.Sex, s.Birthday, s.IsJieDu, s.IsZJ, s.IsOut,
         s.WL_ID, s.ZJUnit_ID, s.Class_ID, IFNULL(o.OrganizationName, '') AS ClassName, c.Grade_ID, s.User_ID, s.Unit_ID
  FROM eduStudent s
    JOIN eduClass c ON c.Class_ID = s.Class_ID
    LEFT JOIN sysOrganization o ON o.Organization_ID = s.Class_ID
  WHERE c.Grade_ID = p_Grade_ID AND s.StudentNo = p_StudentNo AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0
  ORDER BY s.Student_ID LIMIT 1;
END;;

-- WL_ID and ZJUnit_ID stay as they are where NULL.
CREATE PROCEDURE p_edu_eduUsers_StudentInfoSave(IN p_Student_ID INT, IN p_StudentNo VARCHAR(50), IN p_StudentName VARCHAR(50),
  IN p_TYBH VARCHAR(50), IN p_Sex INT, IN p_Birthday VARCHAR(20), IN p_IsJieDu INT, IN p_WL_ID INT, IN p_ZJUnit_ID INT)
BEGIN
  UPDATE eduStudent SET StudentNo = p_StudentNo, StudentName = p_StudentName, TYBH = IFNULL(p_TYBH, ''), Sex = p_Sex,
    Birthday = IFNULL(p_Birthday, ''), IsJieDu = p_IsJieDu, WL_ID = IFNULL(p_WL_ID, WL_ID), ZJUnit_ID = IFNULL(p_ZJUnit_ID, ZJUnit_ID)
  WHERE Student_ID = p_Student_ID;
END;;

-- Links the student to an account; a User_ID of 0 or less removes the link.
CREATE PROCEDURE p_edu_eduUsers_WebUserSaveS(IN p_Student_ID INT, IN p_User_ID INT)
BEGIN
  UPDATE eduStudent SET User_ID = IF(p_User_ID > 0, p_User_ID, NULL) WHERE Student_ID = p_Student_ID;
END;;

-- The student's stays in classes, oldest first.
CREATE PROCEDURE p_edu_eduUsers_StudentClassGetList(IN p_Student_ID INT)
BEGIN
  SELECT r.ID, r.Student_ID, r.StudentNo, r.Class_ID,
         IFNULL(CONCAT(IFNULL(g.OrganizationName, ''), o.OrganizationName), '') AS ClassName,
         r.InClassType_ID, IFNULL(i.InClassTypeName, '') AS InClassTypeName, r.BeginDate, r.BeginSTerm_ID, r.InRemark,
         r.OutClassType_ID, IFNULL(t.OutClassTypeName, '') AS OutClassTypeName, r.EndDate, r.EndSTerm_ID, r.OutRemark
  FROM eduStudentClass r
    LEFT JOIN sysOrganization o ON o.Organization_ID = r.Class_ID
    LEFT JOIN sysOrganization g ON g.Organization_ID = o.POrganization_ID
    LEFT JOIN eduInClassType i ON i.InClassType_ID = r.InClassType_ID
    LEFT JOIN eduOutClassType t ON t.OutClassType_ID = r.OutClassType_ID
  WHERE r.Student_ID = p_Student_ID
  ORDER BY r.BeginDate, r.ID;
END;;

-- The student whose account this is; -1 for none.
CREATE PROCEDURE p_edu_eduUsers_StudentIDGet(IN p_User_ID INT)
BEGIN
  SELECT IFNULL((SELECT Student_ID FROM eduStudent WHERE User_ID = p_User_ID ORDER BY Student_ID LIMIT 1), -1) AS Student_ID;
END;;

-- The parent's account linked to the child's; -1 for none.
CREATE PROCEDURE p_edu_eduUsers_ParentGet(IN p_Child_ID INT)
BEGIN
  SELECT IFNULL((SELECT Parent_ID FROM eduParentChild WHERE Child_ID = p_Child_ID), -1) AS Parent_ID;
END;;

-- Links the parent's account to the child's, in place of any parent the child had.
CREATE PROCEDURE p_edu_eduUsers_ParentChildSave(IN p_Parent_ID INT, IN p_Child_ID INT)
BEGIN
  INSERT INTO eduParentChild (Child_ID, Parent_ID) VALUES (p_Child_ID, p_Parent_ID)
    ON DUPLICATE KEY UPDATE Parent_ID = p_Parent_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_ParentChildDelete(IN p_Child_ID INT)
BEGIN
  DELETE FROM eduParentChild WHERE Child_ID = p_Child_ID;
END;;

-- The unit's parent accounts (UserType 6) of the organisation that no child is linked to.
CREATE PROCEDURE p_edu_eduUsers_LeaveParentGetList(IN p_Organization_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT u.User_ID, u.LoginID, u.UserName, u.MPhone
  FROM sysUser u
  WHERE u.UserType_ID = 6 AND u.Unit_ID = p_Unit_ID AND u.Organization_ID = p_Organization_ID
    AND NOT EXISTS (SELECT 1 FROM eduParentChild pc WHERE pc.Parent_ID = u.User_ID)
  ORDER BY u.LoginID, u.User_ID;
END;;

-- A deleted account leaves no link behind: not the parent-child pair, not the student's account.
CREATE TRIGGER t_sysUser_StudentDelete AFTER DELETE ON sysUser FOR EACH ROW
BEGIN
  DELETE FROM eduParentChild WHERE Child_ID = OLD.User_ID OR Parent_ID = OLD.User_ID;
  UPDATE eduStudent SET User_ID = NULL WHERE User_ID = OLD.User_ID;
END;;

-- The standard grades of a unit type (0: every type), or the unit types of a standard grade (0:
-- every grade).
CREATE PROCEDURE p_edu_eduOrganization_UnitTypeSGradeGetList(IN p_UnitType_ID INT, IN p_SGrade_ID INT)
BEGIN
  SELECT x.UnitType_ID, x.SGrade_ID, s.SGradeName
  FROM eduUnitTypeSGrade x JOIN eduSGrade s ON s.SGrade_ID = x.SGrade_ID
  WHERE (p_UnitType_ID = 0 OR x.UnitType_ID = p_UnitType_ID) AND (p_SGrade_ID = 0 OR x.SGrade_ID = p_SGrade_ID)
  ORDER BY x.UnitType_ID, x.SGrade_ID;
END;;

DELIMITER ;
