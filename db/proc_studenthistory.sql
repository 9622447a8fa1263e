-- Procedures of eduUsers: students who left school, kept in their grade's virtual class with
-- IsOut set to the way they left (see StudentMove), and the undoing of a leave.
DELIMITER ;;

-- The students of the (virtual) class, by number or name; a space in the keyword has become %.
-- IsOut 1: those who left (IsOut holds the way they left); 0: those in school.
CREATE PROCEDURE p_edu_eduUsers_StudentHistoryGetList(IN p_Organization_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT,
  IN p_IsOut INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.TYBH, s.Sex, s.Birthday, s.IsJieDu, s.IsZJ, s.IsOut,
         s.Class_ID, s.User_ID, IFNULL(cu.LoginID, '') AS ChildLoginID, pc.Parent_ID, s.Unit_ID
  FROM eduStudent s
    LEFT JOIN sysUser cu ON cu.User_ID = s.User_ID
    LEFT JOIN eduParentChild pc ON pc.Child_ID = s.User_ID
  WHERE s.Class_ID = p_Organization_ID AND s.Unit_ID = p_Unit_ID
    AND IF(p_IsOut = 0, s.IsOut = 0, s.IsOut <> 0)
    AND CONCAT(s.StudentNo, ' ', s.StudentName, ' ', s.TYBH) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY s.StudentNo, s.Student_ID;
END;;

-- Undoes the student's leave: its last stay in a class opens again, the student is back in that
-- class and in school; p_Class_ID is that class. A student in school keeps its class (p_Class_ID
-- is that class); -1 where there is no such student or no stay to open.
CREATE PROCEDURE p_edu_eduUsers_StudentHistoryReSet(OUT p_Class_ID INT, IN p_Student_ID INT)
BEGIN
  DECLARE v_IsOut INT DEFAULT NULL;
  DECLARE v_ID INT DEFAULT NULL;
  SET p_Class_ID = -1;
  SELECT IsOut, Class_ID INTO v_IsOut, p_Class_ID FROM eduStudent WHERE Student_ID = p_Student_ID;
  IF v_IsOut IS NULL THEN
    SET p_Class_ID = -1;
  ELSEIF v_IsOut <> 0 THEN
    SET p_Class_ID = -1;
    SELECT ID, Class_ID INTO v_ID, p_Class_ID FROM eduStudentClass
    WHERE Student_ID = p_Student_ID AND EndDate IS NOT NULL
    ORDER BY BeginDate DESC, ID DESC LIMIT 1;
    IF v_ID IS NOT NULL THEN
      UPDATE eduStudentClass SET OutClassType_ID = NULL, EndDate = NULL, EndSTerm_ID = NULL, OutRemark = ''
      WHERE ID = v_ID;
      UPDATE eduStudent SET Class_ID = p_Class_ID, IsOut = 0 WHERE Student_ID = p_Student_ID;
    END IF;
  END IF;
END;;

DELIMITER ;
