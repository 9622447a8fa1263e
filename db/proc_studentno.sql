-- Procedures of student numbers (a class's renumbering, a grade's first character), the
-- students' and parents' accounts (the class list with the class's name, the sign-ins), the
-- students who never signed in.
DELIMITER ;;

-- The class's students in school, with the class's name, by number.
CREATE PROCEDURE p_edu_eduUsers_StudentGetList2(IN p_Organization_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.TYBH, s.Sex, s.Birthday, s.Class_ID,
         IFNULL(o.OrganizationName, '') AS ClassName, s.User_ID, s.Unit_ID
  FROM eduStudent s LEFT JOIN sysOrganization o ON o.Organization_ID = s.Class_ID
  WHERE s.Class_ID = p_Organization_ID AND s.IsOut = 0
  ORDER BY s.StudentNo, s.Student_ID;
END;;

-- The student's number, and the number of the stay in the class the student is in.
CREATE PROCEDURE p_edu_eduUsers_StudentNoModify(IN p_Student_ID INT, IN p_NewStudentNo VARCHAR(50))
BEGIN
  UPDATE eduStudentClass SET StudentNo = IFNULL(p_NewStudentNo, '')
  WHERE Student_ID = p_Student_ID AND EndDate IS NULL;
  UPDATE eduStudent SET StudentNo = IFNULL(p_NewStudentNo, '') WHERE Student_ID = p_Student_ID;
END;;

-- The first character of every number in the grade's classes (the virtual class too) becomes the
-- prefix; the open stays follow.
CREATE PROCEDURE p_edu_eduUsers_StudentNoModifyAll(IN p_Grade_ID INT, IN p_Prefix VARCHAR(10))
BEGIN
  UPDATE eduStudentClass r JOIN eduStudent s ON s.Student_ID = r.Student_ID AND s.Class_ID = r.Class_ID
    JOIN eduClass c ON c.Class_ID = s.Class_ID
  SET r.StudentNo = CONCAT(p_Prefix, SUBSTRING(s.StudentNo, 2))
  WHERE c.Grade_ID = p_Grade_ID AND r.EndDate IS NULL AND s.StudentNo <> '';
  UPDATE eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
  SET s.StudentNo = CONCAT(p_Prefix, SUBSTRING(s.StudentNo, 2))
  WHERE c.Grade_ID = p_Grade_ID AND s.StudentNo <> '';
END;;

-- A successful sign-in (Login.aspx): counted, with its time.
CREATE PROCEDURE p_sys_UserLoginRecord(IN p_User_ID INT)
BEGIN
  UPDATE sysUser SET LoginTimes = LoginTimes + 1, LastLoginTime = NOW() WHERE User_ID = p_User_ID;
END;;

-- The unit's students in school (in a real class) who never signed in: no account, or an account
-- never used.
-- Per grade of the unit.
CREATE PROCEDURE p_edu_eduNoLoginGradeCountGet(IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.OrganizationName,
         (SELECT COUNT(*) FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
            LEFT JOIN sysUser u ON u.User_ID = s.User_ID
          WHERE c.Grade_ID = g.Grade_ID AND c.ClassNo <> '999' AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0
            AND IFNULL(u.LoginTimes, 0) = 0) AS NoLoginCount
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
  WHERE g.Unit_ID IN (p_Unit_ID, 0)
    AND EXISTS (SELECT 1 FROM eduClass c WHERE c.Grade_ID = g.Grade_ID AND c.Unit_ID = p_Unit_ID AND c.ClassNo <> '999')
  ORDER BY g.RXNF, o.Sort, o.Organization_ID;
END;;

-- Per class of the grade.
CREATE PROCEDURE p_edu_eduNoLoginClassCountGet(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.OrganizationName,
         (SELECT COUNT(*) FROM eduStudent s LEFT JOIN sysUser u ON u.User_ID = s.User_ID
          WHERE s.Class_ID = c.Class_ID AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0
            AND IFNULL(u.LoginTimes, 0) = 0) AS NoLoginCount
  FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
  WHERE c.Grade_ID = p_Grade_ID AND c.Unit_ID = p_Unit_ID AND c.ClassNo <> '999'
  ORDER BY c.ClassNo, o.Organization_ID;
END;;

-- The students themselves, of a class (p_FN 'Class_ID') or of a grade ('Grade_ID').
CREATE PROCEDURE p_edu_eduNoLoginListGet(IN p_ID INT, IN p_FN VARCHAR(20), IN p_Unit_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentName, o.OrganizationName AS ClassName, s.StudentNo,
         IFNULL(u.LoginID, '') AS LoginID
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
    LEFT JOIN sysUser u ON u.User_ID = s.User_ID
  WHERE IF(p_FN = 'Class_ID', c.Class_ID, c.Grade_ID) = p_ID AND c.ClassNo <> '999'
    AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND IFNULL(u.LoginTimes, 0) = 0
  ORDER BY c.ClassNo, s.StudentNo, s.Student_ID;
END;;

DELIMITER ;
