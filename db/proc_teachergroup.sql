-- Teacher groups of eduOrganization (kind T: 10 teaching-research, 13 lesson-preparation) and
-- the move of their leaders between the group roles (62, 63).
DELIMITER ;;

-- The unit's teacher groups, with their type and the names of their subjects and grades.
CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgGetList(IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, k.OrgTypeName, o.IsVirtual,
         g.SGrade_ID, g.Subject_ID, IFNULL(g.SGradeIDs, '') AS SGradeIDs, IFNULL(g.SubjectIDs, '') AS SubjectIDs,
         CASE WHEN g.Subject_ID IS NOT NULL THEN IFNULL((SELECT SubjectName FROM eduSubject WHERE Subject_ID = g.Subject_ID), '')
              ELSE IFNULL((SELECT GROUP_CONCAT(SubjectName ORDER BY Subject_ID SEPARATOR '、') FROM eduSubject
                           WHERE FIND_IN_SET(Subject_ID, g.SubjectIDs)), '') END AS SubjectNames,
         CASE WHEN g.SGrade_ID IS NOT NULL THEN IFNULL((SELECT SGradeName FROM eduSGrade WHERE SGrade_ID = g.SGrade_ID), '')
              WHEN IFNULL(g.SGradeIDs, '') IN ('', '0') THEN '全部年级'
              ELSE IFNULL((SELECT GROUP_CONCAT(SGradeName ORDER BY SGrade_ID SEPARATOR '、') FROM eduSGrade
                           WHERE FIND_IN_SET(SGrade_ID, g.SGradeIDs)), '') END AS SGradeNames
  FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID
    LEFT JOIN eduTrGroup g ON g.TrGroup_ID = o.Organization_ID
  WHERE o.Unit_ID = p_Unit_ID AND k.Kind = 'T'
    AND o.OrganizationName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY o.Sort, o.Organization_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgTypeGetList()
BEGIN
  SELECT OrgType_ID, OrgTypeName FROM sysOrgType WHERE Kind = 'T' ORDER BY OrgType_ID;
END;;

-- SGrade_ID and Subject_ID are NULL for a group that is not a lesson-preparation group.
CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgInfoGetSingle(IN p_Organization_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual, o.Unit_ID,
         g.SGrade_ID, g.Subject_ID, IFNULL(g.SGradeIDs, '') AS SGradeIDs, IFNULL(g.SubjectIDs, '') AS SubjectIDs
  FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID
    LEFT JOIN eduTrGroup g ON g.TrGroup_ID = o.Organization_ID
  WHERE o.Organization_ID = p_Organization_ID AND k.Kind = 'T';
END;;

CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgPOrgGet(OUT p_POrganization_ID INT, IN p_Unit_ID INT)
BEGIN
  SET p_POrganization_ID = IFNULL((SELECT TeacherPOrg_ID FROM eduUnitPOrg WHERE Unit_ID = p_Unit_ID), 0);
END;;

-- Sets the organisation the unit's teacher groups hang under, and moves the unit's groups there.
CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgPOrgSet(IN p_POrganization_ID INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduUnitPOrg (Unit_ID, TeacherPOrg_ID) VALUES (p_Unit_ID, p_POrganization_ID)
    ON DUPLICATE KEY UPDATE TeacherPOrg_ID = p_POrganization_ID;
  UPDATE sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID
  SET o.POrganization_ID = p_POrganization_ID WHERE o.Unit_ID = p_Unit_ID AND k.Kind = 'T';
END;;

-- A subject or standard grade id below 0 stands for none.
CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgAdd(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_SGrade_ID INT, IN p_Subject_ID INT, IN p_SGradeIDs VARCHAR(500), IN p_SubjectIDs VARCHAR(500), IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduTrGroup (TrGroup_ID, SGrade_ID, Subject_ID, SGradeIDs, SubjectIDs, Unit_ID)
  VALUES (p_Organization_ID, IF(p_SGrade_ID < 0, NULL, p_SGrade_ID), IF(p_Subject_ID < 0, NULL, p_Subject_ID),
          IFNULL(p_SGradeIDs, ''), IFNULL(p_SubjectIDs, ''), p_Unit_ID);
END;;

CREATE PROCEDURE p_edu_eduOrganization_TeacherOrgSave(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_SGrade_ID INT, IN p_Subject_ID INT, IN p_SGradeIDs VARCHAR(500), IN p_SubjectIDs VARCHAR(500), IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduTrGroup (TrGroup_ID, SGrade_ID, Subject_ID, SGradeIDs, SubjectIDs, Unit_ID)
  VALUES (p_Organization_ID, IF(p_SGrade_ID < 0, NULL, p_SGrade_ID), IF(p_Subject_ID < 0, NULL, p_Subject_ID),
          IFNULL(p_SGradeIDs, ''), IFNULL(p_SubjectIDs, ''), p_Unit_ID)
  ON DUPLICATE KEY UPDATE SGrade_ID = VALUES(SGrade_ID), Subject_ID = VALUES(Subject_ID),
    SGradeIDs = VALUES(SGradeIDs), SubjectIDs = VALUES(SubjectIDs);
END;;

-- A group's current leaders in role p_OldRole_ID take role p_Role_ID, titled after it.
CREATE PROCEDURE p_edu_TrGroup_UpdateOrgLeaderRole(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_Role_ID INT, IN p_OldRole_ID INT)
BEGIN
  UPDATE sysOrgLeader
  SET Role_ID = p_Role_ID,
      TitleName = CONCAT(p_OrganizationName, IFNULL((SELECT RoleName FROM sysRole WHERE Role_ID = p_Role_ID), ''))
  WHERE Organization_ID = p_Organization_ID AND Role_ID = p_OldRole_ID AND LeaveDate IS NULL;
END;;

-- A teacher group's own row goes with its organisation.
CREATE TRIGGER t_sysOrganization_TrGroupDelete AFTER DELETE ON sysOrganization FOR EACH ROW
BEGIN
  DELETE FROM eduTrGroup WHERE TrGroup_ID = OLD.Organization_ID;
END;;

DELIMITER ;
