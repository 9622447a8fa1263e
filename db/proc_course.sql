-- Subjects and courses (eduCourse). A school sees the common subjects and courses (Unit_ID 0)
-- with its own; the centre unit keeps only the common ones.
DELIMITER ;;

CREATE PROCEDURE p_edu_eduCourse_SubjectGetList(IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT Subject_ID, SubjectName, IsMain, QZ, Unit_ID FROM eduSubject
  WHERE Unit_ID IN (0, p_Unit_ID)
    AND SubjectName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY Subject_ID;
END;;

CREATE PROCEDURE p_edu_eduCourse_SubjectTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT Subject_ID, SubjectName FROM eduSubject WHERE Unit_ID IN (0, p_Unit_ID) ORDER BY Subject_ID;
END;;

-- The codes 1-99 that no subject holds yet.
CREATE PROCEDURE p_edu_eduCourse_SubjectIDGetList()
BEGIN
  WITH RECURSIVE codes (n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM codes WHERE n < 99)
  SELECT n AS Value, CAST(n AS CHAR) AS Text FROM codes
  WHERE n NOT IN (SELECT Subject_ID FROM eduSubject) ORDER BY n;
END;;

CREATE PROCEDURE p_edu_eduCourse_SubjectAdd(IN p_Subject_ID INT, IN p_SubjectName VARCHAR(50),
  IN p_IsMain BOOLEAN, IN p_QZ DECIMAL(6,2), IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduSubject (Subject_ID, SubjectName, IsMain, QZ, Unit_ID)
  VALUES (p_Subject_ID, p_SubjectName, p_IsMain, p_QZ, p_Unit_ID);
END;;

CREATE PROCEDURE p_edu_eduCourse_SubjectGetSingle(IN p_Subject_ID INT)
BEGIN
  SELECT Subject_ID, SubjectName, IsMain, QZ, Unit_ID FROM eduSubject WHERE Subject_ID = p_Subject_ID;
END;;

CREATE PROCEDURE p_edu_eduCourse_SubjectSave(IN p_Subject_ID INT, IN p_SubjectName VARCHAR(50),
  IN p_IsMain BOOLEAN, IN p_QZ DECIMAL(6,2))
BEGIN
  UPDATE eduSubject SET SubjectName = p_SubjectName, IsMain = p_IsMain, QZ = p_QZ
  WHERE Subject_ID = p_Subject_ID;
END;;

-- A subject goes with its courses.
CREATE PROCEDURE p_edu_eduCourse_SubjectDelete(IN p_Subject_ID INT)
BEGIN
  DELETE FROM eduCourse WHERE Subject_ID = p_Subject_ID;
  DELETE FROM eduSubject WHERE Subject_ID = p_Subject_ID;
END;;

CREATE PROCEDURE p_edu_eduCourse_CourseGetList(IN p_Subject_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT c.Course_ID, c.CourseName, c.Subject_ID, s.SubjectName, c.STerm_ID, t.STermName, c.Unit_ID
  FROM eduCourse c JOIN eduSubject s ON s.Subject_ID = c.Subject_ID
  LEFT JOIN eduSTerm t ON t.STerm_ID = c.STerm_ID
  WHERE c.Subject_ID = p_Subject_ID AND c.Unit_ID IN (0, p_Unit_ID)
    AND c.CourseName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY c.STerm_ID, c.Course_ID;
END;;

CREATE PROCEDURE p_edu_eduCourse_CourseGetSingle(IN p_Course_ID INT)
BEGIN
  SELECT Course_ID, CourseName, Subject_ID, STerm_ID, Unit_ID FROM eduCourse WHERE Course_ID = p_Course_ID;
END;;

CREATE PROCEDURE p_edu_eduCourse_CourseAdd(OUT p_Course_ID INT, IN p_CourseName VARCHAR(100),
  IN p_Subject_ID INT, IN p_STerm_ID INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduCourse (CourseName, Subject_ID, STerm_ID, Unit_ID)
  VALUES (p_CourseName, p_Subject_ID, p_STerm_ID, p_Unit_ID);
  SET p_Course_ID = LAST_INSERT_ID();
END;;

CREATE PROCEDURE p_edu_eduCourse_CourseSave(IN p_Course_ID INT, IN p_CourseName VARCHAR(100),
  IN p_Subject_ID INT, IN p_STerm_ID INT)
BEGIN
  UPDATE eduCourse SET CourseName = p_CourseName, Subject_ID = p_Subject_ID, STerm_ID = p_STerm_ID
  WHERE Course_ID = p_Course_ID;
END;;

CREATE PROCEDURE p_edu_eduCourse_CourseDelete(IN p_Course_ID INT)
BEGIN
  DELETE FROM eduCourse WHERE Course_ID = p_Course_ID;
END;;

DELIMITER ;
