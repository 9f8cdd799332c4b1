/*
 * Reads devices and employees from the database and downloads punch records from online devices
 * into in-memory tables bound to the form's grids. Form1_Load does this in order: it binds the
 * device table, loads the employee list, builds the empty download tables in Ds_GridRec, and then
 * binds the punch and employee grids to them. Grid_Dataset must run before Fill_grid and before
 * any download, because both look up Ds_GridRec's tables by name. DownloadAll_DeviceRecord queues
 * one read command per online device on the shared mAllocator. Each completion moves to the form's
 * thread, sets the form's device fields and adds a pair of rows per record. FillEnrollEmployee,
 * GetAdminTable and GetOtherTable each build a separate table for another grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataMonitoring.Model;
using DoNetDrive.Core;
using DoNetDrive.Core.Command;
using DoNetDrive.Protocol.Door.Door8800.Transaction;
using DoNetDrive.Protocol.Fingerprint.Transaction;
using DoNetDrive.Protocol.Transaction;

using static DataMonitoring.UtilityLib;

namespace DataMonitoring
{
    public partial class Form1 : Form
    {
        private DataSet Ds_Emp;
        private DataSet Ds_EnrollEmp;
        private DataSet Ds_GridRec;
        private DataTable Dt_Device;
        private DataTable Dt_Admin;
        private DataTable Dt_Other;
        /// <summary>
        /// Created once in Form1_Load. Every download command is queued on it, so it must exist
        /// before DownloadAll_DeviceRecord runs.
        /// </summary>
        private ConnectorAllocator mAllocator;
        private Image UserPic;
        private string sPath;
        private BindingList<Person_UI> PersonList;
        private HashSet<uint> CardHashTable;

        // The device being worked on, set from a row of the device table.
        private string strBrand, strDevCategory, strProduct, strDevName, strDevCode, strDevLocation, strDevDirection;
        private string strCommunication, strIpAddress, strDevStatus, strUniqueId, strDevSerialNo;
        /// <summary>
        /// strDevCode, intDevLocation, strDevDirection and strDevSerialNo are overwritten each time
        /// a device's download completes.
        /// </summary>
        private int intBindex, intDevId, intDevLocation, intPortNum, intCommPort, intbaudRate;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            ButtonDisable();
            // Created before any button can queue a command through it.
            mAllocator = new ConnectorAllocator();

            // The tick column is added here, as a bool that takes the 1 and 0 the code writes and
            // that the grid's check boxes draw, whatever the database.
            Dt_Device = oMvariable.GetdataSet("select Dev_Id, Dev_Name, Dev_Code, Brand, Dev_Type, Product, BIndex, Dev_Location, Branch_id, Dev_Direction, Dev_ConType, Dev_Ip, Dev_PortNum, Dev_ComPort, Dev_BaudRate, Dev_WorkingStat, UniqueId, Dev_sno from Device_Master order by Dev_Id").Tables[0];
            // Rows already in the table take DefaultValue false when the column is added, so no
            // cell starts as DBNull.
            Dt_Device.Columns.Add(new DataColumn("chk", typeof(bool)) { DefaultValue = false });
            // The designer's check-box column has DataPropertyName "chk", so it binds to the
            // column added above.
            dgvDev.DataSource = Dt_Device;

            // A punch download matches the cards it reads against this employee list.
            Fill_EmployeePunch();
            // Grid_Dataset has to run first, because Fill_grid looks up Tbl_Punch and Tbl_EmpPunch
            // by name.
            Grid_Dataset();
            Fill_grid();
        }

        /// <summary>
        /// The terminal is named by its serial number; the command goes through mAllocator.
        /// </summary>
        private INCommandDetail GetCommandDetail(ConnectorModel connector)
        {
            // Only connector.SN goes into the detail. This method does not read the IP, port or
            // password set on the connector.
            return new CommandDetail(connector.SN);
        }

        /// <summary>
        /// Builds the empty tables a download fills: punches, the employee view of each punch,
        /// photos and temperatures.
        /// </summary>
        private void Grid_Dataset()
        {
            // A new DataSet is made on every call, so grids bound earlier keep showing the old
            // tables until Fill_grid binds them again.
            Ds_GridRec = new DataSet();

            // Download rows are created with NewRow on this table, so these column names and types
            // are the ones PrintTransactionList fills.
            DataTable dtPunch = Ds_GridRec.Tables.Add("Tbl_Punch");
            dtPunch.Columns.Add("Punch_month", typeof(string));
            dtPunch.Columns.Add("Emp_id", typeof(int));
            dtPunch.Columns.Add("Card_Number", typeof(string));
            dtPunch.Columns.Add("Att_PunchDownDate", typeof(DateTime));
            dtPunch.Columns.Add("Att_PunchRecDate", typeof(DateTime));
            dtPunch.Columns.Add("Dev_Id", typeof(string));
            dtPunch.Columns.Add("Dev_Location", typeof(int));
            dtPunch.Columns.Add("Dev_Direction", typeof(string));
            dtPunch.Columns.Add("Punch_RawDate", typeof(DateTime));
            dtPunch.Columns.Add("Dev_Verify", typeof(string));
            dtPunch.Columns.Add("Punch_Tag", typeof(string));
            dtPunch.Columns.Add("Aprved_Tag", typeof(string));
            dtPunch.Columns.Add("Apl_userid", typeof(int));
            dtPunch.Columns.Add("comp_id", typeof(int));
            dtPunch.Columns.Add("Punch_Img", typeof(byte[]));
            dtPunch.Columns.Add("remarks", typeof(string));
            dtPunch.Columns.Add("tran_id", typeof(int));
            dtPunch.Columns.Add("shift_id", typeof(int));
            dtPunch.Columns.Add("dev_sno", typeof(string));
            dtPunch.Columns.Add("att_status", typeof(string));
            dtPunch.Columns.Add("antipass", typeof(string));
            dtPunch.Columns.Add("Sno_id", typeof(int));
            dtPunch.Columns.Add("Temperature", typeof(double));

            // The download adds one row here for each Tbl_Punch row, so the nth row of each table
            // comes from the same record.
            DataTable dtEmpPunch = Ds_GridRec.Tables.Add("Tbl_EmpPunch");
            dtEmpPunch.Columns.Add("Employee_Code", typeof(string));
            dtEmpPunch.Columns.Add("Card_No", typeof(string));
            dtEmpPunch.Columns.Add("Employee_Name", typeof(string));
            dtEmpPunch.Columns.Add("Branch", typeof(string));
            dtEmpPunch.Columns.Add("Department", typeof(string));
            dtEmpPunch.Columns.Add("Designation", typeof(string));
            dtEmpPunch.Columns.Add("Punch_Time", typeof(DateTime));
            dtEmpPunch.Columns.Add("dt_start", typeof(DateTime));
            dtEmpPunch.Columns.Add("dt_end", typeof(DateTime));

            DataTable dtImage = Ds_GridRec.Tables.Add("Tbl_Image");
            dtImage.Columns.Add("tran_id", typeof(int));
            dtImage.Columns.Add("Punch_Img", typeof(byte[]));

            DataTable dtTemp = Ds_GridRec.Tables.Add("Tbl_Temp");
            dtTemp.Columns.Add("tran_id", typeof(int));
            dtTemp.Columns.Add("dev_sno", typeof(string));
            dtTemp.Columns.Add("Temperature", typeof(double));
        }

        private void Fill_grid()
        {
            // The grids are bound to the tables themselves, so rows added during a download show
            // up without binding again.
            dgvPunch.DataSource = Ds_GridRec.Tables["Tbl_Punch"];
            dgvEmp.DataSource = Ds_GridRec.Tables["Tbl_EmpPunch"];
        }

        /// <summary>
        /// Loads the employee list into Ds_Emp, with the columns PrintTransactionList reads.
        /// </summary>
        private void Fill_EmployeePunch()
        {
            // A DbType outside the three cases leaves Ds_Emp as it was, which is null on the first
            // call. A missing DbType setting makes ToUpper throw.
            switch (oMvariable.strDbtype.ToUpper())
            {
                case "SQL":
                case "ORACLE":
                    // Row_num left-pads numeric codes with zeros to 49 characters, so text order
                    // follows numeric order. For example, "7" gets 49 - 1 = 48 zeros and sorts
                    // before "12", which gets 47 zeros. Codes that are not numeric are kept as
                    // they are. "0 as sel" adds a constant column to every row.
                    Ds_Emp = oMvariable.GetdataSet("select distinct 0 as sel, ltrim(rtrim(a.employee_code)) as [Employee Code], cast(a.card_no as bigint) as CardNo, concat(ltrim(rtrim(a.employee_fname)), ' ', coalesce(ltrim(rtrim(a.employee_lname)), ' ')) as [Employee Name], concat(coalesce(ltrim(rtrim(a.father_fname)), ' '), ' ', coalesce(ltrim(rtrim(a.father_lname)), ' ')) as [Father Name], ltrim(rtrim(b.name)) as [Branch], ltrim(rtrim(c.name)) as [Department], ltrim(rtrim(d.name)) as [Designation], a.employee_id, a.comp_id, a.dev_admin, day(e.att_start_date) as start_day, case when isnumeric(ltrim(rtrim(a.employee_code))) = 1 then concat(replicate('0', 49 - len(ltrim(rtrim(a.employee_code)))), ltrim(rtrim(a.employee_code))) else ltrim(rtrim(a.employee_code)) end as Row_num, a.shift_id from employees a inner join branch_master b on a.branch_id = b.id inner join emp_common_master c on (a.department_id = c.id and c.tag_type = 'department') inner join emp_common_master d on (a.designation_id = d.id and d.tag_type = 'designation') left join category_master_tra e on a.category_id = e.id order by Row_num asc");
                    break;

                case "ACCESS":
                    // This is the same column list in Access syntax: & joins strings, iif with
                    // isnull replaces coalesce, and right(String(49,'0') + code, 49) does the
                    // padding. The ORDER BY repeats the Row_num expression instead of naming the
                    // alias, and the nested parentheses group the joins, as Access requires.
                    Ds_Emp = oMvariable.GetdataSet(@"select distinct  0 as sel, trim(a.employee_code) as  [Employee Code],clng(a.card_no) as  CardNo, (trim(a.employee_fname)  & ' ' & iif(isnull(a.employee_lname),' ',trim(a.employee_lname))) as  [Employee Name], iif(isnull(a.father_fname),' ',trim(a.father_fname)) & ' ' & iif(isnull(a.father_lname),' ',trim(a.father_lname)) as  [Father Name], trim(b.name) as  [Branch],trim(c.name) as  [Department], trim(d.name) as  [Designation],a.employee_id , a.comp_id,a.dev_admin,day(e.att_start_date) as start_day, iif(isnumeric(trim(a.employee_code))=True, right(String(49,'0') + Employee_Code,49),trim(a.employee_code))   as Row_num,a.shift_id  from ((((employees  a  inner join branch_master   b on   a.branch_id = b.id ) inner join emp_common_master   c on  (a.department_id = c.id and c.tag_type = 'department' ))  inner join emp_common_master   d  on  (a.designation_id = d.id and d.tag_type='designation') ) left  join category_master_tra e on a.category_id=e.id )  Order By   iif(isnumeric(trim(a.employee_code))=True, right(String(49,'0') + Employee_Code,49),trim(a.employee_code))   asc");
                    break;
            }
        }

        /// <summary>
        /// Queues a read of the card database of each online device. Each device's records are added
        /// on the form's thread, in serial order, and each punch row then asks for the body
        /// temperature with the same serial number.
        /// </summary>
        private void DownloadAll_DeviceRecord(DataTable dtSelectedDev)
        {
            // The try covers only the queuing. Exceptions thrown later inside the completion
            // handler are not caught here.
            try
            {
                foreach (DataRow drDev in dtSelectedDev.Rows)
                {
                    // The comparison ignores case. A null or DBNull status becomes "" and the
                    // device is skipped without a message.
                    if (drDev["Dev_WorkingStat"].ToString().ToUpper() != "ONLINE")
                    {
                        continue;
                    }

                    // A port that is empty or not numeric throws here. That ends the loop, so
                    // devices after it are not queued, while those before it stay queued.
                    ConnectorModel connector = new ConnectorModel() { RemoteIP = drDev["Dev_Ip"].ToString(), RemotePort = Convert.ToInt32(drDev["Dev_PortNum"].ToString()), SN = drDev["Dev_sno"].ToString(), Password = "FFFFFFFF" };
                    INCommandDetail commandDetail = GetCommandDetail(connector);
                    ReadTransactionDatabase_Parameter parameter = new ReadTransactionDatabase_Parameter((int)Get_TransactionDatabaseType(0), 0);
                    INCommand cmd = new ReadTransactionDatabase(commandDetail, parameter);
                    mAllocator.AddCommand(cmd);

                    commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                    {
                        ReadTransactionDatabase_Result commandResult = cmde.Command.getResult() as ReadTransactionDatabase_Result;
                        // The sort is ascending by SerialNumber, so the grid rows for each device
                        // follow the device's record order.
                        commandResult.TransactionList.Sort((x, y) => x.SerialNumber.CompareTo(y.SerialNumber));

                        // Invoke runs the block on the form's thread and waits for it to finish.
                        // When several devices complete at the same time, each device's field
                        // settings and row additions therefore run as one unit, one device after
                        // another.
                        Invoke(new Action(() =>
                        {
                            // PrintTransactionList reads the device from the form fields, so they
                            // are set to the device these records came from.
                            strDevCode = drDev["Dev_Code"].ToString();
                            // intDevLocation is taken from the device's Branch_id column, not from
                            // Dev_Location.
                            intDevLocation = Convert.ToInt32(drDev["Branch_id"].ToString());
                            strDevDirection = drDev["Dev_Direction"].ToString();
                            strDevSerialNo = connector.SN;

                            foreach (AbstractTransaction tr in commandResult.TransactionList)
                            {
                                // The rows stay detached while PrintTransactionList fills them and
                                // are added only afterwards. Each punch row is added together with
                                // its employee row.
                                DataRow drNewTblPunch = Ds_GridRec.Tables["Tbl_Punch"].NewRow();
                                DataRow drNewEmpPunch = Ds_GridRec.Tables["Tbl_EmpPunch"].NewRow();
                                PrintTransactionList(tr, drNewTblPunch, drNewEmpPunch);
                                Ds_GridRec.Tables["Tbl_Punch"].Rows.Add(drNewTblPunch);
                                Ds_GridRec.Tables["Tbl_EmpPunch"].Rows.Add(drNewEmpPunch);
                                DownManualBodyTemperature(tr.SerialNumber, connector, drNewTblPunch);
                            }
                        }));
                    };
                }
            }
            catch (Exception ex)
            {
                // Only the message is shown. Nothing is logged.
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Loads the employees to enroll, each with an unticked chk column (as the device table has),
        /// into the employee grid.
        /// </summary>
        private void FillEnrollEmployee()
        {
            // The employee list is read again from the database, which also replaces the Ds_Emp
            // that downloads read.
            Fill_EmployeePunch();
            // Copy duplicates both schema and rows, so the chk column is added only to the
            // enrollment copy and Ds_Emp keeps its shape.
            Ds_EnrollEmp = Ds_Emp.Copy();
            Ds_EnrollEmp.Tables[0].Columns.Add(new DataColumn("chk", typeof(bool)) { DefaultValue = false });
            // dgvEmp was bound to Tbl_EmpPunch by Fill_grid. From here it shows the enrollment
            // list until Fill_grid runs again.
            dgvEmp.DataSource = Ds_EnrollEmp.Tables[0];
        }

        private void GetAdminTable()
        {
            // A new empty table is made on every call. Fill_Admin binds whatever Dt_Admin holds,
            // so this must run first or the grid gets a null source.
            Dt_Admin = new DataTable();
            Dt_Admin.Columns.Add("EmployeeCode", typeof(string));
            Dt_Admin.Columns.Add("CardNumber", typeof(string));
            Dt_Admin.Columns.Add("EmployeeName", typeof(string));
            Dt_Admin.Columns.Add("Branch", typeof(string));
            Dt_Admin.Columns.Add("Department", typeof(string));
            Dt_Admin.Columns.Add("Designation", typeof(string));
            Dt_Admin.Columns.Add("CardData", typeof(string));
            Dt_Admin.Columns.Add("Password", typeof(string));
            Dt_Admin.Columns.Add("Expiry", typeof(DateTime));
            Dt_Admin.Columns.Add("TimeGroup", typeof(int));
            Dt_Admin.Columns.Add("OpenTimes", typeof(string));
            Dt_Admin.Columns.Add("CardStatus", typeof(string));
            Dt_Admin.Columns.Add("Identity", typeof(string));
            Dt_Admin.Columns.Add("Holiday", typeof(string));
        }

        private void Fill_Admin()
        {
            dgvAdmin.DataSource = Dt_Admin;
        }

        private void GetOtherTable()
        {
            // Like Dt_Admin, this table is replaced on every call, and Fill_Other must run after
            // it for dgvOther to show the new table.
            Dt_Other = new DataTable();
            Dt_Other.Columns.Add("DeviceName", typeof(string));
            Dt_Other.Columns.Add("SerialNo", typeof(string));
            Dt_Other.Columns.Add("Result", typeof(string));
        }

        private void Fill_Other()
        {
            dgvOther.DataSource = Dt_Other;
        }

        private void MsgErr(string sMessage)
        {
            MessageBox.Show(sMessage, "Error....!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
