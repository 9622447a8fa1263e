-- Subjects of the school whose courses the course tests add, name and delete.
INSERT IGNORE INTO eduSubject (Subject_ID, SubjectName, IsMain, QZ, Unit_ID) VALUES
  (90, '地理', 0, 1, 2), (91, '美术', 0, 1, 2);
