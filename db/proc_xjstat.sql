-- Status statistics and lists (eduXJ): the register figures per class, the class sizes, the
-- enrolled students per school type, grade and age, the special groups, the military-service list
-- and a class's name list.
-- Enrolled (在校): a student of a real class (not the grade's virtual class, ClassNo 999) who has
-- not left (IsOut 0). On the register (在籍): IsZJ 1. A school type is a school stage (1 primary,
-- 2 junior, 3 senior: SGrade_ID DIV 10); a grade belongs to the stage of its current standard term,
-- graduated grades to none. The school-type procedures take no unit: they read every grade.
DELIMITER ;;

-- The lowest and highest school type that a grade is in (0 and 0 when no grade is in any).
CREATE PROCEDURE p_edu_eduXJ_SchoolTypeGetList()
BEGIN
  SELECT IFNULL(MAX(sg.SGrade_ID DIV 10), 0) AS MaxID, IFNULL(MIN(sg.SGrade_ID DIV 10), 0) AS MinID
  FROM eduGrade g JOIN sysOrganization o ON o.Organization_ID = g.Grade_ID
    JOIN eduSTerm st ON st.STerm_ID = g.STerm_ID JOIN eduSGrade sg ON sg.SGrade_ID = st.SGrade_ID
  WHERE NOT sg.IsGraduate;
END;;

-- The grades of a school type, by standard grade.
CREATE PROCEDURE p_edu_eduXJ_SchoolGradeGetList(IN p_SchoolType_ID INT)
BEGIN
  SELECT g.Grade_ID, o.OrganizationName AS GradeName, sg.SGrade_ID, sg.MinGradeName
  FROM eduGrade g JOIN sysOrganization o ON o.Organization_ID = g.Grade_ID
    JOIN eduSTerm st ON st.STerm_ID = g.STerm_ID JOIN eduSGrade sg ON sg.SGrade_ID = st.SGrade_ID
  WHERE sg.SGrade_ID DIV 10 = p_SchoolType_ID AND NOT sg.IsGraduate
  ORDER BY sg.SGrade_ID, g.RXNF, o.Sort, g.Grade_ID;
END;;

-- The enrolled students of a school type's grades by standard grade and age (whole years today;
-- NULL where the birthday is no date); of one sex where p_Sex is given.
CREATE PROCEDURE p_edu_eduXJ_XJZXSGradeGetList(IN p_SchoolType_ID INT, IN p_Sex INT)
BEGIN
  SELECT sg.SGrade_ID, TIMESTAMPDIFF(YEAR, STR_TO_DATE(s.Birthday, '%Y-%m-%d'), CURDATE()) AS Age, COUNT(*) AS n
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN eduGrade g ON g.Grade_ID = c.Grade_ID JOIN eduSTerm st ON st.STerm_ID = g.STerm_ID
    JOIN eduSGrade sg ON sg.SGrade_ID = st.SGrade_ID
  WHERE s.IsOut = 0 AND c.ClassNo <> '999' AND sg.SGrade_ID DIV 10 = p_SchoolType_ID AND NOT sg.IsGraduate
    AND (p_Sex IS NULL OR s.Sex = p_Sex)
  GROUP BY sg.SGrade_ID, Age;
END;;

-- The unit's real classes of the grade with their students: studying there (ZDRS) and of those
-- on the register (ZJRS).
CREATE PROCEDURE p_edu_eduXJ_XJGradeStatGet(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.OrganizationName, COUNT(s.Student_ID) AS ZDRS,
         COUNT(CASE WHEN s.IsZJ = 1 THEN 1 END) AS ZJRS
  FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
    LEFT JOIN eduStudent s ON s.Class_ID = c.Class_ID AND s.IsOut = 0
  WHERE c.Grade_ID = p_Grade_ID AND c.Unit_ID = p_Unit_ID AND c.ClassNo <> '999'
  GROUP BY o.Organization_ID, o.OrganizationName, c.ClassNo
  ORDER BY c.ClassNo, o.Organization_ID;
END;;

-- Per grade, the unit's students on its register who are in the grade's virtual class (lent out,
-- left with the register kept, or waiting for a class).
CREATE PROCEDURE p_edu_eduXJ_XJOutStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID AS Organization_ID, COUNT(*) AS ZJRS
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsZJ = 1 AND c.ClassNo = '999'
  GROUP BY c.Grade_ID;
END;;

-- The unit's real classes with their enrolled students.
CREATE PROCEDURE p_edu_eduXJ_ClassXSSGetList(IN p_Unit_ID INT)
BEGIN
  SELECT c.Class_ID, c.Grade_ID, COUNT(s.Student_ID) AS Num
  FROM eduClass c LEFT JOIN eduStudent s ON s.Class_ID = c.Class_ID AND s.IsOut = 0
  WHERE c.Unit_ID = p_Unit_ID AND c.ClassNo <> '999'
  GROUP BY c.Class_ID, c.Grade_ID;
END;;

-- Per grade and kind, the unit's enrolled students who study here on another school's register
-- (IsJieDu 1 from the city, 2 from another province).
CREATE PROCEDURE p_edu_eduXJ_JieDuStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID, s.IsJieDu, COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND c.ClassNo <> '999' AND s.IsJieDu IN (1, 2)
  GROUP BY c.Grade_ID, s.IsJieDu;
END;;

-- Per grade, the students on the unit's register who transferred out (out-class type 2) and
-- study elsewhere.
CREATE PROCEDURE p_edu_eduXJ_JieChuStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID, COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsZJ = 1 AND s.IsOut = 2 AND c.ClassNo = '999'
  GROUP BY c.Grade_ID;
END;;

-- Per grade, the students on the unit's register whose record names a household type other than
-- the city's (eduHKType 1).
CREATE PROCEDURE p_edu_eduXJ_NotHJStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID, COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN eduXJStudent x ON x.Student_ID = s.Student_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsZJ = 1 AND x.HKType_ID <> 1
  GROUP BY c.Grade_ID;
END;;

-- Per grade, the unit's enrolled students whose record marks an agricultural household (IsNY).
CREATE PROCEDURE p_edu_eduXJ_NYHKStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID, COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN eduXJStudent x ON x.Student_ID = s.Student_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND c.ClassNo <> '999' AND x.IsNY = 1
  GROUP BY c.Grade_ID;
END;;

-- Per grade, the unit's enrolled students whose record has IsJW set.
CREATE PROCEDURE p_edu_eduXJ_JWStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID, COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN eduXJStudent x ON x.Student_ID = s.Student_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND c.ClassNo <> '999' AND x.IsJW = 1
  GROUP BY c.Grade_ID;
END;;

-- Per grade, the unit's enrolled students whose record has IsCJ set.
CREATE PROCEDURE p_edu_eduXJ_CJStudentStatGet(IN p_Unit_ID INT)
BEGIN
  SELECT c.Grade_ID, COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN eduXJStudent x ON x.Student_ID = s.Student_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND c.ClassNo <> '999' AND x.IsCJ
  GROUP BY c.Grade_ID;
END;;

-- The unit's enrolled students born in the years from p_BeginYear to p_EndYear, with their
-- military-service certificate (HasBY 1 where the record holds its number), by class and number.
CREATE PROCEDURE p_edu_eduXJ_BYGetList(IN p_Unit_ID INT, IN p_BeginYear INT, IN p_EndYear INT)
BEGIN
  SELECT s.Student_ID, s.Class_ID, CONCAT(IFNULL(g.OrganizationName, ''), o.OrganizationName) AS ClassName,
         s.StudentNo, s.StudentName, IFNULL(x.Address, '') AS Address, IFNULL(x.Tel, '') AS Tel,
         s.Birthday AS CSNY, IFNULL(z.ZZMMName, '') AS ZZMM, IF(IFNULL(x.MilitoryNo, '') <> '', 1, 0) AS HasBY,
         IFNULL(x.MilitoryNo, '') AS BYNo, IFNULL(x.Remark, '') AS Remark
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
    JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
    LEFT JOIN sysOrganization g ON g.Organization_ID = c.Grade_ID
    LEFT JOIN eduXJStudent x ON x.Student_ID = s.Student_ID
    LEFT JOIN eduZZMM z ON z.ZZMM_ID = x.ZZMM_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND c.ClassNo <> '999'
    AND YEAR(STR_TO_DATE(s.Birthday, '%Y-%m-%d')) BETWEEN p_BeginYear AND p_EndYear
  ORDER BY c.Grade_ID, c.ClassNo, s.StudentNo, s.Student_ID;
END;;

-- The number of the unit's enrolled students.
CREATE PROCEDURE p_edu_eduXJ_TotalStudentNumGet(IN p_Unit_ID INT)
BEGIN
  SELECT COUNT(*) AS Num
  FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID
  WHERE s.Unit_ID = p_Unit_ID AND s.IsOut = 0 AND c.ClassNo <> '999';
END;;

-- A class's name list: its students (not left) with their numbers (Num), by number.
CREATE PROCEDURE p_edu_eduXJ_XJXSMTGetList(IN p_Class_ID INT)
BEGIN
  SELECT Student_ID, StudentNo AS Num, StudentName
  FROM eduStudent
  WHERE Class_ID = p_Class_ID AND IsOut = 0
  ORDER BY StudentNo, Student_ID;
END;;

DELIMITER ;
