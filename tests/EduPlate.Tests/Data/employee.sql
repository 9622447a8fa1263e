-- A sub-department under 教务处 (1) of the school, for the employee list with sub-departments.
INSERT IGNORE INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort)
VALUES (1001, 1, '教务处档案室', 2, 0, 2, 1);
