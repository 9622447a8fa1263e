-- Standard grades and terms, the unit's terms (eduTerm, eduOrganization).
DELIMITER ;;

-- IsGraduate 0: the standard terms of the years of schooling; 1: all, the graduated too.
CREATE PROCEDURE p_edu_eduTerm_STermGetList(IN p_IsGraduate INT)
BEGIN
  SELECT STerm_ID, SGrade_ID, STermName, IsGraduate FROM eduSTerm
  WHERE p_IsGraduate = 1 OR IsGraduate = 0 ORDER BY STerm_ID;
END;;

CREATE PROCEDURE p_edu_eduTerm_STermGetSingle(IN p_STerm_ID INT)
BEGIN
  SELECT STerm_ID, SGrade_ID, STermName, IsGraduate FROM eduSTerm WHERE STerm_ID = p_STerm_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_SGradeGetList(IN p_IsGraduate INT)
BEGIN
  SELECT SGrade_ID, SGradeName, IsGraduate FROM eduSGrade
  WHERE p_IsGraduate = 1 OR IsGraduate = 0 ORDER BY SGrade_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_SGradeGetSingle(IN p_SGrade_ID INT)
BEGIN
  SELECT SGrade_ID, SGradeName, IsGraduate FROM eduSGrade WHERE SGrade_ID = p_SGrade_ID;
END;;

DELIMITER ;
