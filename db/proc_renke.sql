-- Teaching assignments (eduRenke).
DELIMITER ;;

-- Carries the assignments of the classes whose grade stands at this standard term over to the
-- next standard term (called before the grade moves on); assignments already there are kept.
CREATE PROCEDURE p_edu_eduRenke_CCTUpTerm(IN p_STerm_ID INT)
BEGIN
  DECLARE v_Next INT;
  SET v_Next = (SELECT MIN(n.STerm_ID) FROM eduSTerm n WHERE n.STerm_ID > p_STerm_ID
    AND EXISTS (SELECT 1 FROM eduSTerm t WHERE t.STerm_ID = p_STerm_ID AND NOT t.IsGraduate));
  IF v_Next IS NOT NULL THEN
    INSERT IGNORE INTO eduCCT (Class_ID, Course_ID, User_ID, STerm_ID)
    SELECT a.Class_ID, a.Course_ID, a.User_ID, v_Next
    FROM eduCCT a JOIN eduClass c ON c.Class_ID = a.Class_ID JOIN eduGrade g ON g.Grade_ID = c.Grade_ID
    WHERE a.STerm_ID = p_STerm_ID AND g.STerm_ID = p_STerm_ID;
  END IF;
END;;

-- Teaching assignments of a teacher and of a class. An assignment (eduCCT) is made in the
-- standard term where the class's grade stands; the pages add and delete in that term only.

-- The courses of the class's current standard term (the unit's and the common ones) that no
-- teacher of the class holds yet; none for an id that is not a class.
CREATE PROCEDURE p_edu_eduRenke_LeaveCourseGetList(IN p_Class_ID INT)
BEGIN
  SELECT c.Course_ID, c.CourseName, c.Subject_ID, s.SubjectName
  FROM eduClass k JOIN eduGrade g ON g.Grade_ID = k.Grade_ID
    JOIN eduCourse c ON c.STerm_ID = g.STerm_ID AND c.Unit_ID IN (0, k.Unit_ID)
    JOIN eduSubject s ON s.Subject_ID = c.Subject_ID
  WHERE k.Class_ID = p_Class_ID
    AND NOT EXISTS (SELECT 1 FROM eduCCT a WHERE a.Class_ID = k.Class_ID AND a.Course_ID = c.Course_ID
                    AND a.STerm_ID = g.STerm_ID)
  ORDER BY c.Subject_ID, c.Course_ID;
END;;

-- A teacher's assignments: in every class (Class_ID -1) or one; in the class's current standard
-- term (STerm_ID 0) or the given one. ClassName is the grade's name followed by the class's.
CREATE PROCEDURE p_edu_eduRenke_TeacherRenkeGetList(IN p_User_ID INT, IN p_Class_ID INT, IN p_STerm_ID INT)
BEGIN
  SELECT a.CCT_ID, a.Class_ID, CONCAT(go.OrganizationName, co.OrganizationName) AS ClassName, k.Grade_ID,
         a.Course_ID, IFNULL(c.CourseName, '') AS CourseName, IFNULL(c.Subject_ID, 0) AS Subject_ID,
         IFNULL(s.SubjectName, '') AS SubjectName, a.STerm_ID, IFNULL(t.STermName, '') AS STermName, a.User_ID
  FROM eduCCT a JOIN eduClass k ON k.Class_ID = a.Class_ID JOIN eduGrade g ON g.Grade_ID = k.Grade_ID
    JOIN sysOrganization co ON co.Organization_ID = a.Class_ID
    JOIN sysOrganization go ON go.Organization_ID = k.Grade_ID
    LEFT JOIN eduCourse c ON c.Course_ID = a.Course_ID LEFT JOIN eduSubject s ON s.Subject_ID = c.Subject_ID
    LEFT JOIN eduSTerm t ON t.STerm_ID = a.STerm_ID
  WHERE a.User_ID = p_User_ID AND (p_Class_ID < 0 OR a.Class_ID = p_Class_ID)
    AND a.STerm_ID = IF(p_STerm_ID > 0, p_STerm_ID, g.STerm_ID)
  ORDER BY g.RXNF, go.Organization_ID, k.ClassNo, a.Class_ID, c.Subject_ID, a.Course_ID;
END;;

-- Adds in the class's current standard term, only where the class has no teacher for the course
-- there yet (the pages offer only such courses; a page left open does not add a second one).
CREATE PROCEDURE p_edu_eduRenke_CCT_Add(IN p_Class_ID INT, IN p_Course_ID INT, IN p_User_ID INT)
BEGIN
  INSERT INTO eduCCT (Class_ID, Course_ID, User_ID, STerm_ID)
  SELECT k.Class_ID, p_Course_ID, p_User_ID, g.STerm_ID
  FROM eduClass k JOIN eduGrade g ON g.Grade_ID = k.Grade_ID
  WHERE k.Class_ID = p_Class_ID
    AND NOT EXISTS (SELECT 1 FROM eduCCT a WHERE a.Class_ID = k.Class_ID AND a.Course_ID = p_Course_ID
                    AND a.STerm_ID = g.STerm_ID);
END;;

-- Deletes in the class's current standard term; earlier terms keep their record.
CREATE PROCEDURE p_edu_eduRenke_CCT_Delete(IN p_Class_ID INT, IN p_Course_ID INT, IN p_User_ID INT)
BEGIN
  DELETE a FROM eduCCT a JOIN eduClass k ON k.Class_ID = a.Class_ID JOIN eduGrade g ON g.Grade_ID = k.Grade_ID
  WHERE a.Class_ID = p_Class_ID AND a.Course_ID = p_Course_ID AND a.User_ID = p_User_ID
    AND a.STerm_ID = g.STerm_ID;
END;;

-- A class's assignments in a standard term, by subject (UserName '' for an account since deleted).
CREATE PROCEDURE p_edu_eduRenke_ClassRenkeGetList(IN p_Class_ID INT, IN p_STerm_ID INT)
BEGIN
  SELECT a.CCT_ID, a.Class_ID, a.Course_ID, IFNULL(c.CourseName, '') AS CourseName, IFNULL(c.Subject_ID, 0) AS Subject_ID,
         IFNULL(s.SubjectName, '') AS SubjectName, a.User_ID, IFNULL(u.UserName, '') AS UserName,
         a.STerm_ID, IFNULL(t.STermName, '') AS STermName
  FROM eduCCT a LEFT JOIN eduCourse c ON c.Course_ID = a.Course_ID LEFT JOIN eduSubject s ON s.Subject_ID = c.Subject_ID
    LEFT JOIN sysUser u ON u.User_ID = a.User_ID LEFT JOIN eduSTerm t ON t.STerm_ID = a.STerm_ID
  WHERE a.Class_ID = p_Class_ID AND a.STerm_ID = p_STerm_ID
  ORDER BY c.Subject_ID, a.Course_ID, a.CCT_ID;
END;;

-- Head teachers (eduBZR): main (IsMain) or deputy, per class and standard term.

-- The grade's real classes that have no main head teacher in the grade's current standard term.
CREATE PROCEDURE p_edu_eduRenke_LeaveClassGetList(IN p_Grade_ID INT)
BEGIN
  SELECT o.Organization_ID, o.OrganizationName, k.ClassNo
  FROM eduClass k JOIN sysOrganization o ON o.Organization_ID = k.Class_ID JOIN eduGrade g ON g.Grade_ID = k.Grade_ID
  WHERE k.Grade_ID = p_Grade_ID AND NOT o.IsVirtual
    AND NOT EXISTS (SELECT 1 FROM eduBZR b WHERE b.Class_ID = k.Class_ID AND b.STerm_ID = g.STerm_ID AND b.IsMain)
  ORDER BY k.ClassNo, k.Class_ID;
END;;

-- The head teachers of the grade's classes in a standard term, the main one first.
CREATE PROCEDURE p_edu_eduRenke_BanZhuRenGetList(IN p_Grade_ID INT, IN p_STerm_ID INT)
BEGIN
  SELECT b.BZR_ID, b.Class_ID, o.OrganizationName AS ClassName, b.User_ID, IFNULL(u.UserName, '') AS UserName,
         b.IsMain, b.STerm_ID, IFNULL(t.STermName, '') AS STermName
  FROM eduBZR b JOIN eduClass k ON k.Class_ID = b.Class_ID JOIN sysOrganization o ON o.Organization_ID = b.Class_ID
    LEFT JOIN sysUser u ON u.User_ID = b.User_ID LEFT JOIN eduSTerm t ON t.STerm_ID = b.STerm_ID
  WHERE k.Grade_ID = p_Grade_ID AND b.STerm_ID = p_STerm_ID
  ORDER BY k.ClassNo, b.Class_ID, b.IsMain DESC, b.BZR_ID;
END;;

-- Adds in the class's current standard term; a main one only where the class has none there,
-- and a teacher once per class and term.
CREATE PROCEDURE p_edu_eduRenke_BanZhuRen_Add(IN p_Class_ID INT, IN p_User_ID INT, IN p_IsMain INT)
BEGIN
  INSERT IGNORE INTO eduBZR (Class_ID, User_ID, STerm_ID, IsMain)
  SELECT k.Class_ID, p_User_ID, g.STerm_ID, p_IsMain <> 0
  FROM eduClass k JOIN eduGrade g ON g.Grade_ID = k.Grade_ID
  WHERE k.Class_ID = p_Class_ID
    AND (p_IsMain = 0 OR NOT EXISTS (SELECT 1 FROM eduBZR b WHERE b.Class_ID = k.Class_ID
                                      AND b.STerm_ID = g.STerm_ID AND b.IsMain));
END;;

CREATE PROCEDURE p_edu_eduRenke_BanZhuRen_Delete(IN p_Class_ID INT, IN p_User_ID INT, IN p_STerm_ID INT)
BEGIN
  DELETE FROM eduBZR WHERE Class_ID = p_Class_ID AND User_ID = p_User_ID AND STerm_ID = p_STerm_ID;
END;;

DELIMITER ;
