-- Two grades of the school: 统计届 (初三, standard grade 23) with classes 1班 (two students, one
-- from the city on another register), 2班 (three, two born in 1995 and 1996 for the military-service
-- list, one of them with its certificate), an empty 3班 and the virtual class (one student who
-- transferred out with the register kept, one who dropped out without it); 统计小学届 (一年级,
-- standard grade 11) with one class of two (one from another province on another register).
-- Ages count from the first day of this year. No other test's grade is at standard grade 23 or 11.
INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) VALUES
  (1801, 0, '统计届', 11, 0, 2, 0), (1802, 1801, '1班', 12, 0, 2, 1), (1803, 1801, '2班', 12, 0, 2, 2),
  (1804, 1801, '3班', 12, 0, 2, 3), (1809, 1801, 'V班', 12, 1, 2, 99),
  (1811, 0, '统计小学届', 11, 0, 2, 0), (1812, 1811, '1班', 12, 0, 2, 1)
ON DUPLICATE KEY UPDATE OrganizationName = VALUES(OrganizationName);
INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES
  (1801, 231, '2024', 3, 0, 2), (1811, 111, '2025', 6, 0, 2);
INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES
  (1802, 1801, '1班', '01', 2), (1803, 1801, '2班', '02', 2), (1804, 1801, '3班', '03', 2), (1809, 1801, 'V班', '999', 2),
  (1812, 1811, '1班', '01', 2);
INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, Sex, Birthday, IsJieDu, IsZJ, IsOut, Class_ID, Unit_ID) VALUES
  (1801, 'S1801', '统一', 1, CONCAT(YEAR(CURDATE()) - 15, '-01-01'), 0, 1, 0, 1802, 2),
  (1802, 'S1802', '统二', 2, CONCAT(YEAR(CURDATE()) - 15, '-01-01'), 1, 0, 0, 1802, 2),
  (1803, 'S1803', '统三', 2, CONCAT(YEAR(CURDATE()) - 16, '-01-01'), 0, 1, 0, 1803, 2),
  (1804, 'S1804', '统四', 1, '1995-05-05', 0, 1, 0, 1803, 2),
  (1805, 'S1805', '统五', 1, '1996-06-06', 0, 1, 0, 1803, 2),
  (1806, 'S1806', '统六', 2, CONCAT(YEAR(CURDATE()) - 15, '-01-01'), 0, 1, 2, 1809, 2),
  (1807, 'S1807', '统七', 1, CONCAT(YEAR(CURDATE()) - 15, '-01-01'), 0, 0, 3, 1809, 2),
  (1811, 'S1811', '统八', 2, CONCAT(YEAR(CURDATE()) - 5, '-01-01'), 2, 0, 0, 1812, 2),
  (1812, 'S1812', '统九', 1, CONCAT(YEAR(CURDATE()) - 7, '-01-01'), 0, 1, 0, 1812, 2);
-- Records: 统一 agricultural household from another province's household type, IsCJ; 统三 IsJW;
-- 统四 with its military-service certificate.
INSERT IGNORE INTO eduXJStudent (Student_ID, Address, Tel, IsCJ, IsNY, IsJW, HKType_ID, ZZMM_ID, MilitoryNo, Remark) VALUES
  (1801, '', '', 1, 1, 0, 2, 4, '', ''),
  (1802, '', '', 0, 0, 0, 1, 4, '', ''),
  (1803, '', '', 0, 0, 1, 1, 4, '', ''),
  (1804, '长江路1号', '5550001', 0, 0, 0, 1, 4, 'BY001', '已登记');
