-- Procedures of eduUsers: teachers, their details and the lists the details name. How a
-- teacher comes into and leaves a group are the in/out types of the employees (eduInOrgType,
-- eduOutOrgType), under the names the teacher pages read.
DELIMITER ;;

CREATE PROCEDURE p_edu_eduUsers_InTRGroupTypeGetList()
BEGIN
  SELECT InOrgType_ID AS InTRGroupType_ID, InOrgTypeName AS InTRGroupTypeName FROM eduInOrgType ORDER BY InOrgType_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_OutTRGroupTypeGetList()
BEGIN
  SELECT OutOrgType_ID AS OutTRGroupType_ID, OutOrgTypeName AS OutTRGroupTypeName FROM eduOutOrgType ORDER BY OutOrgType_ID;
END;;

-- The teachers still in the group or department (with IsListChild, in those under it too), by
-- name or number; a space in the keyword has become %.
CREATE PROCEDURE p_edu_eduUsers_TeacherGetList(IN p_Organization_ID INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT,
  IN p_IsListChild INT)
BEGIN
  SELECT t.Teacher_ID, t.TeacherNo, t.TeacherName, t.Sex, t.Title, t.SubjectName, t.SGradeName, t.Organization_ID,
         IFNULL(o.OrganizationName, '') AS OrganizationName, t.User_ID, IFNULL(u.LoginID, '') AS LoginID
  FROM eduTeacher t
    LEFT JOIN sysOrganization o ON o.Organization_ID = t.Organization_ID
    LEFT JOIN sysUser u ON u.User_ID = t.User_ID
  WHERE t.Unit_ID = p_Unit_ID AND t.IsOut = 0
    AND (t.Organization_ID = p_Organization_ID OR (p_IsListChild = 1 AND t.Organization_ID IN (
      WITH RECURSIVE c AS (SELECT Organization_ID FROM sysOrganization WHERE POrganization_ID = p_Organization_ID AND Unit_ID = p_Unit_ID
        UNION ALL SELECT s.Organization_ID FROM sysOrganization s JOIN c ON s.POrganization_ID = c.Organization_ID)
      SELECT Organization_ID FROM c)))
    AND CONCAT(t.TeacherName, ' ', t.TeacherNo) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY t.TeacherNo, t.Teacher_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_TeacherAdd(OUT p_Teacher_ID INT, IN p_TeacherNo VARCHAR(50), IN p_TeacherName VARCHAR(50),
  IN p_Sex INT, IN p_Title VARCHAR(50), IN p_SubjectName VARCHAR(50), IN p_SGradeName VARCHAR(50), IN p_Organization_ID INT,
  IN p_User_ID INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO eduTeacher (TeacherNo, TeacherName, Sex, Title, SubjectName, SGradeName, Organization_ID, User_ID, Unit_ID)
  VALUES (p_TeacherNo, p_TeacherName, p_Sex, IFNULL(p_Title, ''), IFNULL(p_SubjectName, ''), IFNULL(p_SGradeName, ''),
    p_Organization_ID, p_User_ID, p_Unit_ID);
  SET p_Teacher_ID = LAST_INSERT_ID();
END;;

-- Opens the teacher's stay in a group or department; the teacher now belongs there.
CREATE PROCEDURE p_edu_eduUsers_TeacherInOrg(IN p_Teacher_ID INT, IN p_TeacherNo VARCHAR(50), IN p_Organization_ID INT,
  IN p_InTRGroupType_ID INT, IN p_Remark VARCHAR(500))
BEGIN
  INSERT INTO eduTeacherOrg (Teacher_ID, TeacherNo, Organization_ID, InTRGroupType_ID, InDate, InRemark)
  VALUES (p_Teacher_ID, p_TeacherNo, p_Organization_ID, p_InTRGroupType_ID, NOW(), IFNULL(p_Remark, ''));
  UPDATE eduTeacher SET Organization_ID = p_Organization_ID WHERE Teacher_ID = p_Teacher_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_TeacherInfoGetSingle(IN p_Teacher_ID INT)
BEGIN
  SELECT t.Teacher_ID, t.TeacherNo, t.TeacherName, t.Sex, t.Title, t.SubjectName, t.SGradeName, t.Organization_ID,
         IFNULL(o.OrganizationName, '') AS OrganizationName, t.User_ID, t.Unit_ID, t.IsOut, t.OutDate
  FROM eduTeacher t LEFT JOIN sysOrganization o ON o.Organization_ID = t.Organization_ID
  WHERE t.Teacher_ID = p_Teacher_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_TeacherInfoSave(IN p_Teacher_ID INT, IN p_TeacherNo VARCHAR(50), IN p_TeacherName VARCHAR(50),
  IN p_Sex INT, IN p_Title VARCHAR(50), IN p_SubjectName VARCHAR(50), IN p_SGradeName VARCHAR(50))
BEGIN
  UPDATE eduTeacher SET TeacherNo = p_TeacherNo, TeacherName = p_TeacherName, Sex = p_Sex, Title = IFNULL(p_Title, ''),
    SubjectName = IFNULL(p_SubjectName, ''), SGradeName = IFNULL(p_SGradeName, '')
  WHERE Teacher_ID = p_Teacher_ID;
END;;

CREATE PROCEDURE p_edu_eduUsers_TeacherDelete(IN p_Teacher_ID INT)
BEGIN
  DELETE FROM eduTeacherDetail WHERE Teacher_ID = p_Teacher_ID;
  DELETE FROM eduTeacherOrg WHERE Teacher_ID = p_Teacher_ID;
  DELETE FROM eduTeacher WHERE Teacher_ID = p_Teacher_ID;
END;;

-- Closes the teacher's open stay, with how and why they left it.
CREATE PROCEDURE p_edu_eduUsers_TeacherOutOrg(IN p_Teacher_ID INT, IN p_OutTRGroupType_ID INT, IN p_Remark VARCHAR(500))
BEGIN
  UPDATE eduTeacherOrg SET OutTRGroupType_ID = p_OutTRGroupType_ID, OutDate = NOW(), OutRemark = IFNULL(p_Remark, '')
  WHERE Teacher_ID = p_Teacher_ID AND OutDate IS NULL;
END;;

CREATE PROCEDURE p_edu_eduUsers_TeacherSetIsOut(IN p_Teacher_ID INT)
BEGIN
  UPDATE eduTeacher SET IsOut = 1, OutDate = NOW() WHERE Teacher_ID = p_Teacher_ID;
END;;

-- The teacher's stays, oldest first.
CREATE PROCEDURE p_edu_eduUsers_TeacherOrgGetList(IN p_Teacher_ID INT)
BEGIN
  SELECT r.ID, r.Organization_ID, IFNULL(o.OrganizationName, '') AS OrganizationName, r.InTRGroupType_ID,
         IFNULL(i.InOrgTypeName, '') AS InTRGroupTypeName, r.InDate, r.InRemark, r.OutTRGroupType_ID,
         IFNULL(x.OutOrgTypeName, '') AS OutTRGroupTypeName, r.OutDate, r.OutRemark
  FROM eduTeacherOrg r
    LEFT JOIN sysOrganization o ON o.Organization_ID = r.Organization_ID
    LEFT JOIN eduInOrgType i ON i.InOrgType_ID = r.InTRGroupType_ID
    LEFT JOIN eduOutOrgType x ON x.OutOrgType_ID = r.OutTRGroupType_ID
  WHERE r.Teacher_ID = p_Teacher_ID
  ORDER BY r.InDate, r.ID;
END;;

-- The teachers who left the school in the year (-1: any) and month (-1: the whole year), by name
-- or number; Organization_ID is the group or department they left from.
CREATE PROCEDURE p_edu_eduUsers_TeacherHistoryGetList2(IN p_Year INT, IN p_Month INT, IN p_KeyWord VARCHAR(100), IN p_Unit_ID INT)
BEGIN
  SELECT t.Teacher_ID, t.TeacherNo, t.TeacherName, t.Sex, t.Title, t.SubjectName, t.Organization_ID,
         IFNULL(o.OrganizationName, '') AS OrganizationName, t.OutDate,
         IFNULL((SELECT x.OutOrgTypeName FROM eduTeacherOrg r JOIN eduOutOrgType x ON x.OutOrgType_ID = r.OutTRGroupType_ID
                 WHERE r.Teacher_ID = t.Teacher_ID ORDER BY r.OutDate DESC, r.ID DESC LIMIT 1), '') AS OutTRGroupTypeName
  FROM eduTeacher t LEFT JOIN sysOrganization o ON o.Organization_ID = t.Organization_ID
  WHERE t.Unit_ID = p_Unit_ID AND t.IsOut = 1
    AND (p_Year <= 0 OR YEAR(t.OutDate) = p_Year)
    AND (p_Month <= 0 OR MONTH(t.OutDate) = p_Month)
    AND CONCAT(t.TeacherName, ' ', t.TeacherNo) LIKE CONCAT('%', IFNULL(p_KeyWord, ''), '%')
  ORDER BY t.OutDate DESC, t.Teacher_ID DESC;
END;;

CREATE PROCEDURE p_edu_TeacherDetailGetSingle(IN p_Teacher_ID INT)
BEGIN
  SELECT TeacherDetail_ID, Teacher_ID, Birthday, Nation_ID, ZZMM_ID, Photo, IDNum, Address, PostCode, MPhone, Tel,
         EduDegree_ID, XueWei_ID, TeacherRank_ID, Remark
  FROM eduTeacherDetail WHERE Teacher_ID = p_Teacher_ID;
END;;

-- Writes the teacher's details (the first save adds the row); Birthday is '' where the ID number
-- names none. Gives the row's id.
CREATE PROCEDURE p_edu_TeacherDetailSave(OUT p_TeacherDetail_ID INT, IN p_Teacher_ID INT, IN p_Birthday VARCHAR(20),
  IN p_Nation_ID INT, IN p_ZZMM_ID INT, IN p_Photo VARCHAR(200), IN p_IDNum VARCHAR(18), IN p_Address VARCHAR(200),
  IN p_PostCode VARCHAR(6), IN p_MPhone VARCHAR(50), IN p_Tel VARCHAR(50), IN p_EduDegree_ID INT, IN p_XueWei_ID INT,
  IN p_TeacherRank_ID INT, IN p_Remark VARCHAR(500))
BEGIN
  INSERT INTO eduTeacherDetail (Teacher_ID, Birthday, Nation_ID, ZZMM_ID, Photo, IDNum, Address, PostCode, MPhone, Tel,
    EduDegree_ID, XueWei_ID, TeacherRank_ID, Remark)
  VALUES (p_Teacher_ID, NULLIF(p_Birthday, ''), p_Nation_ID, p_ZZMM_ID, IFNULL(p_Photo, ''), IFNULL(p_IDNum, ''),
    IFNULL(p_Address, ''), IFNULL(p_PostCode, ''), IFNULL(p_MPhone, ''), IFNULL(p_Tel, ''), p_EduDegree_ID, p_XueWei_ID,
    p_TeacherRank_ID, IFNULL(p_Remark, ''))
  ON DUPLICATE KEY UPDATE Birthday = VALUES(Birthday), Nation_ID = VALUES(Nation_ID), ZZMM_ID = VALUES(ZZMM_ID),
    Photo = VALUES(Photo), IDNum = VALUES(IDNum), Address = VALUES(Address), PostCode = VALUES(PostCode),
    MPhone = VALUES(MPhone), Tel = VALUES(Tel), EduDegree_ID = VALUES(EduDegree_ID), XueWei_ID = VALUES(XueWei_ID),
    TeacherRank_ID = VALUES(TeacherRank_ID), Remark = VALUES(Remark);
  SET p_TeacherDetail_ID = (SELECT TeacherDetail_ID FROM eduTeacherDetail WHERE Teacher_ID = p_Teacher_ID);
END;;

CREATE PROCEDURE p_edu_NationGetList()
BEGIN
  SELECT Nation_ID AS ID, NationName AS Name FROM eduNation ORDER BY Nation_ID;
END;;

CREATE PROCEDURE p_edu_ZZMMGetList()
BEGIN
  SELECT ZZMM_ID AS ID, ZZMMName AS Name FROM eduZZMM ORDER BY ZZMM_ID;
END;;

CREATE PROCEDURE p_edu_EduDegreeGetList()
BEGIN
  SELECT EduDegree_ID AS ID, EduDegreeName AS Name FROM eduEduDegree ORDER BY EduDegree_ID;
END;;

CREATE PROCEDURE p_edu_XueWeiGetList()
BEGIN
  SELECT XueWei_ID AS ID, XueWeiName AS Name FROM eduXueWei ORDER BY XueWei_ID;
END;;

CREATE PROCEDURE p_edu_TeacherRankGetList()
BEGIN
  SELECT TeacherRank_ID AS ID, TeacherRankName AS Name FROM eduTeacherRank ORDER BY TeacherRank_ID;
END;;

CREATE PROCEDURE p_edu_NationNameGet(IN p_Nation_ID INT)
BEGIN
  SELECT NationName FROM eduNation WHERE Nation_ID = p_Nation_ID;
END;;

CREATE PROCEDURE p_edu_ZZMMNameGet(IN p_ZZMM_ID INT)
BEGIN
  SELECT ZZMMName FROM eduZZMM WHERE ZZMM_ID = p_ZZMM_ID;
END;;

CREATE PROCEDURE p_edu_EduDegreeNameGet(IN p_EduDegree_ID INT)
BEGIN
  SELECT EduDegreeName FROM eduEduDegree WHERE EduDegree_ID = p_EduDegree_ID;
END;;

CREATE PROCEDURE p_edu_XueWeiNameGet(IN p_XueWei_ID INT)
BEGIN
  SELECT XueWeiName FROM eduXueWei WHERE XueWei_ID = p_XueWei_ID;
END;;

CREATE PROCEDURE p_edu_TeacherRankNameGet(IN p_TeacherRank_ID INT)
BEGIN
  SELECT TeacherRankName FROM eduTeacherRank WHERE TeacherRank_ID = p_TeacherRank_ID;
END;;

DELIMITER ;
