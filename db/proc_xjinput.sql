-- Status records import (XJStudentInput) and export (XJExport): the grade's entry subjects
-- as the imported file names them, a student's entry data, the lookups by name.
DELIMITER ;;

-- The grade's subject of the column (MarkType 0 entry): named anew where the grade has it.
CREATE PROCEDURE p_edu_eduXJ_MarkColAdd(OUT p_MarkCol_ID INT, IN p_Grade_ID INT, IN p_MarkType INT, IN p_Col_ID INT,
  IN p_ColName VARCHAR(50))
BEGIN
  SET p_MarkCol_ID = (SELECT MarkCol_ID FROM eduXJMarkCol
    WHERE Grade_ID = p_Grade_ID AND MarkType = p_MarkType AND Col_ID = p_Col_ID ORDER BY MarkCol_ID LIMIT 1);
  IF p_MarkCol_ID IS NULL THEN
    INSERT INTO eduXJMarkCol (Grade_ID, MarkType, Col_ID, ColName) VALUES (p_Grade_ID, p_MarkType, p_Col_ID, p_ColName);
    SET p_MarkCol_ID = LAST_INSERT_ID();
  ELSE
    UPDATE eduXJMarkCol SET ColName = p_ColName WHERE MarkCol_ID = p_MarkCol_ID;
  END IF;
END;;

-- A student's entry data, dated the day it is written.
CREATE PROCEDURE p_edu_eduXJ_StuInInfoAdd(OUT p_StuInInfo_ID INT, IN p_Student_ID INT, IN p_EnrolNo VARCHAR(50),
  IN p_FromSchool VARCHAR(100), IN p_InMark DECIMAL(8,2), IN p_InMC INT, IN p_AddMark VARCHAR(50),
  IN p_InMark1 VARCHAR(20), IN p_InMark2 VARCHAR(20), IN p_InMark3 VARCHAR(20), IN p_InMark4 VARCHAR(20),
  IN p_InMark5 VARCHAR(20), IN p_InMark6 VARCHAR(20), IN p_InMark7 VARCHAR(20), IN p_InMark8 VARCHAR(20),
  IN p_InMark9 VARCHAR(20), IN p_InMark10 VARCHAR(20), IN p_Audit INT, IN p_User_ID INT, IN p_UserName VARCHAR(50))
BEGIN
  INSERT INTO eduXJStuInInfo (Student_ID, EnrolNo, FromSchool, InMark, InMC, AddMark, InMark1, InMark2, InMark3,
    InMark4, InMark5, InMark6, InMark7, InMark8, InMark9, InMark10, InDate)
  VALUES (p_Student_ID, IFNULL(p_EnrolNo, ''), IFNULL(p_FromSchool, ''), IFNULL(p_InMark, 0), IFNULL(p_InMC, 0),
    IFNULL(p_AddMark, ''), IFNULL(p_InMark1, ''), IFNULL(p_InMark2, ''), IFNULL(p_InMark3, ''), IFNULL(p_InMark4, ''),
    IFNULL(p_InMark5, ''), IFNULL(p_InMark6, ''), IFNULL(p_InMark7, ''), IFNULL(p_InMark8, ''), IFNULL(p_InMark9, ''),
    IFNULL(p_InMark10, ''), CURDATE());
  SET p_StuInInfo_ID = LAST_INSERT_ID();
END;;

-- Ids by name; no row for a name not in the list.
CREATE PROCEDURE p_edu_eduXJ_ZZMMIDGet(IN p_ZZMMName VARCHAR(50))
BEGIN
  SELECT ZZMM_ID FROM eduZZMM WHERE ZZMMName = TRIM(p_ZZMMName) ORDER BY ZZMM_ID LIMIT 1;
END;;

CREATE PROCEDURE p_edu_eduXJ_NationIDGet(IN p_NationName VARCHAR(50))
BEGIN
  SELECT Nation_ID FROM eduNation WHERE NationName = TRIM(p_NationName) ORDER BY Nation_ID LIMIT 1;
END;;

CREATE PROCEDURE p_edu_eduXJ_HKTypeIDGet(IN p_HKTypeName VARCHAR(50))
BEGIN
  SELECT HKType_ID FROM eduHKType WHERE HKTypeName = TRIM(p_HKTypeName) ORDER BY HKType_ID LIMIT 1;
END;;

DELIMITER ;
