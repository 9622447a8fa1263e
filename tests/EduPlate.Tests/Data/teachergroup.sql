-- Three teachers of the school in 教务处 (Organization_ID 1), to be picked as group leaders.
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID) VALUES
  (810, 'sch1_trg_t1', '0192023A7BBD73250516F069DF18B500', '钱教研', 3, 2, 1),
  (811, 'sch1_trg_t2', '0192023A7BBD73250516F069DF18B500', '吴教研', 3, 2, 1),
  (812, 'sch1_trg_t3', '0192023A7BBD73250516F069DF18B500', '郑教研', 3, 2, 1);
