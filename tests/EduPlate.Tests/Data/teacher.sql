-- A teacher of the school (password admin123), with no grant on the administration modules.
INSERT IGNORE INTO sysUser (User_ID, LoginID, PassWord, UserName, UserType_ID, Unit_ID, Organization_ID)
VALUES (100, 'sch1_t1', '0192023A7BBD73250516F069DF18B500', '王老师', 3, 2, 1);
