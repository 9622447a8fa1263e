-- Procedures of the platform (namespace BasePlate).
DELIMITER ;;

CREATE PROCEDURE p_sys_UserLogin(IN p_LoginID VARCHAR(50))
BEGIN
  SELECT u.User_ID, u.PassWord, u.UserName, u.UserType_ID, u.Unit_ID, n.UnitID, n.UnitName
  FROM sysUser u JOIN sysUnit n ON n.Unit_ID = u.Unit_ID
  WHERE u.LoginID = p_LoginID AND u.IsRelease = 1;
END;;

CREATE PROCEDURE p_sys_RightCheck(IN p_Module_ID INT, IN p_Right_ID INT, IN p_User_ID INT, IN p_UserType_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT COUNT(*) AS GrantCount FROM sysGrant
  WHERE Module_ID = p_Module_ID AND Unit_ID = p_Unit_ID
    AND (p_Right_ID = 0 OR Right_ID = 0 OR Right_ID = p_Right_ID)
    AND (User_ID = p_User_ID OR (User_ID IS NULL AND UserType_ID = p_UserType_ID));
END;;

CREATE PROCEDURE p_sys_UserModuleGetList(IN p_User_ID INT, IN p_UserType_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT m.Module_ID, m.ModuleName, m.Url, m.OrgTree FROM sysModule m
  WHERE EXISTS (SELECT 1 FROM sysGrant g WHERE g.Module_ID = m.Module_ID AND g.Unit_ID = p_Unit_ID
    AND (g.User_ID = p_User_ID OR (g.User_ID IS NULL AND g.UserType_ID = p_UserType_ID)))
  ORDER BY m.Sort, m.Module_ID;
END;;

CREATE PROCEDURE p_sys_ModuleNameGet(IN p_Module_ID INT)
BEGIN
  SELECT ModuleName FROM sysModule WHERE Module_ID = p_Module_ID;
END;;

CREATE PROCEDURE p_sys_OperateLogAdd(IN p_User_ID INT, IN p_Unit_ID INT, IN p_Operate_SortID INT, IN p_IsCritical BOOLEAN, IN p_Content TEXT)
BEGIN
  INSERT INTO sysOperateLog (User_ID, Unit_ID, OperateTime, Operate_SortID, IsCritical, Content)
  VALUES (p_User_ID, p_Unit_ID, NOW(), p_Operate_SortID, p_IsCritical, p_Content);
END;;

CREATE PROCEDURE p_sys_ConfigGet(IN p_Unit_ID INT, IN p_Module_ID INT, IN p_ConfigKey VARCHAR(100))
BEGIN
  SELECT ConfigValue FROM sysConfig WHERE Unit_ID = p_Unit_ID AND Module_ID = p_Module_ID AND ConfigKey = p_ConfigKey;
END;;

CREATE PROCEDURE p_sys_ConfigSet(IN p_Unit_ID INT, IN p_Module_ID INT, IN p_ConfigKey VARCHAR(100), IN p_ConfigValue TEXT)
BEGIN
  INSERT INTO sysConfig (Unit_ID, Module_ID, ConfigKey, ConfigValue) VALUES (p_Unit_ID, p_Module_ID, p_ConfigKey, p_ConfigValue)
  ON DUPLICATE KEY UPDATE ConfigValue = p_ConfigValue;
END;;

CREATE PROCEDURE p_sys_CenterUnitIDGet()
BEGIN
  SELECT Unit_ID FROM sysUnit WHERE IsCenter = 1 LIMIT 1;
END;;

CREATE PROCEDURE p_sys_CenterUnitGetList(IN p_KeyWord VARCHAR(100))
BEGIN
  SELECT Unit_ID, UnitID, UnitName, UnitType_ID FROM sysUnit
  WHERE IsCenter = 0 AND UnitName LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY Unit_ID;
END;;

DELIMITER ;
