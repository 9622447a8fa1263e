-- Exams (eduExam): unified exams of a term, each grade's exams, the exams' courses per class
-- and their papers' questions; with the grade, term and course lists the exam pages read.
DELIMITER ;;

-- The school year in which a grade sits in a standard grade: its entry year plus the years of its
-- stage before that grade (eduTerm.TermID_GetBySTermID adds the half).
CREATE PROCEDURE p_edu_eduTerm_XNXQNameGet(IN p_Grade_ID INT, IN p_SGrade_ID INT)
BEGIN
  SELECT CAST(g.RXNF AS SIGNED) + (SELECT COUNT(*) FROM eduSGrade s
    WHERE s.SGrade_ID DIV 10 = p_SGrade_ID DIV 10 AND s.SGrade_ID < p_SGrade_ID) AS XN
  FROM eduGrade g WHERE g.Grade_ID = p_Grade_ID;
END;;

-- The courses of a standard term that the unit uses (its own and the common ones).
CREATE PROCEDURE p_edu_eduCourse_CourseGetList2(IN p_STerm_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT c.Course_ID, c.CourseName, c.Subject_ID, s.SubjectName, s.IsMain, c.STerm_ID, c.Unit_ID
  FROM eduCourse c JOIN eduSubject s ON s.Subject_ID = c.Subject_ID
  WHERE c.STerm_ID = p_STerm_ID AND c.Unit_ID IN (0, p_Unit_ID)
  ORDER BY c.Subject_ID, c.Course_ID;
END;;

-- The unit's grades that have not graduated (with the common ones), youngest first, each with its
-- current standard term.
CREATE PROCEDURE p_edu_eduOrganization_UnitGradeGetList(IN p_Unit_ID INT)
BEGIN
  SELECT g.Grade_ID, o.OrganizationName, CONCAT(o.OrganizationName, '（', s.MinGradeName, '）') AS FullGradeName,
         g.STerm_ID, g.RXNF, g.Unit_ID
  FROM eduGrade g JOIN sysOrganization o ON o.Organization_ID = g.Grade_ID
    JOIN eduSTerm t ON t.STerm_ID = g.STerm_ID JOIN eduSGrade s ON s.SGrade_ID = t.SGrade_ID
  WHERE g.Unit_ID IN (p_Unit_ID, 0) AND NOT t.IsGraduate
  ORDER BY g.RXNF DESC, o.Sort, g.Grade_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_ExamTypeGetList(IN p_Unit_ID INT)
BEGIN
  SELECT ExamType_ID, ExamTypeName FROM cjExamType WHERE Unit_ID IN (0, p_Unit_ID) ORDER BY Sort, ExamType_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_UnitHasExams(IN p_Unit_ID INT)
BEGIN
  SELECT (SELECT COUNT(*) FROM cjExams WHERE Unit_ID = p_Unit_ID)
       + (SELECT COUNT(*) FROM cjUExams WHERE Unit_ID = p_Unit_ID) AS ExamCount;
END;;

-- The terms in which the unit has exams or unified exams.
CREATE PROCEDURE p_cj_cjMethod_ExamTermGetList(IN p_Unit_ID INT)
BEGIN
  SELECT Term_ID FROM cjExams WHERE Unit_ID = p_Unit_ID
  UNION SELECT Term_ID FROM cjUExams WHERE Unit_ID = p_Unit_ID;
END;;

-- A grade's exams in a standard term, its own and its part of unified exams.
CREATE PROCEDURE p_cj_cjMethod_ExamsTotalGetList(IN p_Grade_ID INT, IN p_STerm_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT e.Exams_ID, e.ExamName, e.ExamType_ID, IFNULL(t.ExamTypeName, '') AS ExamTypeName, e.ExamDate,
         e.Grade_ID, e.STerm_ID, e.UExams_ID, IFNULL(u.ExamName, '') AS UExamName
  FROM cjExams e LEFT JOIN cjExamType t ON t.ExamType_ID = e.ExamType_ID
    LEFT JOIN cjUExams u ON u.UExams_ID = e.UExams_ID
  WHERE e.Grade_ID = p_Grade_ID AND e.STerm_ID = p_STerm_ID AND e.Unit_ID = p_Unit_ID
  ORDER BY e.ExamDate, e.Exams_ID;
END;;

-- The unified exams of a term; the grid keys them as Exams_ID.
CREATE PROCEDURE p_cj_cjMethod_UExamsGetList(IN p_Term_ID INT, IN p_Unit_ID INT)
BEGIN
  SELECT u.UExams_ID AS Exams_ID, u.ExamName, u.ExamType_ID, IFNULL(t.ExamTypeName, '') AS ExamTypeName, u.ExamDate,
         u.ExamName AS UExamName
  FROM cjUExams u LEFT JOIN cjExamType t ON t.ExamType_ID = u.ExamType_ID
  WHERE u.Term_ID = p_Term_ID AND u.Unit_ID = p_Unit_ID
  ORDER BY u.ExamDate, u.UExams_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_UExamsAdd(OUT p_UExams_ID INT, IN p_ExamName VARCHAR(100), IN p_ExamType_ID INT,
  IN p_ExamDate DATETIME, IN p_Term_ID INT, IN p_Unit_ID INT)
BEGIN
  INSERT INTO cjUExams (ExamName, ExamType_ID, ExamDate, Term_ID, Unit_ID)
  VALUES (p_ExamName, p_ExamType_ID, p_ExamDate, p_Term_ID, p_Unit_ID);
  SET p_UExams_ID = LAST_INSERT_ID();
END;;

-- An exam of a grade; a standard term of 0 or below takes the grade's current one. The school
-- term follows from the grade's entry year.
CREATE PROCEDURE p_cj_cjMethod_ExamsAdd(OUT p_Exams_ID INT, IN p_ExamName VARCHAR(100), IN p_ExamType_ID INT,
  IN p_Grade_ID INT, IN p_STerm_ID INT, IN p_ExamDate DATETIME, IN p_Unit_ID INT, IN p_UExams_ID INT)
BEGIN
  DECLARE v_STerm_ID INT DEFAULT p_STerm_ID;
  SET p_Exams_ID = -1;
  IF v_STerm_ID IS NULL OR v_STerm_ID <= 0 THEN
    SET v_STerm_ID = (SELECT STerm_ID FROM eduGrade WHERE Grade_ID = p_Grade_ID);
  END IF;
  IF v_STerm_ID IS NOT NULL THEN
    INSERT INTO cjExams (ExamName, ExamType_ID, Grade_ID, STerm_ID, Term_ID, ExamDate, Unit_ID, UExams_ID)
    SELECT p_ExamName, p_ExamType_ID, p_Grade_ID, v_STerm_ID,
      (CAST(g.RXNF AS SIGNED) + (SELECT COUNT(*) FROM eduSGrade s
        WHERE s.SGrade_ID DIV 10 = v_STerm_ID DIV 100 AND s.SGrade_ID < v_STerm_ID DIV 10)) * 10 + v_STerm_ID MOD 10,
      p_ExamDate, p_Unit_ID, IFNULL(p_UExams_ID, 0)
    FROM eduGrade g WHERE g.Grade_ID = p_Grade_ID;
    IF ROW_COUNT() > 0 THEN SET p_Exams_ID = LAST_INSERT_ID(); END IF;
  END IF;
END;;

CREATE PROCEDURE p_cj_cjMethod_ExamsUpdate(IN p_Exams_ID INT, IN p_ExamName VARCHAR(100), IN p_ExamType_ID INT,
  IN p_ExamDate DATETIME)
BEGIN
  UPDATE cjExams SET ExamName = p_ExamName, ExamType_ID = p_ExamType_ID, ExamDate = p_ExamDate
  WHERE Exams_ID = p_Exams_ID;
  UPDATE cjECC SET ExamDate = p_ExamDate WHERE Exams_ID = p_Exams_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_UExamsUpdate(IN p_UExams_ID INT, IN p_ExamName VARCHAR(100), IN p_ExamType_ID INT,
  IN p_ExamDate DATETIME)
BEGIN
  UPDATE cjUExams SET ExamName = p_ExamName, ExamType_ID = p_ExamType_ID, ExamDate = p_ExamDate
  WHERE UExams_ID = p_UExams_ID;
END;;

-- An exam goes with its courses and their papers.
CREATE PROCEDURE p_cj_cjMethod_ExamsDelete(IN p_Exams_ID INT)
BEGIN
  DELETE FROM cjXT WHERE Exams_ID = p_Exams_ID;
  DELETE FROM cjDT WHERE Exams_ID = p_Exams_ID;
  DELETE FROM cjECC WHERE Exams_ID = p_Exams_ID;
  DELETE FROM omExamCourse WHERE Exams_ID = p_Exams_ID;
  DELETE FROM cjExams WHERE Exams_ID = p_Exams_ID;
END;;

-- A unified exam goes with each grade's exam of it.
CREATE PROCEDURE p_cj_cjMethod_UExamsDelete(IN p_UExams_ID INT)
BEGIN
  DELETE x FROM cjXT x JOIN cjExams e ON e.Exams_ID = x.Exams_ID WHERE e.UExams_ID = p_UExams_ID;
  DELETE d FROM cjDT d JOIN cjExams e ON e.Exams_ID = d.Exams_ID WHERE e.UExams_ID = p_UExams_ID;
  DELETE c FROM cjECC c JOIN cjExams e ON e.Exams_ID = c.Exams_ID WHERE e.UExams_ID = p_UExams_ID;
  DELETE m FROM omExamCourse m JOIN cjExams e ON e.Exams_ID = m.Exams_ID WHERE e.UExams_ID = p_UExams_ID;
  DELETE FROM cjExams WHERE UExams_ID = p_UExams_ID;
  DELETE FROM cjUExams WHERE UExams_ID = p_UExams_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_ExamsGetSingle(IN p_Exams_ID INT)
BEGIN
  SELECT Exams_ID, ExamName, ExamType_ID, Grade_ID, STerm_ID, Term_ID, ExamDate, Unit_ID, UExams_ID
  FROM cjExams WHERE Exams_ID = p_Exams_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_UExamsGetSingle(IN p_UExams_ID INT)
BEGIN
  SELECT UExams_ID, ExamName, ExamType_ID, ExamDate, Term_ID, Unit_ID FROM cjUExams WHERE UExams_ID = p_UExams_ID;
END;;

-- Each grade's exam of a unified exam, named by grade and standard grade.
CREATE PROCEDURE p_cj_cjMethod_ExamsGetListByUExams(IN p_UExams_ID INT)
BEGIN
  SELECT e.Exams_ID, e.ExamName, e.Grade_ID, e.STerm_ID, e.Unit_ID,
         CONCAT(IFNULL(o.OrganizationName, ''), '（', IFNULL(s.MinGradeName, ''), '）') AS FullGradeName
  FROM cjExams e LEFT JOIN sysOrganization o ON o.Organization_ID = e.Grade_ID
    LEFT JOIN eduSGrade s ON s.SGrade_ID = e.STerm_ID DIV 10
  WHERE e.UExams_ID = p_UExams_ID
  ORDER BY e.STerm_ID, e.Exams_ID;
END;;

-- The courses of an exam (InCA -1: all), each once.
CREATE PROCEDURE p_cj_cjMethod_ECCCourseGetList(IN p_Exams_ID INT, IN p_InCA INT)
BEGIN
  SELECT c.Course_ID, MAX(co.CourseName) AS CourseName, MAX(c.InCA) AS InCA
  FROM cjECC c LEFT JOIN eduCourse co ON co.Course_ID = c.Course_ID
  WHERE c.Exams_ID = p_Exams_ID AND (p_InCA < 0 OR c.InCA = p_InCA)
  GROUP BY c.Course_ID ORDER BY c.Course_ID;
END;;

-- An exam's course rows per class; -1 stands for any class, course or exam.
CREATE PROCEDURE p_cj_cjMethod_ECCGetList(IN p_Class_ID INT, IN p_Course_ID INT, IN p_Exams_ID INT)
BEGIN
  SELECT ECC_ID, Exams_ID, Course_ID, Class_ID, InputType, OutType, FullMark, DTS, ExamDate, Unit_ID, InCA, IsInputed
  FROM cjECC
  WHERE (p_Class_ID < 0 OR Class_ID = p_Class_ID) AND (p_Course_ID < 0 OR Course_ID = p_Course_ID)
    AND (p_Exams_ID < 0 OR Exams_ID = p_Exams_ID)
  ORDER BY Exams_ID, Course_ID, Class_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_ECCGetSingle2(IN p_Exams_ID INT, IN p_Class_ID INT, IN p_Course_ID INT)
BEGIN
  SELECT ECC_ID, Exams_ID, Course_ID, Class_ID, InputType, OutType, FullMark, DTS, ExamDate, Unit_ID, InCA, IsInputed
  FROM cjECC
  WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID AND (p_Class_ID < 0 OR Class_ID = p_Class_ID)
  ORDER BY ECC_ID LIMIT 1;
END;;

-- The paper of an exam's course: full mark, number of big questions, input and output type.
CREATE PROCEDURE p_cj_cjMethod_ECCSet(IN p_Exams_ID INT, IN p_Course_ID INT, IN p_FullMark INT, IN p_DTS INT,
  IN p_InputType INT, IN p_OutType INT)
BEGIN
  UPDATE cjECC SET FullMark = p_FullMark, DTS = p_DTS, InputType = p_InputType, OutType = p_OutType
  WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
END;;

-- One more class taking an exam's course.
CREATE PROCEDURE p_cj_cjMethod_ECCAdd2(IN p_Exams_ID INT, IN p_Course_ID INT, IN p_Class_ID INT, IN p_InputType INT,
  IN p_OutType INT, IN p_FullMark INT, IN p_DTS INT, IN p_ExamDate DATETIME, IN p_Unit_ID INT, IN p_InCA INT)
BEGIN
  INSERT IGNORE INTO cjECC (Exams_ID, Course_ID, Class_ID, InputType, OutType, FullMark, DTS, ExamDate, Unit_ID, InCA)
  VALUES (p_Exams_ID, p_Course_ID, p_Class_ID, p_InputType, p_OutType, p_FullMark, p_DTS, p_ExamDate, p_Unit_ID, p_InCA);
END;;

-- A class no longer taking an exam's course; the paper goes with the course's last class.
CREATE PROCEDURE p_cj_cjMethod_ECCDelete2(IN p_Exams_ID INT, IN p_Course_ID INT, IN p_Class_ID INT)
BEGIN
  DELETE FROM cjECC WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID AND Class_ID = p_Class_ID;
  IF NOT EXISTS (SELECT 1 FROM cjECC WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID) THEN
    DELETE FROM cjXT WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
    DELETE FROM cjDT WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
  END IF;
END;;

-- A course no longer in an exam, with its paper.
CREATE PROCEDURE p_cj_cjMethod_ECCDelete(IN p_Exams_ID INT, IN p_Course_ID INT)
BEGIN
  DELETE FROM cjXT WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
  DELETE FROM cjDT WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
  DELETE FROM cjECC WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
END;;

CREATE PROCEDURE p_cj_cjMethod_omExamCourseDelete(IN p_Exams_ID INT, IN p_Course_ID INT)
BEGIN
  DELETE FROM omExamCourse WHERE Exams_ID = p_Exams_ID AND Course_ID = p_Course_ID;
END;;

-- The big questions of an exam's course; ECC_ID names the course's first class row, by which
-- XTGetList finds the small questions.
CREATE PROCEDURE p_cj_cjMethod_DTGetList(IN p_Exams_ID INT, IN p_Course_ID INT)
BEGIN
  SELECT d.DTH, d.DTName, d.FullMark, d.XTS,
         (SELECT MIN(c.ECC_ID) FROM cjECC c WHERE c.Exams_ID = d.Exams_ID AND c.Course_ID = d.Course_ID) AS ECC_ID
  FROM cjDT d WHERE d.Exams_ID = p_Exams_ID AND d.Course_ID = p_Course_ID
  ORDER BY d.DTH;
END;;

CREATE PROCEDURE p_cj_cjMethod_XTGetList(IN p_DTH INT, IN p_ECC_ID INT)
BEGIN
  SELECT x.DTH, x.XTH, x.FullMark
  FROM cjXT x JOIN cjECC c ON c.Exams_ID = x.Exams_ID AND c.Course_ID = x.Course_ID
  WHERE c.ECC_ID = p_ECC_ID AND x.DTH = p_DTH
  ORDER BY x.XTH;
END;;

-- Saves a paper's questions posted as
-- <Welsara Exams_ID=".." Course_ID=".."><DT DTH=".." DTName=".." FullMark=".."><XT XTH=".." FullMark=".."/>...</DT>...</Welsara>:
-- the posted big and small questions replace the course's. (ExtractValue leaves entities as they
-- stand: the name's are decoded here.)
CREATE PROCEDURE p_cj_cjMethod_ECCSet2(IN p_Xml LONGTEXT)
BEGIN
  DECLARE v_Exams_ID INT DEFAULT CAST(ExtractValue(p_Xml, '/Welsara/@Exams_ID') AS SIGNED);
  DECLARE v_Course_ID INT DEFAULT CAST(ExtractValue(p_Xml, '/Welsara/@Course_ID') AS SIGNED);
  DECLARE v_DTCount INT DEFAULT CAST(ExtractValue(p_Xml, 'count(/Welsara/DT)') AS SIGNED);
  DECLARE v_XTCount INT;
  DECLARE v_DT VARCHAR(100);
  DECLARE v_DTH INT;
  DECLARE i INT DEFAULT 1;
  DECLARE j INT;
  DELETE FROM cjXT WHERE Exams_ID = v_Exams_ID AND Course_ID = v_Course_ID;
  DELETE FROM cjDT WHERE Exams_ID = v_Exams_ID AND Course_ID = v_Course_ID;
  WHILE i <= v_DTCount DO
    SET v_DT = CONCAT('/Welsara/DT[', i, ']');
    SET v_DTH = CAST(ExtractValue(p_Xml, CONCAT(v_DT, '/@DTH')) AS SIGNED);
    SET v_XTCount = CAST(ExtractValue(p_Xml, CONCAT('count(', v_DT, '/XT)')) AS SIGNED);
    INSERT INTO cjDT (Exams_ID, Course_ID, DTH, DTName, FullMark, XTS)
    VALUES (v_Exams_ID, v_Course_ID, v_DTH,
      REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ExtractValue(p_Xml, CONCAT(v_DT, '/@DTName')),
        '&quot;', '"'), '&apos;', ''''), '&lt;', '<'), '&gt;', '>'), '&amp;', '&'),
      IFNULL(NULLIF(ExtractValue(p_Xml, CONCAT(v_DT, '/@FullMark')), ''), 0), v_XTCount);
    SET j = 1;
    WHILE j <= v_XTCount DO
      INSERT INTO cjXT (Exams_ID, Course_ID, DTH, XTH, FullMark)
      VALUES (v_Exams_ID, v_Course_ID, v_DTH,
        CAST(ExtractValue(p_Xml, CONCAT(v_DT, '/XT[', j, ']/@XTH')) AS SIGNED),
        IFNULL(NULLIF(ExtractValue(p_Xml, CONCAT(v_DT, '/XT[', j, ']/@FullMark')), ''), 0));
      SET j = j + 1;
    END WHILE;
    SET i = i + 1;
  END WHILE;
END;;

DELIMITER ;
