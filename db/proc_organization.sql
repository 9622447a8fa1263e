-- Organisations, leaders, roles and accounts of the platform (BasePlate), and the department
-- lists and trees of eduOrganization.
DELIMITER ;;

CREATE PROCEDURE p_sys_OrgInfoGetSingle(IN p_Organization_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
         o.Unit_ID, o.Sort, t.OrgTypeName
  FROM sysOrganization o JOIN sysOrgType t ON t.OrgType_ID = o.OrgType_ID
  WHERE o.Organization_ID = p_Organization_ID;
END;;

CREATE PROCEDURE p_sys_OrganizationAdd(OUT p_Organization_ID INT, IN p_POrganization_ID INT, IN p_OrgType_ID INT,
  IN p_OrganizationName VARCHAR(100), IN p_Unit_ID INT, IN p_IsVirtual BOOLEAN)
BEGIN
  INSERT INTO sysOrganization (POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort)
  SELECT p_POrganization_ID, p_OrganizationName, p_OrgType_ID, p_IsVirtual, p_Unit_ID, IFNULL(MAX(Sort), 0) + 1
  FROM sysOrganization WHERE POrganization_ID = p_POrganization_ID AND Unit_ID = p_Unit_ID;
  SET p_Organization_ID = LAST_INSERT_ID();
END;;

CREATE PROCEDURE p_sys_OrganizationSave(IN p_Organization_ID INT, IN p_OrgType_ID INT, IN p_OrganizationName VARCHAR(100),
  IN p_Unit_ID INT, IN p_IsVirtual BOOLEAN)
BEGIN
  UPDATE sysOrganization SET OrgType_ID = p_OrgType_ID, OrganizationName = p_OrganizationName, IsVirtual = p_IsVirtual
  WHERE Organization_ID = p_Organization_ID AND Unit_ID = p_Unit_ID;
END;;

CREATE PROCEDURE p_sys_OrganizationDelete(IN p_Organization_ID INT)
BEGIN
  DELETE FROM sysOrgLeader WHERE Organization_ID IN (
    WITH RECURSIVE t AS (SELECT Organization_ID FROM sysOrganization WHERE Organization_ID = p_Organization_ID
      UNION ALL SELECT o.Organization_ID FROM sysOrganization o JOIN t ON o.POrganization_ID = t.Organization_ID)
    SELECT Organization_ID FROM t);
  DELETE FROM sysOrganization WHERE Organization_ID IN (
    WITH RECURSIVE t AS (SELECT Organization_ID FROM sysOrganization WHERE Organization_ID = p_Organization_ID
      UNION ALL SELECT o.Organization_ID FROM sysOrganization o JOIN t ON o.POrganization_ID = t.Organization_ID)
    SELECT Organization_ID FROM t);
END;;

CREATE PROCEDURE p_sys_OrganizationDetach(IN p_Organization_ID INT)
BEGIN
  DECLARE v_Unit_ID INT;
  DECLARE v_Sort INT;
  SELECT Unit_ID INTO v_Unit_ID FROM sysOrganization WHERE Organization_ID = p_Organization_ID;
  SELECT IFNULL(MAX(Sort), 0) + 1 INTO v_Sort FROM sysOrganization WHERE POrganization_ID = 0 AND Unit_ID = v_Unit_ID;
  UPDATE sysOrganization SET POrganization_ID = 0, Sort = v_Sort WHERE Organization_ID = p_Organization_ID;
END;;

-- Swaps with the neighbouring sibling of the same kind (the list the page shows), past hidden
-- grades and classes.
CREATE PROCEDURE p_sys_OrganizationMove(IN p_Organization_ID INT, IN p_Direction INT, IN p_Unit_ID INT)
BEGIN
  DECLARE v_PID INT;
  DECLARE v_Kind CHAR(1);
  DECLARE v_Sort INT;
  DECLARE v_Other INT DEFAULT NULL;
  DECLARE v_OtherSort INT;
  SELECT o.POrganization_ID, o.Sort, k.Kind INTO v_PID, v_Sort, v_Kind
  FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID WHERE o.Organization_ID = p_Organization_ID;
  IF p_Direction < 0 THEN
    SELECT Organization_ID, Sort INTO v_Other, v_OtherSort FROM sysOrganization
    WHERE POrganization_ID = v_PID AND Unit_ID = p_Unit_ID AND (Sort < v_Sort OR (Sort = v_Sort AND Organization_ID < p_Organization_ID))
      AND OrgType_ID IN (SELECT OrgType_ID FROM sysOrgType WHERE Kind = v_Kind)
    ORDER BY Sort DESC, Organization_ID DESC LIMIT 1;
  ELSE
    SELECT Organization_ID, Sort INTO v_Other, v_OtherSort FROM sysOrganization
    WHERE POrganization_ID = v_PID AND Unit_ID = p_Unit_ID AND (Sort > v_Sort OR (Sort = v_Sort AND Organization_ID > p_Organization_ID))
      AND OrgType_ID IN (SELECT OrgType_ID FROM sysOrgType WHERE Kind = v_Kind)
    ORDER BY Sort, Organization_ID LIMIT 1;
  END IF;
  IF v_Other IS NOT NULL THEN
    IF v_OtherSort = v_Sort THEN SET v_OtherSort = v_Sort + p_Direction; END IF;
    UPDATE sysOrganization SET Sort = v_Sort WHERE Organization_ID = v_Other;
    UPDATE sysOrganization SET Sort = v_OtherSort WHERE Organization_ID = p_Organization_ID;
  END IF;
END;;

CREATE PROCEDURE p_sys_ChildOrgGetList(IN p_POrganization_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual, o.Unit_ID, t.OrgTypeName
  FROM sysOrganization o JOIN sysOrgType t ON t.OrgType_ID = o.OrgType_ID
  WHERE o.POrganization_ID = p_POrganization_ID AND o.Unit_ID = p_Unit_ID
    AND o.OrganizationName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY o.Sort, o.Organization_ID;
END;;

CREATE PROCEDURE p_sys_ChildTypeGetList(IN p_POrganization_ID INT)
BEGIN
  SELECT t.OrgType_ID, t.OrgTypeName FROM sysOrgTypeChild c JOIN sysOrgType t ON t.OrgType_ID = c.OrgType_ID
  WHERE c.POrgType_ID = IFNULL((SELECT OrgType_ID FROM sysOrganization WHERE Organization_ID = p_POrganization_ID), 0)
  ORDER BY t.OrgType_ID;
END;;

-- IsMain as a number (1 main, 0 deputy): the pages compare it with "1" and select "IsMain=1".
CREATE PROCEDURE p_sys_OrgLeaderListGet(IN p_Organization_ID INT, IN p_Role_ID INT, IN p_OnlyCurrent BOOLEAN)
BEGIN
  SELECT l.User_ID, l.UserName, l.TitleName, l.IsMain + 0 AS IsMain, l.AssumeDate, l.LeaveDate, l.Role_ID, l.Organization_ID
  FROM sysOrgLeader l
  WHERE l.Organization_ID = p_Organization_ID AND l.Role_ID = p_Role_ID AND (NOT p_OnlyCurrent OR l.LeaveDate IS NULL)
  ORDER BY l.IsMain DESC, l.AssumeDate;
END;;

CREATE PROCEDURE p_sys_OrgLeaderAssume(IN p_User_ID INT, IN p_Organization_ID INT, IN p_Role_ID INT, IN p_TitleName VARCHAR(150),
  IN p_UserName VARCHAR(50), IN p_IsMain BOOLEAN, IN p_AssumeDate DATETIME)
BEGIN
  INSERT INTO sysOrgLeader (Organization_ID, User_ID, Role_ID, TitleName, UserName, IsMain, AssumeDate)
  VALUES (p_Organization_ID, p_User_ID, p_Role_ID, p_TitleName, p_UserName, p_IsMain, p_AssumeDate);
END;;

CREATE PROCEDURE p_sys_OrgLeaderLeave(IN p_User_ID INT, IN p_Organization_ID INT, IN p_Role_ID INT)
BEGIN
  UPDATE sysOrgLeader SET LeaveDate = NOW()
  WHERE User_ID = p_User_ID AND Organization_ID = p_Organization_ID AND Role_ID = p_Role_ID AND LeaveDate IS NULL;
END;;

CREATE PROCEDURE p_sys_OrgLeaderUpdateTitleName(IN p_Organization_ID INT, IN p_OrganizationName VARCHAR(100))
BEGIN
  UPDATE sysOrgLeader l JOIN sysRole r ON r.Role_ID = l.Role_ID
  SET l.TitleName = CONCAT(p_OrganizationName, r.RoleName)
  WHERE l.Organization_ID = p_Organization_ID AND l.LeaveDate IS NULL;
END;;

CREATE PROCEDURE p_sys_RoleInfoGetSingle(IN p_Role_ID INT)
BEGIN
  SELECT Role_ID, RoleName FROM sysRole WHERE Role_ID = p_Role_ID;
END;;

CREATE PROCEDURE p_sys_UserInfoGetSingle(IN p_User_ID INT)
BEGIN
  SELECT u.User_ID, u.LoginID, u.UserName, u.UserNo, u.UserType_ID, u.Unit_ID, u.Organization_ID, u.IsRelease,
         u.State, u.Sex, u.Nick, u.QQ, u.MSN, u.Email, u.Tel, u.MPhone, u.Photo, u.ReMark,
         IFNULL(o.OrganizationName, '') AS OrganizationName
  FROM sysUser u LEFT JOIN sysOrganization o ON o.Organization_ID = u.Organization_ID
  WHERE u.User_ID = p_User_ID;
END;;

CREATE PROCEDURE p_sys_UserInfoGetList(IN p_Organization_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT,
  IN p_IncludeChild BOOLEAN, IN p_ActiveMode INT)
BEGIN
  SELECT u.User_ID, u.LoginID, u.UserName, u.UserNo, u.UserType_ID, u.Unit_ID, u.Organization_ID, u.IsRelease,
         u.Sex, IFNULL(o.OrganizationName, '') AS OrganizationName
  FROM sysUser u LEFT JOIN sysOrganization o ON o.Organization_ID = u.Organization_ID
  WHERE u.Unit_ID = p_Unit_ID
    AND (u.Organization_ID = p_Organization_ID OR (p_IncludeChild AND u.Organization_ID IN (
      WITH RECURSIVE t AS (SELECT Organization_ID FROM sysOrganization WHERE POrganization_ID = p_Organization_ID
        UNION ALL SELECT c.Organization_ID FROM sysOrganization c JOIN t ON c.POrganization_ID = t.Organization_ID)
      SELECT Organization_ID FROM t)))
    AND (p_ActiveMode = 0 OR u.IsRelease = 1)
    AND CONCAT(u.UserName, ' ', u.LoginID, ' ', u.UserNo) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY u.UserNo, u.User_ID;
END;;

CREATE PROCEDURE p_sys_UserInfoSave(IN p_User_ID INT, IN p_UserName VARCHAR(50), IN p_Nick VARCHAR(50), IN p_UserNo VARCHAR(50),
  IN p_Sex INT, IN p_QQ VARCHAR(50), IN p_MSN VARCHAR(100), IN p_Email VARCHAR(100), IN p_Tel VARCHAR(50), IN p_MPhone VARCHAR(50))
BEGIN
  UPDATE sysUser SET UserName = p_UserName, Nick = IFNULL(p_Nick, ''), UserNo = p_UserNo, Sex = p_Sex,
    QQ = IFNULL(p_QQ, ''), MSN = IFNULL(p_MSN, ''), Email = IFNULL(p_Email, ''),
    Tel = IFNULL(p_Tel, Tel), MPhone = IFNULL(p_MPhone, MPhone)
  WHERE User_ID = p_User_ID;
END;;

-- A taken login id adds nothing and gives -1 (the pages show DefaultConfig message 1053).
CREATE PROCEDURE p_sys_UserAdd(OUT p_User_ID INT, IN p_LoginID VARCHAR(50), IN p_UserName VARCHAR(50), IN p_UserNo VARCHAR(50),
  IN p_UserType_ID INT, IN p_IsRelease BOOLEAN, IN p_State INT, IN p_Organization_ID INT, IN p_Unit_ID INT)
BEGIN
  IF EXISTS (SELECT 1 FROM sysUser WHERE LoginID = p_LoginID) THEN
    SET p_User_ID = -1;
  ELSE
    INSERT INTO sysUser (LoginID, UserName, UserNo, UserType_ID, IsRelease, State, Organization_ID, Unit_ID)
    VALUES (p_LoginID, p_UserName, p_UserNo, p_UserType_ID, p_IsRelease, p_State, p_Organization_ID, p_Unit_ID);
    SET p_User_ID = LAST_INSERT_ID();
  END IF;
END;;

CREATE PROCEDURE p_sys_UserChangeOrg(IN p_User_ID INT, IN p_Organization_ID INT)
BEGIN
  UPDATE sysUser SET Organization_ID = p_Organization_ID WHERE User_ID = p_User_ID;
END;;

CREATE PROCEDURE p_sys_UserChangeState(IN p_User_ID INT)
BEGIN
  UPDATE sysUser SET IsRelease = NOT IsRelease WHERE User_ID = p_User_ID;
END;;

CREATE PROCEDURE p_sys_UserDelete(IN p_User_ID INT)
BEGIN
  DELETE FROM sysOrgLeader WHERE User_ID = p_User_ID;
  DELETE FROM sysGrant WHERE User_ID = p_User_ID;
  DELETE FROM sysUser WHERE User_ID = p_User_ID;
END;;

CREATE PROCEDURE p_sys_UserChangePassWord(IN p_User_ID INT, IN p_PassWord VARCHAR(64))
BEGIN
  UPDATE sysUser SET PassWord = p_PassWord WHERE User_ID = p_User_ID;
END;;

CREATE PROCEDURE p_sys_UserModifyLoginID(IN p_User_ID INT, IN p_LoginID VARCHAR(50))
BEGIN
  UPDATE sysUser SET LoginID = p_LoginID WHERE User_ID = p_User_ID;
END;;

-- Departments: organisations of kind N, in tree order (parents before children).
CREATE PROCEDURE p_edu_eduOrganization_NormalOrgGetList(IN p_Unit_ID INT)
BEGIN
  WITH RECURSIVE t AS (
    SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
           CAST(LPAD(o.Sort, 8, '0') AS CHAR(1000)) AS Path
    FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID
    WHERE o.Unit_ID = p_Unit_ID AND o.POrganization_ID = 0 AND k.Kind = 'N'
    UNION ALL
    SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
           CONCAT(t.Path, '/', LPAD(o.Sort, 8, '0'))
    FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID JOIN t ON o.POrganization_ID = t.Organization_ID
    WHERE k.Kind = 'N')
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual
  FROM t JOIN sysOrganization o ON o.Organization_ID = t.Organization_ID ORDER BY t.Path;
END;;

CREATE PROCEDURE p_edu_eduOrganization_NormalOrgChildGetList(IN p_POrganization_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT o.Organization_ID, o.OrganizationName, o.OrgType_ID, k.OrgTypeName, o.IsVirtual
  FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID
  WHERE o.POrganization_ID = p_POrganization_ID AND o.Unit_ID = p_Unit_ID AND k.Kind = 'N'
    AND o.OrganizationName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY o.Sort, o.Organization_ID;
END;;

CREATE PROCEDURE p_edu_eduOrganization_NormalOrgChildTypeGetList(IN p_Organization_ID INT)
BEGIN
  SELECT t.OrgType_ID, t.OrgTypeName FROM sysOrgTypeChild c JOIN sysOrgType t ON t.OrgType_ID = c.OrgType_ID
  WHERE t.Kind = 'N'
    AND c.POrgType_ID = IFNULL((SELECT OrgType_ID FROM sysOrganization WHERE Organization_ID = p_Organization_ID), 0)
  ORDER BY t.OrgType_ID;
END;;

-- Departments that hold staff: departments (N) and teacher groups (T); All: every organisation.
CREATE PROCEDURE p_edu_eduOrganization_DeptOrgGetList(IN p_Unit_ID INT, IN p_IncludeVir BOOLEAN)
BEGIN
  WITH RECURSIVE t AS (
    SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
           CAST(LPAD(o.Sort, 8, '0') AS CHAR(1000)) AS Path
    FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID
    WHERE o.Unit_ID = p_Unit_ID AND o.POrganization_ID = 0 AND k.Kind IN ('N', 'T') AND (p_IncludeVir OR NOT o.IsVirtual)
    UNION ALL
    SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
           CONCAT(t.Path, '/', LPAD(o.Sort, 8, '0'))
    FROM sysOrganization o JOIN sysOrgType k ON k.OrgType_ID = o.OrgType_ID JOIN t ON o.POrganization_ID = t.Organization_ID
    WHERE k.Kind IN ('N', 'T') AND (p_IncludeVir OR NOT o.IsVirtual))
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual
  FROM t JOIN sysOrganization o ON o.Organization_ID = t.Organization_ID ORDER BY t.Path;
END;;

CREATE PROCEDURE p_edu_eduOrganization_AllDeptOrgGetList(IN p_Unit_ID INT, IN p_IncludeVir BOOLEAN)
BEGIN
  WITH RECURSIVE t AS (
    SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
           CAST(LPAD(o.Sort, 8, '0') AS CHAR(1000)) AS Path
    FROM sysOrganization o
    WHERE o.Unit_ID = p_Unit_ID AND o.POrganization_ID = 0 AND (p_IncludeVir OR NOT o.IsVirtual)
    UNION ALL
    SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual,
           CONCAT(t.Path, '/', LPAD(o.Sort, 8, '0'))
    FROM sysOrganization o JOIN t ON o.POrganization_ID = t.Organization_ID
    WHERE o.Unit_ID = p_Unit_ID AND (p_IncludeVir OR NOT o.IsVirtual))
  SELECT o.Organization_ID, o.POrganization_ID, o.OrganizationName, o.OrgType_ID, o.IsVirtual
  FROM t JOIN sysOrganization o ON o.Organization_ID = t.Organization_ID ORDER BY t.Path;
END;;

DELIMITER ;
