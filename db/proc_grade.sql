-- Grades and classes of eduOrganization.
DELIMITER ;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgPOrgGet(OUT p_POrganization_ID INT, IN p_Unit_ID INT)
BEGIN
  SET p_POrganization_ID = IFNULL((SELECT GradePOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0);
END;;

-- The grades that the unit uses (its own and the common ones, Unit_ID 0) and have not graduated,
-- newest entry year last; All: the graduated too.
CREATE PROCEDURE p_edu_eduOrganization_GradeOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, g.STerm_ID, g.RXNF, g.XZ, g.IsLocked, o.Unit_ID
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID JOIN eduSTerm t ON t.STerm_ID = g.STerm_ID
  WHERE o.Unit_ID IN (p_Unit_ID, 0) AND NOT t.IsGraduate
  ORDER BY g.RXNF, o.Sort, o.Organization_ID;
END;;

-- (HistoryGrade_GetList adds each grade's STerm_ID of a term itself, and reads GradeName.)
CREATE PROCEDURE p_edu_eduOrganization_AllGradeOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrganizationName AS GradeName, g.RXNF, g.XZ, g.IsLocked, o.Unit_ID
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
  WHERE o.Unit_ID IN (p_Unit_ID, 0)
  ORDER BY g.RXNF, o.Sort, o.Organization_ID;
END;;

-- Those grades (under the unit's grade organisation), then the unit's real classes in them by
-- number; All: with the graduated grades.
CREATE PROCEDURE p_edu_eduOrganization_ClassOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT Organization_ID, POrganization_ID, OrganizationName FROM (
    SELECT o.Organization_ID, IFNULL((SELECT GradePOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0) AS POrganization_ID,
           o.OrganizationName, 0 AS Part, g.RXNF, '' AS ClassNo, t.IsGraduate
    FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID JOIN eduSTerm t ON t.STerm_ID = g.STerm_ID
    WHERE o.Unit_ID IN (p_Unit_ID, 0)
    UNION ALL
    SELECT c.Class_ID, c.Grade_ID, o.OrganizationName, 1, g.RXNF, c.ClassNo, t.IsGraduate
    FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID JOIN eduGrade g ON g.Grade_ID = c.Grade_ID
      JOIN eduSTerm t ON t.STerm_ID = g.STerm_ID
    WHERE c.Unit_ID = p_Unit_ID AND NOT o.IsVirtual) x
  WHERE NOT IsGraduate
  ORDER BY Part, RXNF, POrganization_ID, ClassNo, Organization_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_AllClassOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT Organization_ID, POrganization_ID, OrganizationName FROM (
    SELECT o.Organization_ID, IFNULL((SELECT GradePOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0) AS POrganization_ID,
           o.OrganizationName, 0 AS Part, g.RXNF, '' AS ClassNo
    FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
    WHERE o.Unit_ID IN (p_Unit_ID, 0)
    UNION ALL
    SELECT c.Class_ID, c.Grade_ID, o.OrganizationName, 1, g.RXNF, c.ClassNo
    FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID JOIN eduGrade g ON g.Grade_ID = c.Grade_ID
    WHERE c.Unit_ID = p_Unit_ID AND NOT o.IsVirtual) x
  ORDER BY Part, RXNF, POrganization_ID, ClassNo, Organization_ID;
END;;

-- A grade's or class's own rows go with its organisation.
CREATE TRIGGER t_sysOrganization_EduDelete AFTER DELETE ON sysOrganization FOR EACH ROW
BEGIN
  DELETE FROM eduClass WHERE Class_ID = OLD.Organization_ID;
  DELETE FROM eduGrade WHERE Grade_ID = OLD.Organization_ID;
END;;

-- Sets the organisation the unit's grades hang under, and moves the unit's grades there.
CREATE PROCEDURE p_edu_eduOrganization_GradeOrgPOrgSet(IN p_POrganization_ID INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduUnitPOrg (Unit_ID, GradePOrg_ID) VALUES (p_Unit_ID, p_POrganization_ID)
    ON DUPLICATE KEY UPDATE GradePOrg_ID = p_POrganization_ID;
  UPDATE sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
  SET o.POrganization_ID = p_POrganization_ID WHERE o.Unit_ID = p_Unit_ID;
END;;

-- The unit's grades and the centre's (Unit_ID 0), by entry year; FullGradeName with the term,
-- MinGradeName the standard grade's short name (XJStat).
CREATE PROCEDURE p_edu_eduOrganization_GradeOrgGetList(IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName,
         CONCAT(o.OrganizationName, IFNULL(CONCAT('（', s.STermName, '）'), '')) AS FullGradeName, o.OrgType_ID, g.STerm_ID,
         IFNULL(s.STermName, '') AS STermName, s.SGrade_ID, g.RXNF, g.XZ, g.IsLocked, g.Unit_ID,
         IFNULL(sg.MinGradeName, '') AS MinGradeName
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
    LEFT JOIN eduSTerm s ON s.STerm_ID = g.STerm_ID LEFT JOIN eduSGrade sg ON sg.SGrade_ID = s.SGrade_ID
  WHERE g.Unit_ID IN (p_Unit_ID, 0) AND o.OrganizationName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY g.RXNF, o.Sort, o.Organization_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgTypeGetList()
BEGIN
  SELECT OrgType_ID, OrgTypeName FROM sysOrgType WHERE Kind = 'G' ORDER BY OrgType_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgInfoGetSingle(IN p_Organization_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
         g.STerm_ID, g.STerm_ID DIV 10 AS SGrade_ID, g.RXNF, g.XZ, g.IsLocked, g.Unit_ID
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
  WHERE o.Organization_ID = p_Organization_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgAdd(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_STerm_ID INT, IN p_RXNF VARCHAR(10), IN p_XZ INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID)
  VALUES (p_Organization_ID, p_STerm_ID, p_RXNF, p_XZ, 0, p_Unit_ID);
END;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgSave(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_STerm_ID INT, IN p_RXNF VARCHAR(10), IN p_XZ INT, IN p_Unit_ID INT)
BEGIN
  UPDATE eduGrade SET STerm_ID = p_STerm_ID, RXNF = p_RXNF, XZ = p_XZ
  WHERE Grade_ID = p_Organization_ID AND Unit_ID = p_Unit_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgIsLockedChange(IN p_Grade_ID INT)
BEGIN
  UPDATE eduGrade SET IsLocked = NOT IsLocked WHERE Grade_ID = p_Grade_ID;
END;;

-- A row for any id (not a grade: not locked), as the caller casts it.
CREATE PROCEDURE p_edu_eduOrganization_GradeOrgIsLocked_Get(IN p_Grade_ID INT)
BEGIN
  DECLARE v_IsLocked BOOLEAN DEFAULT FALSE;
  SET v_IsLocked = IFNULL((SELECT IsLocked FROM eduGrade WHERE Grade_ID = p_Grade_ID), FALSE);
  SELECT v_IsLocked AS IsLocked;
END;;

-- A grade's classes of the unit (on the centre unit, of every unit), by number.
CREATE PROCEDURE p_edu_eduOrganization_ClassOrgGetList(IN p_Grade_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, t.OrgTypeName, o.IsVirtual,
         c.ClassName, c.ClassNo, c.Unit_ID, IFNULL(u.UnitName, '') AS UnitName
  FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
    JOIN sysOrgType t ON t.OrgType_ID = o.OrgType_ID LEFT JOIN sysUnit u ON u.Unit_ID = c.Unit_ID
  WHERE c.Grade_ID = p_Grade_ID
    AND (c.Unit_ID = p_Unit_ID OR p_Unit_ID = (SELECT Unit_ID FROM sysUnit WHERE IsCenter = 1 LIMIT 1))
    AND o.OrganizationName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY c.Unit_ID, c.ClassNo, o.Organization_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_ClassOrgInfoGetSingle(IN p_Class_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
         c.Grade_ID, c.ClassName, c.ClassNo, c.Unit_ID
  FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
  WHERE c.Class_ID = p_Class_ID;
END;;

-- The class numbers 01..99 not yet taken in the grade by the unit's classes, smallest first.
CREATE PROCEDURE p_edu_eduOrganization_ClassNoGetList(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  WITH RECURSIVE n AS (SELECT 1 AS No UNION ALL SELECT No + 1 FROM n WHERE No < 99)
  SELECT LPAD(n.No, 2, '0') AS Value, LPAD(n.No, 2, '0') AS Text FROM n
  WHERE NOT EXISTS (SELECT 1 FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
                    WHERE c.Grade_ID = p_Grade_ID AND c.Unit_ID = p_Unit_ID AND c.ClassNo = LPAD(n.No, 2, '0'))
  ORDER BY n.No;
END;;

CREATE PROCEDURE p_edu_eduOrganization_ClassOrgAdd(IN p_Class_ID INT, IN p_Grade_ID INT, IN p_ClassName VARCHAR(50),
  IN p_ClassNo VARCHAR(10), IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID)
  VALUES (p_Class_ID, p_Grade_ID, p_ClassName, p_ClassNo, p_Unit_ID);
END;;

CREATE PROCEDURE p_edu_eduOrganization_ClassOrgSave(IN p_Class_ID INT, IN p_ClassName VARCHAR(50),
  IN p_ClassNo VARCHAR(10), IN p_Unit_ID INT)
BEGIN
  UPDATE eduClass SET ClassName = p_ClassName, ClassNo = p_ClassNo
  WHERE Class_ID = p_Class_ID AND Unit_ID = p_Unit_ID;
END;;

-- The grade's name followed by the class's, e.g. 2024级1班; a row for any id (NULL: not a class),
-- as the caller turns it into a string.
CREATE PROCEDURE p_edu_eduOrganization_FullClassNameGet(IN p_Class_ID INT)
BEGIN
  SELECT (SELECT CONCAT(g.OrganizationName, o.OrganizationName)
          FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
            JOIN sysOrganization g ON g.Organization_ID = c.Grade_ID
          WHERE c.Class_ID = p_Class_ID) AS FullClassName;
END;;

-- The grade's virtual class (ClassNo 999) of the unit; no row when it has none.
CREATE PROCEDURE p_edu_eduOrganization_VClassIDGet(IN p_Grade_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT c.Class_ID FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID
  WHERE c.Grade_ID = p_Grade_ID AND c.Unit_ID = p_Unit_ID AND c.ClassNo = '999'
  ORDER BY c.Class_ID LIMIT 1;
END;;

DELIMITER ;
