-- Sample data for the SQL Server stand-in: three terminals (two online, one offline) and a few
-- employees; their terminals are described in stubs/devices.
insert into branch_master (id, name) values (1, 'Head Office'), (2, 'Plant');
insert into emp_common_master (id, name, tag_type) values
    (1, 'Production', 'department'), (2, 'Accounts', 'department'),
    (3, 'Operator', 'designation'), (4, 'Clerk', 'designation');
insert into category_master_tra (id, name, att_start_date) values (1, 'Staff', '2026-01-21'), (2, 'Worker', '2026-01-01');
insert into employees (employee_id, employee_code, card_no, employee_fname, employee_lname, father_fname, father_lname, branch_id, department_id, designation_id, category_id, comp_id, dev_admin, shift_id) values
    (1, '7', '1001', 'Asha', 'Rao', 'Vikram', 'Rao', 1, 2, 4, 1, 1, 0, 1),
    (2, '12', '1002', 'Ravi', 'Kumar', 'Mohan', null, 2, 1, 3, 2, 1, 0, 2),
    (3, '15', '1003', 'Meena', null, null, null, 2, 1, 3, 2, 1, 0, 2),
    (4, '21', '1004', 'Imran', 'Shaikh', 'Salim', 'Shaikh', 1, 1, 3, null, 1, 0, 1),
    (5, '30', '0', 'Temp', 'Worker', null, null, 2, 1, 3, 2, 1, 0, 2);
insert into Device_Master (Dev_Id, Dev_Name, Dev_Code, Brand, Dev_Type, Product, BIndex, Dev_Location, Branch_id, Dev_Direction, Dev_ConType, Dev_Ip, Dev_PortNum, Dev_ComPort, Dev_BaudRate, Dev_WorkingStat, UniqueId, Dev_sno) values
    (1, 'Gate In', 'D01', 'Face', 'Face', 'Face Terminal', 1, 'Head Office', 1, 'IN', 'TCP', '127.0.0.1', 8000, 0, 0, 'ONLINE', 'U01', 'FT0000000000001'),
    (2, 'Gate Out', 'D02', 'Face', 'Face', 'Face Terminal', 2, 'Plant', 2, 'OUT', 'TCP', '127.0.0.1', 8001, 0, 0, 'ONLINE', 'U02', 'FT0000000000002'),
    (3, 'Canteen', 'D03', 'Face', 'Face', 'Face Terminal', 3, 'Plant', 2, 'IN', 'TCP', '127.0.0.1', 8002, 0, 0, 'OFFLINE', 'U03', 'FT0000000000003');
