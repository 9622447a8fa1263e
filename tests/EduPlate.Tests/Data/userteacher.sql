-- A teacher group (kind T) of the school with a group under it, for the teacher list and the import.
INSERT IGNORE INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort)
VALUES (9001, 0, '语文教研组', 10, 0, 2, 9), (9002, 9001, '初一语文备课组', 13, 0, 2, 1);
INSERT IGNORE INTO eduTrGroup (TrGroup_ID, SGrade_ID, Subject_ID, SGradeIDs, SubjectIDs, Unit_ID)
VALUES (9001, NULL, NULL, '0', '1', 2), (9002, 21, 1, '', '', 2);
