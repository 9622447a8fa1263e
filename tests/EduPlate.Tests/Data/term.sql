-- Grades of the school, set back to their terms on each load: 升期甲 in 初一下 with a class and
-- a teaching assignment, 升期乙 in 高二上, 升期丙 in 高三下 (its next term is the graduated one).
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (6601, 0, '升期甲', 11, 0, 2, 0), (6602, 0, '升期乙', 11, 0, 2, 0), (6603, 0, '升期丙', 11, 0, 2, 0),
  (6604, 6601, '1班', 12, 0, 2, 0)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES
  (6601, 212, '2024', 3, 0, 2), (6602, 321, '2023', 3, 0, 2), (6603, 332, '2022', 3, 0, 2)
ON DUPLICATE KEY UPDATE STerm_ID = VALUES(STerm_ID);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES (6604, 6601, '1班', '01', 2);
DELETE FROM eduCCT WHERE Class_ID = 6604;
INSERT INTO eduCCT (Class_ID, Course_ID, User_ID, STerm_ID) VALUES (6604, 1, 100, 212);
DELETE FROM sysConfig WHERE Unit_ID = 2 AND ConfigKey = 'LastUpTermDate';
