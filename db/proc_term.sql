-- Standard grades and terms, the unit's terms (eduTerm, eduOrganization).
DELIMITER ;;

-- IsGraduate 0: the standard terms of the years of schooling; 1: all, the graduated too.
CREATE PROCEDURE p_edu_eduTerm_STermGetList(IN p_IsGraduate INT)
BEGIN
  SELECT t.STerm_ID, t.SGrade_ID, t.STermName, t.MinTermName, g.MinGradeName, t.IsGraduate
  FROM eduSTerm t JOIN eduSGrade g ON g.SGrade_ID = t.SGrade_ID
  WHERE p_IsGraduate = 1 OR t.IsGraduate = 0 ORDER BY t.STerm_ID;
END;;

CREATE PROCEDURE p_edu_eduTerm_STermGetSingle(IN p_STerm_ID INT)
BEGIN
  SELECT STerm_ID, SGrade_ID, STermName, MinTermName, IsGraduate FROM eduSTerm WHERE STerm_ID = p_STerm_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_SGradeGetList(IN p_IsGraduate INT)
BEGIN
  SELECT SGrade_ID, SGradeName, MinGradeName, IsGraduate FROM eduSGrade
  WHERE p_IsGraduate = 1 OR IsGraduate = 0 ORDER BY SGrade_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_SGradeGetSingle(IN p_SGrade_ID INT)
BEGIN
  SELECT SGrade_ID, SGradeName, MinGradeName, IsGraduate FROM eduSGrade WHERE SGrade_ID = p_SGrade_ID;
END;;

-- The unit's terms and advancing grades to their next standard term.

CREATE PROCEDURE p_edu_eduTerm_TermGetList(IN p_Unit_ID INT)
BEGIN
  SELECT Term_ID, TermName, BeginDate, EndDate FROM eduTerm
  WHERE Unit_ID = p_Unit_ID ORDER BY Term_ID DESC;
END;;

-- A term already added (the form posted twice) is left as it is.
CREATE PROCEDURE p_edu_eduTerm_TermAdd(IN p_Term_ID INT, IN p_TermName VARCHAR(50), IN p_BeginDate DATETIME,
  IN p_EndDate DATETIME, IN p_Unit_ID INT)
BEGIN
  INSERT IGNORE INTO eduTerm (Term_ID, Unit_ID, TermName, BeginDate, EndDate)
  VALUES (p_Term_ID, p_Unit_ID, p_TermName, p_BeginDate, p_EndDate);
END;;

CREATE PROCEDURE p_edu_eduTerm_TermDelete(IN p_Term_ID INT, IN p_Unit_ID INT)
BEGIN
  DELETE FROM eduTerm WHERE Term_ID = p_Term_ID AND Unit_ID = p_Unit_ID;
END;;

-- The unit's grades that have not graduated, with their current and next standard terms.
CREATE PROCEDURE p_edu_eduTerm_CurGradeGetList(IN p_Unit_ID INT)
BEGIN
  SELECT g.Grade_ID, o.OrganizationName AS GradeName, g.RXNF, g.XZ, g.STerm_ID, t.STermName,
    IFNULL((SELECT n.STermName FROM eduSTerm n WHERE n.STerm_ID > g.STerm_ID AND n.STerm_ID DIV 100 = g.STerm_ID DIV 100
      ORDER BY n.STerm_ID LIMIT 1), '') AS NextSTermName
  FROM eduGrade g JOIN sysOrganization o ON o.Organization_ID = g.Grade_ID
    JOIN eduSTerm t ON t.STerm_ID = g.STerm_ID
  WHERE g.Unit_ID = p_Unit_ID AND NOT t.IsGraduate
  ORDER BY g.RXNF DESC, o.Sort, g.Grade_ID;
END;;

-- The current standard term of a grade, or of a class's grade; a row for any id (0: neither), as
-- the caller casts it.
CREATE PROCEDURE p_edu_eduTerm_CurSTermIDGet(IN p_ID INT)
BEGIN
  SELECT IFNULL((SELECT g.STerm_ID FROM eduGrade g
    WHERE g.Grade_ID = p_ID OR g.Grade_ID = (SELECT c.Grade_ID FROM eduClass c WHERE c.Class_ID = p_ID)
    LIMIT 1), 0) AS STerm_ID;
END;;

-- The next standard term: the lower half of the year, then the next year's upper half; after the
-- last year the graduated term. A graduated grade stays where it is.
CREATE PROCEDURE p_edu_eduTerm_GradeUpTerm(IN p_Grade_ID INT)
BEGIN
  UPDATE eduGrade g JOIN eduSTerm t ON t.STerm_ID = g.STerm_ID
  SET g.STerm_ID = IFNULL((SELECT MIN(n.STerm_ID) FROM eduSTerm n
    WHERE n.STerm_ID > t.STerm_ID AND n.STerm_ID DIV 100 = t.STerm_ID DIV 100), g.STerm_ID)
  WHERE g.Grade_ID = p_Grade_ID AND NOT t.IsGraduate;
END;;

DELIMITER ;
