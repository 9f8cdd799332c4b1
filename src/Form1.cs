/*
 * Downloads attendance punches, body temperatures and photos from networked devices and saves them
 * to a database. Settings for each device come from Dt_Device rows and are copied into form
 * fields. Commands are queued on mAllocator, and their results arrive in CommandCompleteEvent
 * callbacks, which use Invoke to write DataTable rows and bind grids on the form's thread.
 * PrintTransactionList turns one card transaction into a Tbl_Punch row and an employee punch row,
 * finding the employee by card number in Ds_Emp. The save handlers bulk-copy Tbl_Punch into a
 * staging table and then run a stored procedure. The remaining handlers step the enrolment buttons
 * through browse, fill and enroll.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Net.Sockets;
using System.Windows.Forms;
using System.ComponentModel;

using DoNetDrive.Core;
using DoNetDrive.Core.Command;
using DoNetDrive.Protocol.Fingerprint;
using DoNetDrive.Protocol.Fingerprint.AdditionalData;
using DoNetDrive.Protocol.Fingerprint.Transaction;
using DoNetDrive.Protocol.Door.Door8800;
using DoNetDrive.Protocol.Fingerprint.Data;
using DoNetDrive.Protocol.Fingerprint.Data.Transaction;
using DoNetDrive.Protocol.Transaction;

using OracleDB;


using static DataMonitoring.UtilityLib;


namespace DataMonitoring
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// Fills the two caller-created rows from one device record. drNewTblPunch gets the storage
        /// fields and drNewEmpPunch gets the display fields. Neither row is added to a table here,
        /// so the caller must add them. Any exception, such as a bad number in Ds_Emp or an
        /// unsuitable start_day, is shown in a message box. The rows then keep only the columns set
        /// before the failure.
        /// </summary>
        private void PrintTransactionList(AbstractTransaction tr, DataRow drNewTblPunch, DataRow drNewEmpPunch)
        {
            try
            {

                string strEmpCode = null; // "Employee_Code";
                string strCardNo = null;  // "Card_No";
                string strEmpName = null; // "Employee_Name";
                string strBranch = null; // "Branch";
                string strDept = null; // "Department";
                string strDesg = null; // "Designation";

                int intEmpID = 0; // "Emp_id";
                int intCompId = 0; // "comp_id";
                int intStartDay = 0; // "start_day";

                string strPunchMonth = string.Empty;

                string strPunchDtTime = string.Empty;

                int intCardNo = 0;

                string strDevSno = null;
                string strAttStatus = null;
                int intShiftId = 0;

                string strValidType = null;
                string strAntipass = null;

                DateTime PayStart, PayEnd, dttemp;
                int intTranId;
                // The verify type is fixed as "Face" and the status and antipass values as "None"
                // for every record, whatever the transaction type.
                strValidType = "Face";
                // Read from the form field at call time, so the serial belongs to whichever device
                // the caller last loaded into the fields.
                strDevSno = strDevSerialNo;
                strAttStatus = "None";
                strAntipass = "None";
                // The device's own record serial. btnPhotoDown_Click later reads tran_id back to
                // request the photo for this record.
                intTranId = tr.SerialNumber;
                // Formatting to whole seconds drops any fraction. Every later Convert.ToDateTime
                // or DateTime.Parse of this string therefore gets the time truncated to the
                // second.
                strPunchDtTime = tr.TransactionDate.ToString("yyyy-MM-dd HH:mm:ss");
                // The month column holds the full day, for example "2024-03-05"-style text, not
                // just a year and month.
                strPunchMonth = tr.TransactionDate.ToString("yyyy-MM-dd");

                // Card and fingerprint transactions are both read as CardTransaction. If the
                // object is not one, the as cast yields null, the UserCode access throws, and the
                // catch reports it. Any other transaction type leaves intCardNo at 0.
                if (tr.TransactionType == TransactionType.CARD)
                {
                    CardTransaction cardTransaction = tr as CardTransaction;

                    intCardNo = Convert.ToInt32(cardTransaction.UserCode);

                }
                else if (tr.TransactionType == TransactionType.FP_NORMAL_STATUS)
                {
                    CardTransaction cardTransaction = tr as CardTransaction;

                    intCardNo = Convert.ToInt32(cardTransaction.UserCode);

                }

                // The filter compares CardNo as text, so card 1234 matches the row whose CardNo
                // reads "1234". A transaction of another type searches for "0". The filter stays
                // on the shared default view after this method returns.
                Ds_Emp.Tables[0].DefaultView.RowFilter = "CardNo='" + intCardNo.ToString() + "'";

                if ((Ds_Emp.Tables[0].DefaultView.ToTable().Rows.Count > 0))
                {
                    // Each ToTable call builds a new table from the filtered view. Rows[0] is the
                    // first match, so when two employees share a card number, the first one in the
                    // view's order is used.
                    intEmpID = Convert.ToInt32(Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["employee_id"].ToString());
                    strEmpCode = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Employee Code"].ToString();
                    strCardNo = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["CardNo"].ToString();
                    strEmpName = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Employee Name"].ToString();
                    strBranch = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Branch"].ToString();
                    strDept = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Department"].ToString();
                    strDesg = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Designation"].ToString();
                    intCompId = Convert.ToInt32(Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["comp_id"].ToString());
                    intStartDay = Convert.ToInt32(Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["start_day"].ToString());
                    intShiftId = Convert.ToInt32(Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["shift_id"].ToString());

                    // Chooses the pay period that contains the punch. Example with start_day 21: a
                    // punch on 5 March gives day 5 < 21, so PayStart = 21 March minus one month =
                    // 21 February. A punch on 25 March gives PayStart = 21 March. A start_day of
                    // 0, or one larger than the month's length, makes the DateTime constructor
                    // throw.
                    if ((Convert.ToDateTime(strPunchDtTime).Day < intStartDay))
                    {
                        PayStart = new DateTime(Convert.ToDateTime(strPunchDtTime).Year, Convert.ToDateTime(strPunchDtTime).Month, intStartDay);
                        PayStart = PayStart.AddMonths(-1);
                    }
                    else
                    {
                        PayStart = new DateTime(Convert.ToDateTime(strPunchDtTime).Year, Convert.ToDateTime(strPunchDtTime).Month, intStartDay);
                    }

                    // The period ends the day before the next start. From 21 February this gives
                    // 21 March minus one day, which is 20 March.
                    dttemp = PayStart.AddMonths(+1);
                    PayEnd = dttemp.AddDays(-1);

                    drNewEmpPunch["Employee_Code"] = strEmpCode;
                    drNewEmpPunch["Card_No"] = strCardNo;
                    drNewEmpPunch["Employee_Name"] = strEmpName;
                    drNewEmpPunch["Branch"] = strBranch;
                    drNewEmpPunch["Department"] = strDept;
                    drNewEmpPunch["Designation"] = strDesg;
                    drNewEmpPunch["Punch_Time"] = DateTime.Parse(strPunchDtTime);
                    drNewEmpPunch["dt_start"] = PayStart;
                    drNewEmpPunch["dt_end"] = PayEnd;

                    drNewTblPunch["Punch_month"] = strPunchMonth;
                    drNewTblPunch["Emp_id"] = intEmpID;
                    drNewTblPunch["Card_Number"] = strCardNo;
                    // Att_PunchDownDate takes GetISODateTime's value, while Att_PunchRecDate and
                    // Punch_RawDate both take the device's punch time.
                    drNewTblPunch["Att_PunchDownDate"] = GetISODateTime();
                    drNewTblPunch["Att_PunchRecDate"] = Convert.ToDateTime(strPunchDtTime);
                    drNewTblPunch["Dev_Id"] = strDevCode;
                    drNewTblPunch["Dev_Location"] = intDevLocation;
                    drNewTblPunch["Dev_Direction"] = strDevDirection;
                    drNewTblPunch["Punch_RawDate"] = Convert.ToDateTime(strPunchDtTime);
                    drNewTblPunch["Dev_Verify"] = strValidType;
                    drNewTblPunch["Punch_Tag"] = "Device";
                    drNewTblPunch["Aprved_Tag"] = "D";
                    drNewTblPunch["Apl_userid"] = 0;
                    drNewTblPunch["comp_id"] = intCompId;
                    // A two-byte placeholder. DownManualPhotos can replace Punch_Img with the
                    // image bytes read from the device.
                    drNewTblPunch["Punch_Img"] = Encoding.ASCII.GetBytes("0x");
                    drNewTblPunch["remarks"] = "";
                    drNewTblPunch["tran_id"] = intTranId;
                    drNewTblPunch["shift_id"] = intShiftId;
                    drNewTblPunch["dev_sno"] = strDevSno;

                    drNewTblPunch["att_status"] = strAttStatus;
                    drNewTblPunch["antipass"] = strAntipass;
                    // Sno_id is written as 0 for every record.
                    drNewTblPunch["Sno_id"] = 0;  //UserSerial #

                }
                else
                {
                    // A card with no employee match is still recorded, with "NA" names and zero
                    // Emp_id, comp_id and shift_id. Card_No and Card_Number take the number read
                    // from the device.
                    drNewEmpPunch["Employee_Code"] = "NA";
                    drNewEmpPunch["Card_No"] = Convert.ToString(intCardNo);
                    drNewEmpPunch["Employee_Name"] = "NA";
                    drNewEmpPunch["Branch"] = "NA";
                    drNewEmpPunch["Department"] = "NA";
                    drNewEmpPunch["Designation"] = "NA";
                    drNewEmpPunch["Punch_Time"] = DateTime.Parse(strPunchDtTime);

                    drNewTblPunch["Punch_month"] = strPunchMonth;
                    drNewTblPunch["Emp_id"] = 0;
                    drNewTblPunch["Card_Number"] = Convert.ToString(intCardNo);
                    drNewTblPunch["Att_PunchDownDate"] = GetISODateTime();
                    drNewTblPunch["Att_PunchRecDate"] = Convert.ToDateTime(strPunchDtTime);
                    drNewTblPunch["Dev_Id"] = strDevCode;
                    drNewTblPunch["Dev_Location"] = intDevLocation;
                    drNewTblPunch["Dev_Direction"] = strDevDirection;
                    drNewTblPunch["Punch_RawDate"] = Convert.ToDateTime(strPunchDtTime);
                    drNewTblPunch["Dev_Verify"] = strValidType;
                    drNewTblPunch["Punch_Tag"] = "Device";
                    drNewTblPunch["Aprved_Tag"] = "D";
                    drNewTblPunch["Apl_userid"] = 0;
                    drNewTblPunch["comp_id"] = 0;
                    drNewTblPunch["Punch_Img"] = Encoding.ASCII.GetBytes("0x");
                    drNewTblPunch["remarks"] = "";
                    drNewTblPunch["tran_id"] = intTranId;
                    drNewTblPunch["shift_id"] = 0;
                    drNewTblPunch["dev_sno"] = strDevSno;


                    drNewTblPunch["att_status"] = strAttStatus;
                    drNewTblPunch["antipass"] = strAntipass;
                    drNewTblPunch["Sno_id"] = 0;  //UserSerial #

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }


        /// <summary>
        /// Sets Temperature only for body-temperature transactions. Other types leave the column as
        /// the new row had it. The device value is in tenths of a degree, so 365 becomes 36.5.
        /// </summary>
        private void PrintTransactionTemperature(AbstractTransaction tr, DataRow drNewTblPunch)
        {
            try
            {

                if (tr.TransactionType == TransactionType.BODY_TEMPERATURE_STATUS)
                {
                    BodyTemperatureTransaction bodyTemperatureTransaction = tr as BodyTemperatureTransaction;

                    double dTemperature = bodyTemperatureTransaction.BodyTemperature / 10.0;

                    drNewTblPunch["Temperature"] = dTemperature;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Queues a file read for one record serial and returns at once. The arguments 3 and 1 are
        /// passed as they stand. When the command completes with a successful result and non-null
        /// data, UserPic is built from the bytes. The same bytes go into the row's Punch_Img on the
        /// form's thread, which can happen after the caller has already added the row to its table.
        /// </summary>
        private void DownManualPhotos(int SerialNumber,
            DataMonitoring.Model.ConnectorModel connector, DataRow drNewTblPunch)
        {

            INCommandDetail commandDetail = GetCommandDetail(connector);

            ReadFile_Parameter readFile_Parameter = new ReadFile_Parameter(SerialNumber, 3, 1);

            INCommand cmd = new ReadFile(commandDetail, readFile_Parameter);
            mAllocator.AddCommand(cmd);

            commandDetail.CommandCompleteEvent += (sdr, cmde) =>
            {
                ReadFeatureCode_Result commandResult = (cmd.getResult()) as ReadFeatureCode_Result;

                if (commandResult.Result && commandResult.Datas != null)
                {
                    UserPic = Image.FromStream(new MemoryStream(commandResult.Datas));
                    Invoke(new Action(() =>
                    {
                        drNewTblPunch["Punch_Img"] = commandResult.Datas;
                    }));

                }
            };
        }

        /// <summary>
        /// Queues a read of one body-temperature record starting at SerialNumber, with a two-second
        /// timeout. When at least one record returns, the first record's value in tenths becomes
        /// degrees. That value is written to the row on the callback's thread and again on the
        /// form's thread, right before SaveLogsData reads the row.
        /// </summary>
        private void DownManualBodyTemperature(int SerialNumber,
            DataMonitoring.Model.ConnectorModel connector, DataRow drNewTblPunch)
        {

            double dTemperature;

            INCommandDetail commandDetail = GetCommandDetail(connector);

            commandDetail.Timeout = 2000;

            ReadTransactionDatabaseByIndex_Parameter readTransactionDatabaseByIndex_Parameter =
                new ReadTransactionDatabaseByIndex_Parameter((int)TransactionDatabaseType.BODY_TEMPERATURE, SerialNumber, 1);

            INCommand cmd = new ReadTransactionDatabaseByIndex(commandDetail, readTransactionDatabaseByIndex_Parameter);
            mAllocator.AddCommand(cmd);

            commandDetail.CommandCompleteEvent += (sdr, cmde) =>
            {
                DoNetDrive.Protocol.Door.Door8800.Transaction.ReadTransactionDatabaseByIndex_Result commandResult =
                    (cmde.Command.getResult()) as DoNetDrive.Protocol.Door.Door8800.Transaction.ReadTransactionDatabaseByIndex_Result;

                if (commandResult.TransactionList.Count > 0)
                {
                    BodyTemperatureTransaction bodyTemperatureTransaction = commandResult.TransactionList[0] as BodyTemperatureTransaction;
                    dTemperature = bodyTemperatureTransaction.BodyTemperature / 10.0;

                    drNewTblPunch["Temperature"] = dTemperature;

                    Invoke(new Action(() =>
                    {
                        drNewTblPunch["Temperature"] = dTemperature;
                        SaveLogsData(drNewTblPunch);
                    }));

                }
            };
        }

        /// <summary>
        /// Reads the card number, punch time, image bytes and temperature from a punch row and
        /// shows them in lblMessage. An empty Temperature text leaves the temperature at 0. A
        /// Punch_Img value that is not a byte array makes the cast throw.
        /// </summary>
        private void SaveLogsData(DataRow drNewTblPunch)
        {
            try
            {
                string strCardNo = drNewTblPunch["Card_Number"].ToString();
                string strPunchTime = drNewTblPunch["Att_PunchRecDate"].ToString();
                byte[] bytPunchImg = (byte[])drNewTblPunch["Punch_Img"];
                double dTemperature = 0;

                if (drNewTblPunch["Temperature"].ToString() != "")
                {
                    dTemperature = Convert.ToDouble(drNewTblPunch["Temperature"]);
                }

                lblMessage.Text = "Please wait downloading data of Emp Card : " + strCardNo + "  Punch Time : " + strPunchTime;
                lblMessage.Refresh();
            }
            catch (Exception ex)
            {
                // Errors are appended to ErrorLog\ErrorLog.txt under G_AplPath. The folder is
                // created first if it does not exist.
                if (Directory.Exists(oMvariable.G_AplPath + "\\ErrorLog"))
                {
                    oMvariable.ErrorLog(oMvariable.G_AplPath + "\\ErrorLog\\ErrorLog.txt", ex.Message);
                }
                else
                {
                    Directory.CreateDirectory(oMvariable.G_AplPath + "\\ErrorLog");
                    oMvariable.ErrorLog(oMvariable.G_AplPath + "\\ErrorLog\\ErrorLog.txt", ex.Message);
                }
            }
        }


        //Check box at gridview for select Emp or all Emp
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Sets the chk cell of every grid row to 1 or 0 to match chkAll. AcceptChanges
                // then commits Dt_Device so these edits no longer count as pending changes. Any
                // exception is ignored.
                int i = 0;

                if ((chkAll.Checked == true))
                {
                    for (i = 0; i <= (dgvDev.Rows.Count - 1); i++)
                    {
                        dgvDev["chk", i].Value = 1;
                    }
                    
                }
                else
                {
                    for (i = 0; i <= (dgvDev.Rows.Count - 1); i++)
                    {
                        dgvDev["chk", i].Value = 0;
                    }
                }

                Dt_Device.AcceptChanges();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Leaves Download and Browse enabled and disables Save, Fill and Enroll. This resets the
        /// enrolment steps to their first step.
        /// </summary>
        private void ButtonDisable()
        {
            btnPunchDownload.Enabled = true;
            btnPunchSave.Enabled = false;
            btnBrowse.Enabled = true;
            btnFillEmp.Enabled = false;
            btnEnrollUser.Enabled = false;
        }

        private void tpEnroll_Click(object sender, EventArgs e)
        {

        }
        

        private void btnSetTime_Click(object sender, EventArgs e)
        {

        }

        private void btnSavePunch_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Downloads from the checked devices only. An empty grid, an empty view or no checked row
        /// each show a message or return before anything is queued.
        /// </summary>
        private void btnPunchDownload_Click(object sender, EventArgs e)
        {
            if (((dgvDev.RowCount <= 0)))
            {
                MessageBox.Show("No device found for download punch", "Please check device....!",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            DataTable MyNewTable = new DataTable();
            DataTable MyNewTable2 = new DataTable();

            // DefaultView.ToTable honours the view's current filter and sort, so devices hidden by
            // an active filter are never considered.
            MyNewTable = Dt_Device.DefaultView.ToTable().Copy();

            if (MyNewTable.Rows.Count > 0)
            {
                // Example: three visible devices with chk 1, 0, 1 leave two rows in MyNewTable2.
                MyNewTable.DefaultView.RowFilter = "chk = 1";
                MyNewTable2 = MyNewTable.DefaultView.ToTable();
            }
            else
            {
                return;
            }

            if (MyNewTable2.Rows.Count == 0)
            {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DataTable MyNewTableFeture = new DataTable();
            MyNewTableFeture = MyNewTable2.Copy();

            // Grid_Dataset and Fill_grid run before the download so the grids are ready to receive
            // the new rows.
            Grid_Dataset();

            Fill_grid();

            dgvDev.Columns[0].ReadOnly = false;
            DownloadAll_DeviceRecord(MyNewTableFeture);

            this.Cursor = Cursors.Default;
            dgvDev.Refresh();

            this.Cursor = Cursors.Default;

        }

        /// <summary>
        /// Saves the punches collected in Tbl_Punch. A copy is used so the bulk insert works on a
        /// separate table from the one the grids show.
        /// </summary>
        private void btnPunchSave_Click(object sender, EventArgs e)
        {
            string strTemporaryTableName;

            DataTable NewTableGrid = new DataTable();
            NewTableGrid = Ds_GridRec.Tables["Tbl_Punch"].Copy();

            strTemporaryTableName = ("Tran_DeviceAttTmp");
            // The database type is matched case-insensitively. A value other than SQL, ORACLE or
            // ACCESS does nothing.
            switch (oMvariable.strDbtype.ToUpper())
            {
                case "SQL":
                case "ORACLE":
                    // The where 1=2 clause copies the column layout of Tran_DeviceAttRec with no
                    // rows. Each save therefore starts from an empty staging table of that shape,
                    // after any earlier one is dropped. The stored procedure runs only when
                    // BulkInsert returns a count above zero.
                    oMvariable.ExecuteSQL("if exists (select * from sysobjects where name='" + strTemporaryTableName + "') begin drop table " + strTemporaryTableName + " end select * into " + strTemporaryTableName + " from Tran_DeviceAttRec where 1=2");
                    // If BulkInsert returns 0 or less, the stored procedure is not run and no
                    // message appears.
                    if (oMvariable.BulkInsert(ref NewTableGrid, strTemporaryTableName, "SQL", "") > 0)
                    {
                        oMvariable.ExecuteSQL("Exec InsertAttendanceWithTemperature");
                        MessageBox.Show("All Records Is Saved Successfully");
                    }

                    break;

                // For Access, nothing from Tbl_Punch is written. Instead, Ds_Emp is reloaded with
                // the employee list that PrintTransactionList filters by CardNo.
                case "ACCESS":

                    // The columns employee_id, Employee Code, CardNo, Employee Name, Branch,
                    // Department, Designation, comp_id, start_day and shift_id are the ones
                    // PrintTransactionList reads. Numeric codes are left-padded with zeros to 49
                    // characters so that text order equals number order: "7" sorts before "12".
                    // The inner joins leave out employees without a branch, department or
                    // designation row, so their cards fall into the "NA" branch. The left join can
                    // give a null start_day.
                    Ds_Emp = oMvariable.GetdataSet(@"select distinct  0 as sel, trim(a.employee_code) as  [Employee Code],clng(a.card_no) as  CardNo, (trim(a.employee_fname)  & ' ' & iif(isnull(a.employee_lname),' ',trim(a.employee_lname))) as  [Employee Name], iif(isnull(a.father_fname),' ',trim(a.father_fname)) & ' ' & iif(isnull(a.father_lname),' ',trim(a.father_lname)) as  [Father Name], trim(b.name) as  [Branch],trim(c.name) as  [Department], trim(d.name) as  [Designation],a.employee_id , a.comp_id,a.dev_admin,day(e.att_start_date) as start_day, iif(isnumeric(trim(a.employee_code))=True, right(String(49,'0') + Employee_Code,49),trim(a.employee_code))   as Row_num,a.shift_id  from ((((employees  a  inner join branch_master   b on   a.branch_id = b.id ) inner join emp_common_master   c on  (a.department_id = c.id and c.tag_type = 'department' ))  inner join emp_common_master   d  on  (a.designation_id = d.id and d.tag_type='designation') ) left  join category_master_tra e on a.category_id=e.id )  Order By   iif(isnumeric(trim(a.employee_code))=True, right(String(49,'0') + Employee_Code,49),trim(a.employee_code))   asc");

                    break;
            }

        }

        /// <summary>
        /// Follows the same checks and download steps as btnPunchDownload_Click and then reports
        /// "Record Download". That message appears once DownloadAll_DeviceRecord returns.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            if (((dgvDev.RowCount <= 0)))
            {
                MessageBox.Show("No device found for download punch", "Please check device....!",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            DataTable MyNewTable = new DataTable();
            DataTable MyNewTable2 = new DataTable();

            MyNewTable = Dt_Device.DefaultView.ToTable().Copy();

            if (MyNewTable.Rows.Count > 0)
            {
                MyNewTable.DefaultView.RowFilter = "chk = 1";
                MyNewTable2 = MyNewTable.DefaultView.ToTable();
            }
            else
            {
                return;
            }

            if (MyNewTable2.Rows.Count == 0)
            {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }



            Grid_Dataset();

            Fill_grid();

            dgvDev.Columns[0].ReadOnly = false;
            // Only the checked rows are passed, as btnPunchDownload_Click does.
            DownloadAll_DeviceRecord(MyNewTable2);

            this.Cursor = Cursors.Default;
            dgvDev.Refresh();

            this.Cursor = Cursors.Default;

            MessageBox.Show("Record Download");

        }

        /// <summary>
        /// Same steps as btnPunchSave_Click: a fresh staging table, a bulk insert, and the stored
        /// procedure when rows were inserted. For Access it reloads Ds_Emp instead.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            string strTemporaryTableName;

            DataTable NewTableGrid = new DataTable();
            NewTableGrid = Ds_GridRec.Tables["Tbl_Punch"].Copy();

            strTemporaryTableName = ("Tran_DeviceAttTmp");

            switch (oMvariable.strDbtype.ToUpper())
            {
                case "SQL":
                case "ORACLE":
                    oMvariable.ExecuteSQL("if exists (select * from sysobjects where name='" + strTemporaryTableName + "') begin drop table " + strTemporaryTableName + " end select * into " + strTemporaryTableName + " from Tran_DeviceAttRec where 1=2");
                    if(oMvariable.BulkInsert(ref NewTableGrid, strTemporaryTableName, "SQL", "") > 0)
                    {
                        oMvariable.ExecuteSQL("Exec InsertAttendanceWithTemperature");
                        MessageBox.Show("All Records Is Saved Successfully");
                    }
                   
                    break;

                case "ACCESS":

                    Ds_Emp = oMvariable.GetdataSet(@"select distinct  0 as sel, trim(a.employee_code) as  [Employee Code],clng(a.card_no) as  CardNo, (trim(a.employee_fname)  & ' ' & iif(isnull(a.employee_lname),' ',trim(a.employee_lname))) as  [Employee Name], iif(isnull(a.father_fname),' ',trim(a.father_fname)) & ' ' & iif(isnull(a.father_lname),' ',trim(a.father_lname)) as  [Father Name], trim(b.name) as  [Branch],trim(c.name) as  [Department], trim(d.name) as  [Designation],a.employee_id , a.comp_id,a.dev_admin,day(e.att_start_date) as start_day, iif(isnumeric(trim(a.employee_code))=True, right(String(49,'0') + Employee_Code,49),trim(a.employee_code))   as Row_num,a.shift_id  from ((((employees  a  inner join branch_master   b on   a.branch_id = b.id ) inner join emp_common_master   c on  (a.department_id = c.id and c.tag_type = 'department' ))  inner join emp_common_master   d  on  (a.designation_id = d.id and d.tag_type='designation') ) left  join category_master_tra e on a.category_id=e.id )  Order By   iif(isnumeric(trim(a.employee_code))=True, right(String(49,'0') + Employee_Code,49),trim(a.employee_code))   asc");
                  
                    break;
            }

        }

        /// <summary>
        /// Requests a photo for every punch row from every online device, whether checked or not.
        /// Each image row is added straight away with only tran_id set. Punch_Img arrives later
        /// through the DownManualPhotos callback.
        /// </summary>
        private void btnPhotoDown_Click(object sender, EventArgs e)
        {
            try
            {

                for (int i = 0; i <= Dt_Device.Rows.Count - 1; i++)
                {
                    // These are form fields, not locals. PrintTransactionList and the command
                    // callbacks read strDevCode, intDevLocation, strDevDirection and strDevSerialNo
                    // from them, so they hold the last device this loop reached.
                    strBrand = Dt_Device.Rows[i]["Brand"].ToString();
                    strDevCategory = Dt_Device.Rows[i]["Dev_Type"].ToString();
                    strProduct = Dt_Device.Rows[i]["Product"].ToString();
                    intBindex = Convert.ToInt32(Dt_Device.Rows[i]["BIndex"].ToString());
                    intDevId = Convert.ToInt32(Dt_Device.Rows[i]["Dev_Id"].ToString());
                    strDevCode = Dt_Device.Rows[i]["Dev_Code"].ToString();
                    strDevLocation = Dt_Device.Rows[i]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(Dt_Device.Rows[i]["Branch_id"].ToString());
                    strDevDirection = Dt_Device.Rows[i]["Dev_Direction"].ToString();
                    strCommunication = Dt_Device.Rows[i]["Dev_ConType"].ToString();
                    strIpAddress = Dt_Device.Rows[i]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(Dt_Device.Rows[i]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(Dt_Device.Rows[i]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(Dt_Device.Rows[i]["Dev_BaudRate"].ToString());
                    strDevStatus = Dt_Device.Rows[i]["Dev_WorkingStat"].ToString();
                    strUniqueId = Dt_Device.Rows[i]["UniqueId"].ToString();
                    strDevSerialNo = Dt_Device.Rows[i]["Dev_sno"].ToString();

                    // Only devices whose Dev_WorkingStat reads "online" in any letter case are
                    // contacted. The others skip to the grid binding below.
                    if (strDevStatus.ToUpper() == "ONLINE")
                    {

                        int intSerialNo = 0;
                        

                        // The connector is built from the IP, port and serial just loaded into the
                        // fields, with a fixed password.
                        DataMonitoring.Model.ConnectorModel connector = new DataMonitoring.Model.ConnectorModel() { RemoteIP = strIpAddress, RemotePort = intPortNum, SN = strDevSerialNo, Password = "FFFFFFFF" };

                        if (connector == null)
                        {
                            MessageBox.Show("No device connection"); return;
                        }

                        //Image Download

                        for (int irec = 0; irec <= Ds_GridRec.Tables["Tbl_Punch"].Rows.Count - 1; irec++)
                        {

                            // Every row of Tbl_Punch is read for every online device, not only the
                            // rows that came from that device. The file read takes the record's
                            // serial number, tran_id.
                            intSerialNo = Convert.ToInt32(Ds_GridRec.Tables["Tbl_Punch"].Rows[irec]["tran_id"].ToString());

                            DataRow drNewTblImage = Ds_GridRec.Tables["Tbl_Image"].NewRow();

                            drNewTblImage["tran_id"] = intSerialNo;
                            DownManualPhotos(intSerialNo, connector, drNewTblImage);

                            Ds_GridRec.Tables["Tbl_Image"].Rows.Add(drNewTblImage);
                        }

                    }

                    // This runs inside the device loop, so dgvEmp is rebound and "Success" is
                    // shown once per device row, offline ones included. The requested photos may
                    // still be arriving.
                    Invoke(new Action(() =>
                    {
                        dgvEmp.DataSource = Ds_GridRec.Tables["Tbl_Image"];
                        MessageBox.Show("Success");
                    }));

                }

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reads the body-temperature database of every online device and lists the records in
        /// Tbl_Temp. A message box showing the loop index appears before each device is handled.
        /// </summary>
        private void btnTempDown_Click(object sender, EventArgs e)
        {
            try
            {

                for (int i = 0; i <= Dt_Device.Rows.Count - 1; i++)
                {
                    MessageBox.Show("For Loop " + i.ToString());
                    strBrand = Dt_Device.Rows[i]["Brand"].ToString();
                    strDevCategory = Dt_Device.Rows[i]["Dev_Type"].ToString();
                    strProduct = Dt_Device.Rows[i]["Product"].ToString();
                    intBindex = Convert.ToInt32(Dt_Device.Rows[i]["BIndex"].ToString());
                    intDevId = Convert.ToInt32(Dt_Device.Rows[i]["Dev_Id"].ToString());
                    strDevCode = Dt_Device.Rows[i]["Dev_Code"].ToString();
                    strDevLocation = Dt_Device.Rows[i]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(Dt_Device.Rows[i]["Branch_id"].ToString());
                    strDevDirection = Dt_Device.Rows[i]["Dev_Direction"].ToString();
                    strCommunication = Dt_Device.Rows[i]["Dev_ConType"].ToString();
                    strIpAddress = Dt_Device.Rows[i]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(Dt_Device.Rows[i]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(Dt_Device.Rows[i]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(Dt_Device.Rows[i]["Dev_BaudRate"].ToString());
                    strDevStatus = Dt_Device.Rows[i]["Dev_WorkingStat"].ToString();
                    strUniqueId = Dt_Device.Rows[i]["UniqueId"].ToString();
                    strDevSerialNo = Dt_Device.Rows[i]["Dev_sno"].ToString();

                    if (strDevStatus.ToUpper() == "ONLINE")
                    {

                        int intindx = 0;
                        int intMaxIndex = 0;
                        // A packet size of 200 is applied because it is non-zero. A value of 0
                        // would leave the parameter's own packet size in place.
                        int intPacketSize = 200;

                        DataMonitoring.Model.ConnectorModel connector = new DataMonitoring.Model.ConnectorModel() { RemoteIP = strIpAddress, RemotePort = intPortNum, SN = strDevSerialNo, Password = "FFFFFFFF" };

                        if (connector == null)
                        {
                            MessageBox.Show("No device connection"); return;
                        }
                        //Body temperature

                        INCommandDetail commandDetail = GetCommandDetail(connector);

                        // Each attempt waits one second and is retried up to 20 times.
                        commandDetail.Timeout = 1000;
                        commandDetail.RestartCount = 20;
                        intindx = 3; //Body temperature index

                        // Index 3 is mapped to a database type by Get_TransactionDatabaseType, and
                        // intMaxIndex 0 is passed as the second argument.
                        ReadTransactionDatabase_Parameter readTransactionDatabase_Parameter = new ReadTransactionDatabase_Parameter((int)Get_TransactionDatabaseType(intindx), intMaxIndex);
                        if (intPacketSize != 0)
                            readTransactionDatabase_Parameter.PacketSize = intPacketSize;

                        INCommand cmd = new ReadTransactionDatabase(commandDetail, readTransactionDatabase_Parameter);
                        mAllocator.AddCommand(cmd);
                        // Copying the field into a local gives each callback its own serial. The
                        // strDevSerialNo field is overwritten as the loop moves on, before the
                        // commands finish.
                        string strDevSno = strDevSerialNo;

                        commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                        {

                            DoNetDrive.Protocol.Door.Door8800.Transaction.ReadTransactionDatabase_Result commandResult =
                                (cmde.Command.getResult()) as DoNetDrive.Protocol.Door.Door8800.Transaction.ReadTransactionDatabase_Result;

                            if (commandResult.TransactionList.Count > 0)
                            {

                                // Sorts the records by serial in ascending order, so serials 12,
                                // 10, 11 become rows 10, 11, 12 in Tbl_Temp.
                                commandResult.TransactionList.Sort(
                                    delegate (AbstractTransaction x, AbstractTransaction y)
                                    {
                                        return x.SerialNumber.CompareTo(y.SerialNumber);
                                    }
                                );

                                // Tbl_Temp may be bound to dgvPunch, so it is filled on the
                                // form's thread.
                                Invoke(new Action(() =>
                                {
                                    foreach (AbstractTransaction tr in commandResult.TransactionList)
                                    {
                                        DataRow drNewTblTemp = Ds_GridRec.Tables["Tbl_Temp"].NewRow();
                                        PrintTransactionTemperature(tr, drNewTblTemp);
                                        drNewTblTemp["tran_id"] = tr.SerialNumber;
                                        // The serial of the device this command was queued for.
                                        drNewTblTemp["dev_sno"] = strDevSno;
                                        Ds_GridRec.Tables["Tbl_Temp"].Rows.Add(drNewTblTemp);
                                    }
                                }));


                            }

                            // Runs for every completed command, even one that returned no records.
                            // Each online device therefore rebinds dgvPunch and shows "Success".
                            Invoke(new Action(() =>
                            {
                                dgvPunch.DataSource = Ds_GridRec.Tables["Tbl_Temp"];
                                MessageBox.Show("Success");
                            }));

                        };

                    }

                }

            }
            catch (Exception ex)
            {
                
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Loads the employees to enroll through FillEnrollEmployee. If any are found, only Enroll
        /// is enabled; otherwise Fill stays enabled for another try. Browse is disabled in both
        /// cases.
        /// </summary>
        private void btnFillEmp_Click(object sender, EventArgs e)
        {
             FillEnrollEmployee();
            
            if (Ds_EnrollEmp.Tables[0].Rows.Count > 0)
            {                
                btnBrowse.Enabled = false;
                btnFillEmp.Enabled = false;
                btnEnrollUser.Enabled = true;
            }
            else
            {
                btnBrowse.Enabled = false;
                btnFillEmp.Enabled = true;
                btnEnrollUser.Enabled = false;
            }
        }

        /// <summary>
        /// Lets the user pick a folder. The path is stored in txtFolderPath and the sPath field
        /// only when the dialog returns OK.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {

                txtFolderPath.Clear();

                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.ShowNewFolderButton = true;

                if ((fbd.ShowDialog() == DialogResult.OK))
                {
                    txtFolderPath.Text = fbd.SelectedPath;
                    sPath = fbd.SelectedPath;
                }

                // sPath is a field, so a folder chosen earlier keeps it non-empty even when this
                // dialog is cancelled. In that case the buttons still move to the Fill step, while
                // the text box stays cleared.
                if (!(string.IsNullOrEmpty(sPath)))
                {                  
                    btnBrowse.Enabled = false;
                    btnFillEmp.Enabled = true;
                    btnEnrollUser.Enabled = false;
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
