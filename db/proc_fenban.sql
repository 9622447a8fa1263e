-- Procedures of the class split (StudentFenBan): eduFenBan holds a grade's students while a
-- split runs; the students' confirmation by name and birthday (number, TYBH) of the Excel lists;
-- each student's entry total from the status records' entry data.
DELIMITER ;;

-- Takes in every student in school of the grade (those waiting in its virtual class and those in
-- its classes), each in the class they are in, mark 0; a split already taken in starts anew.
CREATE PROCEDURE p_edu_eduUsers_FenBanStudentInput(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  DELETE FROM eduFenBan WHERE Grade_ID = p_Grade_ID AND Unit_ID = p_Unit_ID;
  INSERT INTO eduFenBan (Student_ID, Grade_ID, Unit_ID, OClass_ID, Class_ID, Mark)
  SELECT s.Student_ID, p_Grade_ID, p_Unit_ID, s.Class_ID, s.Class_ID, 0
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
  WHERE c.Grade_ID = p_Grade_ID AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0;
END;;

CREATE PROCEDURE p_edu_eduUsers_FenBanClear(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  DELETE FROM eduFenBan WHERE Grade_ID = p_Grade_ID AND Unit_ID = p_Unit_ID;
END;;

-- The students the split puts in the class (the virtual class: those waiting), best mark first.
CREATE PROCEDURE p_edu_eduUsers_FenBanStudentGet(IN p_Class_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, s.Sex, s.Birthday, s.IsJieDu, s.IsZJ, f.Mark,
         f.OClass_ID, f.Class_ID, s.User_ID
  FROM eduFenBan f JOIN eduStudent s ON s.Student_ID = f.Student_ID
  WHERE f.Class_ID = p_Class_ID
  ORDER BY f.Mark DESC, s.Student_ID;
END;;

-- Names that more than one student of the class bears, with how many.
CREATE PROCEDURE p_edu_eduUsers_FenBanCMCheck(IN p_Class_ID INT)
BEGIN
  SELECT s.StudentName, COUNT(*) AS Num
  FROM eduFenBan f JOIN eduStudent s ON s.Student_ID = f.Student_ID
  WHERE f.Class_ID = p_Class_ID
  GROUP BY s.StudentName HAVING COUNT(*) > 1
  ORDER BY s.StudentName;
END;;

-- <Goodo><Record Student_ID=".." Class_ID=".."/>...</Goodo>: each student into that class.
CREATE PROCEDURE p_edu_eduUsers_StudentFenBanSet(IN p_Xml LONGTEXT)
BEGIN
  DECLARE v_Count INT DEFAULT CAST(ExtractValue(p_Xml, 'count(/Goodo/Record)') AS SIGNED);
  DECLARE i INT DEFAULT 1;
  WHILE i <= v_Count DO
    UPDATE eduFenBan SET Class_ID = CAST(ExtractValue(p_Xml, CONCAT('/Goodo/Record[', i, ']/@Class_ID')) AS SIGNED)
    WHERE Student_ID = CAST(ExtractValue(p_Xml, CONCAT('/Goodo/Record[', i, ']/@Student_ID')) AS SIGNED);
    SET i = i + 1;
  END WHILE;
END;;

-- The split by a list: every student of the grade waits, then each listed one goes into the class.
CREATE PROCEDURE p_edu_eduUsers_StudentFenBanSet2(IN p_VClass_ID INT, IN p_Grade_ID INT, IN p_Unit_ID INT, IN p_Xml LONGTEXT)
BEGIN
  UPDATE eduFenBan SET Class_ID = p_VClass_ID WHERE Grade_ID = p_Grade_ID AND Unit_ID = p_Unit_ID;
  CALL p_edu_eduUsers_StudentFenBanSet(p_Xml);
END;;

-- <Goodo><Record Student_ID=".." Mark=".."/>...</Goodo>: the grade's marks, 0 for those unlisted.
CREATE PROCEDURE p_edu_eduUsers_StudentFenBanSetMark(IN p_Grade_ID INT, IN p_Unit_ID INT, IN p_Xml LONGTEXT)
BEGIN
  DECLARE v_Count INT DEFAULT CAST(ExtractValue(p_Xml, 'count(/Goodo/Record)') AS SIGNED);
  DECLARE i INT DEFAULT 1;
  UPDATE eduFenBan SET Mark = 0 WHERE Grade_ID = p_Grade_ID AND Unit_ID = p_Unit_ID;
  WHILE i <= v_Count DO
    UPDATE eduFenBan SET Mark = CAST(ExtractValue(p_Xml, CONCAT('/Goodo/Record[', i, ']/@Mark')) AS DECIMAL(6,1))
    WHERE Grade_ID = p_Grade_ID AND Unit_ID = p_Unit_ID
      AND Student_ID = CAST(ExtractValue(p_Xml, CONCAT('/Goodo/Record[', i, ']/@Student_ID')) AS SIGNED);
    SET i = i + 1;
  END WHILE;
END;;

-- A class split up (its students spread over the others) leaves the grade's class list once
-- empty: it turns virtual, kept for the class histories that name it.
CREATE PROCEDURE p_edu_eduUsers_SplitClassSet(IN p_Class_ID INT)
BEGIN
  UPDATE sysOrganization SET IsVirtual = 1
  WHERE Organization_ID = p_Class_ID AND NOT EXISTS (SELECT 1 FROM eduStudent WHERE Class_ID = p_Class_ID);
END;;

-- The grade's students in school (any class of it, the virtual one included) of that name whose
-- number (mode 1), TYBH (2) or birthday (3) is the value; with the class and the parent.
CREATE PROCEDURE p_edu_StudentInfoConfirm(IN p_Grade_ID INT, IN p_StudentName VARCHAR(50), IN p_Value VARCHAR(50),
  IN p_Mode INT)
BEGIN
  SELECT s.Student_ID, s.StudentName, s.StudentNo, IFNULL(o.OrganizationName, '') AS ClassName,
         IFNULL(pu.UserName, '') AS ParentName, s.User_ID, s.Class_ID, s.Sex, s.Birthday, s.IsJieDu
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    LEFT JOIN sysOrganization o ON o.Organization_ID = s.Class_ID
    LEFT JOIN eduParentChild pc ON pc.Child_ID = s.User_ID
    LEFT JOIN sysUser pu ON pu.User_ID = pc.Parent_ID
  WHERE c.Grade_ID = p_Grade_ID AND s.IsOut = 0 AND s.StudentName = TRIM(p_StudentName)
    AND TRIM(p_Value) = CASE p_Mode WHEN 1 THEN s.StudentNo WHEN 2 THEN s.TYBH ELSE s.Birthday END
  ORDER BY s.Student_ID;
END;;

-- The grade's students in school with their entry total (NULL: none entered).
CREATE PROCEDURE p_edu_eduXJ_StudentInInfoGetList(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT s.Student_ID, s.StudentNo, s.StudentName, x.InMark
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    LEFT JOIN eduXJStuInInfo x ON x.Student_ID = s.Student_ID
  WHERE c.Grade_ID = p_Grade_ID AND s.Unit_ID = p_Unit_ID AND s.IsOut = 0
  ORDER BY s.Student_ID;
END;;

DELIMITER ;
