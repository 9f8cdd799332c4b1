-- DataMonitoring schema (SQL Server). Batches are separated by "go".
create table branch_master (
    id int primary key,
    name varchar(100) not null
);
create table emp_common_master (
    id int primary key,
    name varchar(100) not null,
    tag_type varchar(20) not null
);
create table category_master_tra (
    id int primary key,
    name varchar(100),
    att_start_date datetime
);
create table employees (
    employee_id int primary key,
    employee_code varchar(20) not null,
    card_no varchar(20) not null,
    employee_fname varchar(50) not null,
    employee_lname varchar(50),
    father_fname varchar(50),
    father_lname varchar(50),
    branch_id int not null,
    department_id int not null,
    designation_id int not null,
    category_id int,
    comp_id int not null,
    dev_admin int not null default 0,
    shift_id int not null default 0
);
create table Device_Master (
    Dev_Id int primary key,
    Dev_Name varchar(50) not null,
    Dev_Code varchar(20) not null,
    Brand varchar(50),
    Dev_Type varchar(50),
    Product varchar(50),
    BIndex int not null default 0,
    Dev_Location varchar(100),
    Branch_id int not null,
    Dev_Direction varchar(10),
    Dev_ConType varchar(10),
    Dev_Ip varchar(50),
    Dev_PortNum int not null default 0,
    Dev_ComPort int not null default 0,
    Dev_BaudRate int not null default 0,
    Dev_WorkingStat varchar(10) not null,
    UniqueId varchar(50),
    Dev_sno varchar(50) not null
);
create table Tran_DeviceAttRec (
    Punch_month varchar(10),
    Emp_id int,
    Card_Number varchar(20),
    Att_PunchDownDate datetime,
    Att_PunchRecDate datetime,
    Dev_Id varchar(20),
    Dev_Location int,
    Dev_Direction varchar(10),
    Punch_RawDate datetime,
    Dev_Verify varchar(20),
    Punch_Tag varchar(20),
    Aprved_Tag varchar(5),
    Apl_userid int,
    comp_id int,
    Punch_Img image,
    remarks varchar(200),
    tran_id int,
    shift_id int,
    dev_sno varchar(50),
    att_status varchar(20),
    antipass varchar(20),
    Sno_id int,
    Temperature float
);
go
-- Moves the staged punches of Tran_DeviceAttTmp into Tran_DeviceAttRec, skipping a punch (card and
-- punch time) that is already there and a staged row that has no card or no punch time.
create procedure InsertAttendanceWithTemperature as
begin
    insert into Tran_DeviceAttRec
    select t.* from Tran_DeviceAttTmp t
    where t.Card_Number is not null and t.Att_PunchRecDate is not null
    and not exists (select 1 from Tran_DeviceAttRec r where r.Card_Number = t.Card_Number and r.Att_PunchRecDate = t.Att_PunchRecDate);
end
go
