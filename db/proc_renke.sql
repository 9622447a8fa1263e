-- Teaching assignments (eduRenke).
DELIMITER ;;

-- #6 carries the assignments of the classes whose grade stands at this standard term over to the
-- next standard term (called before the grade moves on); assignments already there are kept.
CREATE PROCEDURE p_edu_eduRenke_CCTUpTerm(IN p_STerm_ID INT)
BEGIN
  DECLARE v_Next INT;
  SET v_Next = (SELECT MIN(n.STerm_ID) FROM eduSTerm n WHERE n.STerm_ID > p_STerm_ID
    AND EXISTS (SELECT 1 FROM eduSTerm t WHERE t.STerm_ID = p_STerm_ID AND NOT t.IsGraduate));
  IF v_Next IS NOT NULL THEN
    INSERT IGNORE INTO eduCCT (Class_ID, Course_ID, User_ID, STerm_ID)
    SELECT a.Class_ID, a.Course_ID, a.User_ID, v_Next
    FROM eduCCT a JOIN eduClass c ON c.Class_ID = a.Class_ID JOIN eduGrade g ON g.Grade_ID = c.Grade_ID
    WHERE a.STerm_ID = p_STerm_ID AND g.STerm_ID = p_STerm_ID;
  END IF;
END;;

DELIMITER ;
