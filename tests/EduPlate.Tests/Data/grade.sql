-- Two teachers of the school in 总务处 (Organization_ID 2), to be picked as grade leaders.
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID) VALUES
  (500, 'sch1_grade_t1', '0192023A7BBD73250516F069DF18B500', '孙组长', 3, 2, 2),
  (501, 'sch1_grade_t2', '0192023A7BBD73250516F069DF18B500', '周组长', 3, 2, 2);
