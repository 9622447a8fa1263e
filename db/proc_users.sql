-- Procedures of eduUsers: employees, with the in/out-organisation types they share.
DELIMITER ;;

CREATE PROCEDURE p_edu_eduUsers_InOrgTypeGetList()
BEGIN
  SELECT InOrgType_ID, InOrgTypeName FROM eduInOrgType ORDER BY InOrgType_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_OutOrgTypeGetList()
BEGIN
  SELECT OutOrgType_ID, OutOrgTypeName FROM eduOutOrgType ORDER BY OutOrgType_ID;
END;;

-- The employees still in the department (with IsListChild, in the departments under it too),
-- by name or number; a space in the keyword has become %.
CREATE PROCEDURE p_edu_eduUsers_EmployeeGetList(IN p_Organization_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT,
  IN p_IsListChild INT)
BEGIN
  SELECT e.Employee_ID, e.EmployeeNo, e.EmployeeName, e.Sex, e.Organization_ID,
         IFNULL(o.OrganizationName, '') AS OrganizationName, e.User_ID, IFNULL(u.LoginID, '') AS LoginID
  FROM eduEmployee e
    LEFT JOIN sysOrganization o ON o.Organization_ID = e.Organization_ID
    LEFT JOIN sysUser u ON u.User_ID = e.User_ID
  WHERE e.Unit_ID = p_Unit_ID AND e.IsOut = 0
    AND (e.Organization_ID = p_Organization_ID OR (p_IsListChild = 1 AND e.Organization_ID IN (
      WITH RECURSIVE t AS (SELECT Organization_ID FROM sysOrganization WHERE POrganization_ID = p_Organization_ID AND Unit_ID = p_Unit_ID
        UNION ALL SELECT c.Organization_ID FROM sysOrganization c JOIN t ON c.POrganization_ID = t.Organization_ID)
      SELECT Organization_ID FROM t)))
    AND CONCAT(e.EmployeeName, ' ', e.EmployeeNo) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY e.EmployeeNo, e.Employee_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_EmployeeDelete(IN p_Employee_ID INT)
BEGIN
  DELETE FROM eduEmployeeOrg WHERE Employee_ID = p_Employee_ID;
  DELETE FROM eduEmployee WHERE Employee_ID = p_Employee_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_EmployeeAdd(OUT p_Employee_ID INT, IN p_EmployeeNo VARCHAR(50), IN p_EmployeeName VARCHAR(50),
  IN p_Sex INT, IN p_Organization_ID INT, IN p_User_ID INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduEmployee (EmployeeNo, EmployeeName, Sex, Organization_ID, User_ID, Unit_ID)
  VALUES (p_EmployeeNo, p_EmployeeName, p_Sex, p_Organization_ID, p_User_ID, p_Unit_ID);
  SET p_Employee_ID = LAST_INSERT_ID();
END;;

-- Opens the employee's stay in a department; the employee (and the account) now belong there.
CREATE PROCEDURE p_edu_eduUsers_EmployeeInOrg(IN p_Employee_ID INT, IN p_EmployeeNo VARCHAR(50), IN p_Organization_ID INT,
  IN p_InOrgType_ID INT, IN p_Remark VARCHAR(500))
BEGIN
  INSERT INTO eduEmployeeOrg (Employee_ID, EmployeeNo, Organization_ID, InOrgType_ID, InDate, InRemark)
  VALUES (p_Employee_ID, p_EmployeeNo, p_Organization_ID, p_InOrgType_ID, NOW(), IFNULL(p_Remark, ''));
  UPDATE eduEmployee SET Organization_ID = p_Organization_ID WHERE Employee_ID = p_Employee_ID;
  UPDATE sysUser u JOIN eduEmployee e ON e.User_ID = u.User_ID
  SET u.Organization_ID = p_Organization_ID WHERE e.Employee_ID = p_Employee_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_EmployeeInfoGetSingle(IN p_Employee_ID INT)
BEGIN
  SELECT e.Employee_ID, e.EmployeeNo, e.EmployeeName, e.Sex, e.Organization_ID,
         IFNULL(o.OrganizationName, '') AS OrganizationName, e.User_ID, e.Unit_ID, e.IsOut, e.OutDate
  FROM eduEmployee e LEFT JOIN sysOrganization o ON o.Organization_ID = e.Organization_ID
  WHERE e.Employee_ID = p_Employee_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_EmployeeInfoSave(IN p_Employee_ID INT, IN p_EmployeeNo VARCHAR(50), IN p_EmployeeName VARCHAR(50),
  IN p_Sex INT)
BEGIN
  UPDATE eduEmployee SET EmployeeNo = p_EmployeeNo, EmployeeName = p_EmployeeName, Sex = p_Sex
  WHERE Employee_ID = p_Employee_ID;
END;;

-- Closes the employee's open stay, with how and why they left it.
CREATE PROCEDURE p_edu_eduUsers_EmployeeOutOrg(IN p_Employee_ID INT, IN p_OutOrgType_ID INT, IN p_Remark VARCHAR(500))
BEGIN
  UPDATE eduEmployeeOrg SET OutOrgType_ID = p_OutOrgType_ID, OutDate = NOW(), OutRemark = IFNULL(p_Remark, '')
  WHERE Employee_ID = p_Employee_ID AND OutDate IS NULL;
END;;

CREATE PROCEDURE p_edu_eduUsers_EmployeeSetIsOut(IN p_Employee_ID INT)
BEGIN
  UPDATE eduEmployee SET IsOut = 1, OutDate = NOW() WHERE Employee_ID = p_Employee_ID;
END;;

-- The employee's stays, oldest first.
CREATE PROCEDURE p_edu_eduUsers_EmployeeOrgGetList(IN p_Employee_ID INT)
BEGIN
  SELECT r.ID, r.Organization_ID, IFNULL(o.OrganizationName, '') AS OrganizationName, r.InOrgType_ID,
         IFNULL(i.InOrgTypeName, '') AS InOrgTypeName, r.InDate, r.InRemark, r.OutOrgType_ID,
         IFNULL(t.OutOrgTypeName, '') AS OutOrgTypeName, r.OutDate, r.OutRemark
  FROM eduEmployeeOrg r
    LEFT JOIN sysOrganization o ON o.Organization_ID = r.Organization_ID
    LEFT JOIN eduInOrgType i ON i.InOrgType_ID = r.InOrgType_ID
    LEFT JOIN eduOutOrgType t ON t.OutOrgType_ID = r.OutOrgType_ID
  WHERE r.Employee_ID = p_Employee_ID
  ORDER BY r.InDate, r.ID;
END;;

-- The employees who left the school in the year (-1: any) and month (-1: the whole year), by name
-- or number; Organization_ID is the department they left from.
CREATE PROCEDURE p_edu_eduUsers_EmployeeHistoryGetList2(IN p_Year INT, IN p_Month INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT e.Employee_ID, e.EmployeeNo, e.EmployeeName, e.Sex, e.Organization_ID,
         IFNULL(o.OrganizationName, '') AS OrganizationName, e.OutDate,
         IFNULL((SELECT t.OutOrgTypeName FROM eduEmployeeOrg r JOIN eduOutOrgType t ON t.OutOrgType_ID = r.OutOrgType_ID
                 WHERE r.Employee_ID = e.Employee_ID ORDER BY r.OutDate DESC, r.ID DESC LIMIT 1), '') AS OutOrgTypeName
  FROM eduEmployee e LEFT JOIN sysOrganization o ON o.Organization_ID = e.Organization_ID
  WHERE e.Unit_ID = p_Unit_ID AND e.IsOut = 1
    AND (p_Year <= 0 OR YEAR(e.OutDate) = p_Year)
    AND (p_Month <= 0 OR MONTH(e.OutDate) = p_Month)
    AND CONCAT(e.EmployeeName, ' ', e.EmployeeNo) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY e.OutDate DESC, e.Employee_ID DESC;
END;;

DELIMITER ;
