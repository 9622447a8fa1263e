-- #9 A teacher group (kind T) of the school with a group under it, for the teacher list and the import.
INSERT IGNORE INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort)
VALUES (9001, 0, '语文教研组', 10, 0, 2, 9), (9002, 9001, '初一语文备课组', 13, 0, 2, 1);
-- Stand-ins for the teacher-group procedures of #8 (db/proc_teachergroup.sql) that the teacher
-- pages call (the add page reads the group's subject and grade, the import lists the groups and
-- adds the missing ones): created only where #8's are not there.
CREATE PROCEDURE IF NOT EXISTS p_edu_eduOrganization_TeacherOrgInfoGetSingle(IN p_Organization_ID INT)
BEGIN
  SELECT Organization_ID, OrganizationName, -1 AS Subject_ID, -1 AS SGrade_ID FROM sysOrganization
  WHERE Organization_ID = p_Organization_ID AND OrgType_ID IN (10, 13);
END;
CREATE PROCEDURE IF NOT EXISTS p_edu_eduOrganization_TeacherOrgGetList(IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT Organization_ID, POrganization_ID, OrganizationName, OrgType_ID FROM sysOrganization
  WHERE Unit_ID = p_Unit_ID AND OrgType_ID IN (10, 13) AND OrganizationName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY Sort, Organization_ID;
END;
CREATE PROCEDURE IF NOT EXISTS p_edu_eduOrganization_TeacherOrgPOrgGet(OUT p_POrganization_ID INT, IN p_Unit_ID INT)
BEGIN
  SET p_POrganization_ID = IFNULL((SELECT TeacherPOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0);
END;
CREATE PROCEDURE IF NOT EXISTS p_edu_eduOrganization_TeacherOrgAdd(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_SGrade_ID INT, IN p_Subject_ID INT, IN p_SGradeIDs VARCHAR(200), IN p_SubjectIDs VARCHAR(200), IN p_Unit_ID INT)
BEGIN
  DO 0;
END;
