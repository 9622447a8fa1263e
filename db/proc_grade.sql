-- Grades and classes of eduOrganization.
DELIMITER ;;

CREATE PROCEDURE p_edu_eduOrganization_GradeOrgPOrgGet(OUT p_POrganization_ID INT, IN p_Unit_ID INT)
BEGIN
  SET p_POrganization_ID = IFNULL((SELECT GradePOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0);
END;;

-- The unit's grades, newest entry year last.
CREATE PROCEDURE p_edu_eduOrganization_GradeOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, g.STerm_ID, g.RXNF, g.XZ, g.IsLocked
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
  WHERE o.Unit_ID = p_Unit_ID
  ORDER BY g.RXNF, o.Sort, o.Organization_ID;
END;;

-- The unit's grades and the centre unit's.
CREATE PROCEDURE p_edu_eduOrganization_AllGradeOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, g.STerm_ID, g.RXNF, g.XZ, g.IsLocked, o.Unit_ID
  FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
  WHERE o.Unit_ID = p_Unit_ID OR o.Unit_ID = (SELECT Unit_ID FROM sysUnit WHERE IsCenter = 1 LIMIT 1)
  ORDER BY g.RXNF, o.Sort, o.Organization_ID;
END;;

-- The unit's grades (under the unit's grade organisation), then their real classes by number.
CREATE PROCEDURE p_edu_eduOrganization_ClassOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT Organization_ID, POrganization_ID, OrganizationName FROM (
    SELECT o.Organization_ID, IFNULL((SELECT GradePOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0) AS POrganization_ID,
           o.OrganizationName, 0 AS Part, g.RXNF, '' AS ClassNo
    FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
    WHERE o.Unit_ID = p_Unit_ID
    UNION ALL
    SELECT c.Class_ID, c.Grade_ID, o.OrganizationName, 1, g.RXNF, c.ClassNo
    FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID JOIN eduGrade g ON g.Grade_ID = c.Grade_ID
    WHERE c.Unit_ID = p_Unit_ID AND NOT o.IsVirtual) x
  ORDER BY Part, RXNF, POrganization_ID, ClassNo, Organization_ID;
END;;

-- As ClassOrgTreeGet, with the centre unit's grades and the unit's classes under them.
CREATE PROCEDURE p_edu_eduOrganization_AllClassOrgTreeGet(IN p_Unit_ID INT)
BEGIN
  SELECT Organization_ID, POrganization_ID, OrganizationName FROM (
    SELECT o.Organization_ID, IFNULL((SELECT GradePOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0) AS POrganization_ID,
           o.OrganizationName, 0 AS Part, g.RXNF, '' AS ClassNo
    FROM sysOrganization o JOIN eduGrade g ON g.Grade_ID = o.Organization_ID
    WHERE o.Unit_ID = p_Unit_ID OR o.Unit_ID = (SELECT Unit_ID FROM sysUnit WHERE IsCenter = 1 LIMIT 1)
    UNION ALL
    SELECT c.Class_ID, c.Grade_ID, o.OrganizationName, 1, g.RXNF, c.ClassNo
    FROM eduClass c JOIN sysOrganization o ON o.Organization_ID = c.Class_ID JOIN eduGrade g ON g.Grade_ID = c.Grade_ID
    WHERE c.Unit_ID = p_Unit_ID AND NOT o.IsVirtual) x
  ORDER BY Part, RXNF, POrganization_ID, ClassNo, Organization_ID;
END;;

DELIMITER ;
