/*
 * Handles device-side work for the main form. It turns checked rows of the device and employee
 * tables into commands for the terminals, queues them on mAllocator, and handles replies in
 * CommandCompleteEvent handlers. Each per-device method walks the selected device rows and copies
 * every column into form-level fields. It acts only on rows whose working status reads ONLINE,
 * building a ConnectorModel and command detail for that device. Enrolment first rebuilds
 * PersonList and CardHashTable from the selected employee rows, then RegisterToDevice sends that
 * shared list to every online device. Handlers marshal back to the UI thread with Invoke; the
 * get/set methods report into Dt_Other, and the admin download fills Dt_Admin and PersonList.
 */
using DataMonitoring.Model;
using DoNetDrive.Core;
using DoNetDrive.Core.Command;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using DoNetDrive.Core.Extension;
using DoNetDrive.Protocol.Fingerprint;
using DoNetDrive.Protocol.Fingerprint.SystemParameter;
using DoNetDrive.Protocol.Fingerprint.Person;
using DoNetDrive.Protocol.Fingerprint.Data;
using DoNetDrive.Protocol.Fingerprint.Transaction;
using DotNetty.Buffers;
using DoNetDrive.Protocol.Door;
using DoNetDrive.Protocol.Door.Door8800.Time;
using DoNetDrive.Protocol.Door.Door8800.SystemParameter;
using DoNetDrive.Protocol.Door.Door8800.Transaction;
using System.Net.Sockets;


using System.Xml;

namespace DataMonitoring
{
    public partial class Form1 : Form
    {

        #region "Method Declaration"

        /// <summary>
        /// Builds a year-month-day hour:minute:second string from the local clock. No part is
        /// zero-padded, so a single-digit month, day, hour, minute or second appears as one digit.
        /// If anything throws, the empty string set at the start is returned.
        /// </summary>
        public string GetISODateTime()
        {
            string sReturnDateTime = String.Empty;
            try
            {
                // Every field comes from the one instant read here.
                DateTime dtNow = DateTime.Now;
                sReturnDateTime = dtNow.Year.ToString() + "-" + dtNow.Month.ToString() + "-" + dtNow.Day.ToString() + " " + dtNow.Hour.ToString() + ":" + dtNow.Minute.ToString() + ":" + dtNow.Second.ToString();


            }
            catch (Exception)
            {

            }

            return sReturnDateTime;
        }

        /// <summary>
        /// Maps a zero-based type index to a transaction database kind. The index is first raised
        /// by one, so 0 gives OnCardTransaction, 1 door sensor, 2 system and 3 body temperature.
        /// Any other value, negative or above 3, falls through to the OnCardTransaction default.
        /// </summary>
        private e_TransactionDatabaseType Get_TransactionDatabaseType(int type)
        {
            type++;
            e_TransactionDatabaseType databaseType = e_TransactionDatabaseType.OnCardTransaction;

            if (type == 2)
            {
                databaseType = e_TransactionDatabaseType.OnDoorSensorTransaction;
            }
            if (type == 3)
            {
                databaseType = e_TransactionDatabaseType.OnSystemTransaction;
            }
            if (type == 4)
            {
                databaseType = e_TransactionDatabaseType.OnBodyTemperatureTransaction;
            }
            return databaseType;
        }

        /// <summary>
        /// Enrols the checked employees on the checked devices. It needs a photo folder path, at
        /// least one device and one employee row, and at least one of each with chk = 1. Any failed
        /// check shows a message and returns before PersonList or CardHashTable change.
        /// </summary>
        private void btnEnrollUser_Click(object sender, EventArgs e)
        {
            DataTable dtSelectedDev = new DataTable();
            DataTable dtSelectedRec = new DataTable();
            if (string.IsNullOrEmpty(sPath) == true)
            {
                MessageBox.Show("Please select the folder path of photo", "Please select folder....!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (dgvDev.RowCount <= 0)
            {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DataTable dtDev = new DataTable();
            DataTable dtDev_Grid = new DataTable();
            // Filtering a copy leaves Dt_Device's own default view, which the grid may use,
            // unchanged. ToTable still carries over any filter already set on that view, so hidden
            // rows cannot be selected.
            dtDev = Dt_Device.DefaultView.ToTable().Copy();
            if ((dtDev.Rows.Count > 0))
            {
                dtDev.DefaultView.RowFilter = "chk = 1";
                dtDev_Grid = dtDev.DefaultView.ToTable();
                dtSelectedDev = dtDev_Grid.Copy();
            }
            else
            {
                return;
            }

            if (dtDev_Grid.Rows.Count == 0)
            {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (dgvEmp.RowCount <= 0)
            {
                MessageBox.Show("No employee found to enroll in device", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            DataTable dtEmp = new DataTable();
            DataTable dtEmp_Grid = new DataTable();

            // Employees follow the same selection rule, taken from the first table of
            // Ds_EnrollEmp.
            dtEmp = Ds_EnrollEmp.Tables[0].DefaultView.ToTable().Copy();
            if ((dtEmp.Rows.Count > 0))
            {
                dtEmp.DefaultView.RowFilter = "chk = 1";
                dtEmp_Grid = dtEmp.DefaultView.ToTable();
                dtSelectedRec = dtEmp_Grid.Copy();
            }
            else
            {
                return;
            }
            if (dtEmp_Grid.Rows.Count == 0)
            {
                MessageBox.Show("Please select at least one employee to enroll in device", "Please select employee....!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            // PersonList and CardHashTable are replaced, not cleared, so the enrolment holds only
            // this selection. RegisterToDevice reads PersonList, so this loop must run before it.
            PersonList = new BindingList<Person_UI>();
            CardHashTable = new HashSet<uint>();
            foreach (DataRow drPerson in dtSelectedRec.Rows)
            {
                AddPersonDetailToList(drPerson);
            }
            

            // RegisterToDevice only queues commands and attaches completion handlers. The success
            // message below appears once queuing ends, while device replies arrive later through
            // those handlers.
            RegisterToDevice(dtSelectedDev, dtSelectedRec);
            btnBrowse.Enabled = true;
            btnFillEmp.Enabled = false;
            btnEnrollUser.Enabled = false;
            this.Cursor = Cursors.Default;
            MessageBox.Show("Operation Successfully", "Success....!", MessageBoxButtons.OK, MessageBoxIcon.Information);
            dgvDev.Refresh();



            this.Cursor = Cursors.Default;

        }

        /// <summary>
        /// Converts a row and merges it into PersonList, keyed by UserCode through CardHashTable. A
        /// new code is appended. A code already present replaces the entry whose CardData matches,
        /// and ResetItem makes bound controls redraw that row. Returns null when the row has no
        /// valid card number.
        /// </summary>
        private Person AddPersonDetailToList(DataRow dtRow)
        {
            Person person = RowToPerson(dtRow);
            if (person == null)
                return null;
            if (CardHashTable.Contains(person.UserCode))
            {
                int rowCount = PersonList.Count;
                for (int index = 0; index < rowCount; index++)
                {
                    // If no entry has matching CardData, nothing is replaced and the incoming
                    // person is dropped.
                    if (PersonList[index].Person.CardData == person.CardData)
                    {
                        PersonList[index].Person = person;
                        PersonList.ResetItem(index);
                        break;
                    }
                }
            }
            else
            {
                CardHashTable.Add(person.UserCode);
                PersonList.Add(new Person_UI(person));
            }
            return person;
        }

        /// <summary>
        /// Builds a Person from one employee row with fixed access settings: a far-future expiry,
        /// time group 1, card status, type and identity 0, and 65535 open times. Name, code and
        /// department come from the row. Shows an error and returns null when the card number is
        /// not a uint.
        /// </summary>
        private Person RowToPerson(DataRow dtRow)
        {
            Person person = new Person();
            string cardNumber = dtRow["CardNo"].ToString();
            // CardData is assigned before the uint check, but on failure the whole person is
            // discarded.
            person.CardData = cardNumber.ToUInt64();
            // A blank or non-numeric card number, or one past uint.MaxValue, is no user code.
            uint userCode;
            if (!uint.TryParse(cardNumber, out userCode))
            {
                MsgErr("Invalid card number！");
                return null;
            }


            string pin = "";
            person.Password = pin.FillString(8, "F");
            person.Expiry = new DateTime(2099, 12, 30, 23, 59, 59);
            person.UserCode = userCode;
            person.PName = dtRow["Employee Name"].ToString();
            person.PCode = dtRow["CardNo"].ToString();
            person.Dept = dtRow["Department"].ToString();
            person.TimeGroup = 1;
            person.CardStatus = 0;
            person.CardType = 0;
            person.Identity = 0;
            person.OpenTimes = 65535;
            // An all-zero 32-character table clears every holiday flag. SetHolidayValue takes
            // 1-based indices, so string position 0 sets holiday 1 and position 31 sets holiday
            // 32; a '1' at a position would set that flag.
            string Timetable = "00000000000000000000000000000000";
            char[] timeTableCs = Timetable.ToCharArray();

            for (int index = 0; index < 32; index++)
            {
                person.SetHolidayValue(index + 1, timeTableCs[index] == '1');
            }

            return person;
        }
        /// <summary>
        /// For each selected ONLINE device, sends the whole PersonList in one AddPerson command,
        /// then uploads faces through EnrollUserFace. Any exception, such as a non-numeric id, port
        /// or baud rate column in Convert.ToInt32, ends the loop for the remaining devices and is
        /// shown in a message box.
        /// </summary>
        private void RegisterToDevice(DataTable dtSelectedDev, DataTable dtSelectedRec)
        {
            try
            {

                for (int j = 0; (j <= (dtSelectedDev.Rows.Count - 1)); j++)
                {

                    // These form-level fields are overwritten on every pass and hold the last
                    // device read. Anything a handler needs for its own device lives in locals
                    // declared inside the loop.
                    strBrand = dtSelectedDev.Rows[j]["Brand"].ToString();
                    strDevCategory = dtSelectedDev.Rows[j]["Dev_Type"].ToString();
                    strProduct = dtSelectedDev.Rows[j]["Product"].ToString();
                    intBindex = Convert.ToInt32(dtSelectedDev.Rows[j]["BIndex"].ToString());
                    intDevId = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_Id"].ToString());
                    strDevCode = dtSelectedDev.Rows[j]["Dev_Code"].ToString();
                    strDevLocation = dtSelectedDev.Rows[j]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(dtSelectedDev.Rows[j]["Branch_id"].ToString());
                    strDevDirection = dtSelectedDev.Rows[j]["Dev_Direction"].ToString();
                    strCommunication = dtSelectedDev.Rows[j]["Dev_ConType"].ToString();
                    strIpAddress = dtSelectedDev.Rows[j]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_BaudRate"].ToString());
                    strDevStatus = dtSelectedDev.Rows[j]["Dev_WorkingStat"].ToString();
                    strUniqueId = dtSelectedDev.Rows[j]["UniqueId"].ToString();
                    strDevSerialNo = dtSelectedDev.Rows[j]["Dev_sno"].ToString();

                    // ToUpper makes the status match case-insensitive, so Online and online both
                    // pass. Other devices are skipped without a message.
                    if (strDevStatus.ToUpper() == "ONLINE")
                    {
                        DataMonitoring.Model.ConnectorModel cModel = new DataMonitoring.Model.ConnectorModel();
                        cModel.RemoteIP = strIpAddress;
                        cModel.RemotePort = intPortNum;
                        cModel.SN = strDevSerialNo;
                        cModel.Password = "FFFFFFFF";
                        if (cModel == null)
                        {
                            MessageBox.Show("No device connection");
                            return;
                        }
                        INCommandDetail commandDetail = GetCommandDetail(cModel);
                        commandDetail.Timeout = 1000;
                        commandDetail.RestartCount = 0;
                        INCommand cmd = null;
                        List<DoNetDrive.Protocol.Fingerprint.Data.Person> listCards = new List<DoNetDrive.Protocol.Fingerprint.Data.Person>();
                        foreach (Person_UI listItem in PersonList)
                        {
                            // Only persons whose CardData is below uint.MaxValue are sent; one at
                            // that value or above is left out of the command.
                            if (listItem.Person.CardData < uint.MaxValue)
                            {
                                listCards.Add(listItem.Person);
                            }
                        }
                        if (listCards.Count > 0)
                        {

                            AddPerson_Parameter parameter = new AddPerson_Parameter(listCards);
                            cmd = new AddPerson(commandDetail, parameter);

                        }
                        // With no eligible cards, cmd stays null and return leaves the method, so
                        // devices later in the table get neither persons nor faces.
                        if (cmd == null) { return; }

                        mAllocator.AddCommand(cmd);
                        // The handler captures this iteration's cmd and cModel, both declared
                        // inside the loop. Each device's reply therefore reaches
                        // WritePersonCallback with its own connection model and the selected
                        // employee rows.
                        commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                        {
                            WritePerson_Result result = cmd.getResult() as WritePerson_Result;
                            WritePersonCallback(cmde, result, dtSelectedRec, cModel);

                        };//for  writeperson

                        //For uploading user images....!
                        EnrollUserFace(dtSelectedRec, cModel);

                    }//end if
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }

        }//end function

        /// <summary>
        /// Reads the full person database from each ONLINE device and fills Dt_Admin and PersonList
        /// from it. Only commands are queued here; every table and grid change happens in the
        /// completion handler.
        /// </summary>
        private void DownloadAdminFromDevice(DataTable dtSelectedDev)
        {
            try
            {
                for (int j = 0; (j <= (dtSelectedDev.Rows.Count - 1)); j++)
                {

                    strBrand = dtSelectedDev.Rows[j]["Brand"].ToString();
                    strDevCategory = dtSelectedDev.Rows[j]["Dev_Type"].ToString();
                    strProduct = dtSelectedDev.Rows[j]["Product"].ToString();
                    intBindex = Convert.ToInt32(dtSelectedDev.Rows[j]["BIndex"].ToString());
                    intDevId = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_Id"].ToString());
                    strDevCode = dtSelectedDev.Rows[j]["Dev_Code"].ToString();
                    strDevLocation = dtSelectedDev.Rows[j]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(dtSelectedDev.Rows[j]["Branch_id"].ToString());
                    strDevDirection = dtSelectedDev.Rows[j]["Dev_Direction"].ToString();
                    strCommunication = dtSelectedDev.Rows[j]["Dev_ConType"].ToString();
                    strIpAddress = dtSelectedDev.Rows[j]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_BaudRate"].ToString());
                    strDevStatus = dtSelectedDev.Rows[j]["Dev_WorkingStat"].ToString();
                    strUniqueId = dtSelectedDev.Rows[j]["UniqueId"].ToString();
                    strDevSerialNo = dtSelectedDev.Rows[j]["Dev_sno"].ToString();

                    if (strDevStatus.ToUpper() == "ONLINE")
                    {
                        DataMonitoring.Model.ConnectorModel cModel = new DataMonitoring.Model.ConnectorModel();
                        cModel.RemoteIP = strIpAddress;
                        cModel.RemotePort = intPortNum;
                        cModel.SN = strDevSerialNo;
                        cModel.Password = "FFFFFFFF";
                        if (cModel == null)
                        {
                            MessageBox.Show("No device connection");
                            return;
                        }
                        INCommandDetail commandDetail = GetCommandDetail(cModel);
                        ReadPersonDataBase readPersonDataBase = new ReadPersonDataBase(commandDetail);
                        // A 15-second timeout, against one second for enrolment, allows the whole
                        // person database to transfer.
                        commandDetail.Timeout = 15000;
                        mAllocator.AddCommand(readPersonDataBase);
                        commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                        {
                            var result = cmde.Command.getResult() as ReadPersonDataBase_Result;
                            // Invoke runs the handler body on the UI thread, where Dt_Admin, the
                            // grid and PersonList may be changed. The nested Invoke below is then
                            // called from that same thread.
                            this.Invoke(new Action(() =>
                            {
                                // A result with DataBaseSize 0 adds no rows but still resets the
                                // PersonList bindings.
                                if (result.DataBaseSize > 0)
                                {
                                    foreach (var person in result.PersonList)
                                    {
                                        DataRow drAdmin = Dt_Admin.NewRow();
                                        // PersonList skips duplicates by UserCode, but a Dt_Admin
                                        // row is added for every person returned. A code read from
                                        // two devices gives two admin rows and one list entry.
                                        AddPersonToList(person);
                                        FillAdminRow(person, drAdmin);
                                        Dt_Admin.Rows.Add(drAdmin);
                                        this.Invoke(new Action(() =>
                                        {
                                            Dt_Admin.AcceptChanges();
                                            dgvAdmin.Refresh();
                                            lblMessage.Text = "Please wait while downloading Admin " + Dt_Admin.Rows.Count;
                                            lblMessage.Refresh();

                                        }));
                                    }
                                }
                                // Turns change notifications on and makes bound controls reload
                                // the whole list once, after every person has been added.
                                PersonList.RaiseListChangedEvents = true;
                                PersonList.ResetBindings();
                            }));
                        };
                    }//end if
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }

        }//end function

        /// <summary>
        /// Reads or sets the clock of each ONLINE device. A tag of GET, in any case, queues
        /// ReadTime and adds the device's reported time to Dt_Other when it answers. Any other tag
        /// writes either the PC time or the picker's value and records a row at once.
        /// </summary>
        private void GetSetDeviceTime(DataTable dtSelectedDev, string sTag, string sDateTime = "")
        {
            try
            {
                for (int j = 0; (j <= (dtSelectedDev.Rows.Count - 1)); j++)
                {

                    strBrand = dtSelectedDev.Rows[j]["Brand"].ToString();
                    strDevCategory = dtSelectedDev.Rows[j]["Dev_Type"].ToString();
                    strProduct = dtSelectedDev.Rows[j]["Product"].ToString();
                    intBindex = Convert.ToInt32(dtSelectedDev.Rows[j]["BIndex"].ToString());
                    strDevName = dtSelectedDev.Rows[j]["Dev_Name"].ToString();
                    intDevId = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_Id"].ToString());
                    strDevCode = dtSelectedDev.Rows[j]["Dev_Code"].ToString();
                    strDevLocation = dtSelectedDev.Rows[j]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(dtSelectedDev.Rows[j]["Branch_id"].ToString());
                    strDevDirection = dtSelectedDev.Rows[j]["Dev_Direction"].ToString();
                    strCommunication = dtSelectedDev.Rows[j]["Dev_ConType"].ToString();
                    strIpAddress = dtSelectedDev.Rows[j]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_BaudRate"].ToString());
                    strDevStatus = dtSelectedDev.Rows[j]["Dev_WorkingStat"].ToString();
                    strUniqueId = dtSelectedDev.Rows[j]["UniqueId"].ToString();
                    strDevSerialNo = dtSelectedDev.Rows[j]["Dev_sno"].ToString();

                    if (strDevStatus.ToUpper() == "ONLINE")
                    {
                        DataMonitoring.Model.ConnectorModel cModel = new DataMonitoring.Model.ConnectorModel();
                        cModel.RemoteIP = strIpAddress;
                        cModel.RemotePort = intPortNum;
                        cModel.SN = strDevSerialNo;
                        cModel.Password = "FFFFFFFF";
                        if (cModel == null)
                        {
                            MessageBox.Show("No device connection");
                            return;
                        }

                        INCommandDetail commandDetail = GetCommandDetail(cModel);
                        if (sTag.ToUpper() == "GET")
                        {
                            ReadTime readTime = new ReadTime(commandDetail);
                            mAllocator.AddCommand(readTime);
                            // Copies are taken now because strDevName and strDevSerialNo are form
                            // fields that later passes overwrite before the reply arrives.
                            string sDevName = strDevName, sDevSno = strDevSerialNo;
                            commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                            {
                                ReadTime_Result result = cmde.Command.getResult() as ReadTime_Result;
                                this.Invoke(new Action(() =>
                                {
                                    // The values fill Dt_Other's columns in order: device name,
                                    // serial number, then the device time formatted as yyyy-MM-dd
                                    // HH:mm:ss.
                                    Dt_Other.Rows.Add(sDevName, sDevSno, result.DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                                    RefreshOtherGridStatus();
                                }));
                            };
                        }
                        else
                        {
                            // With the system-time box ticked, WriteTime is queued with no time
                            // argument; otherwise the picker's value is sent as a custom time.
                            if (cbSysTime.Checked == true)
                            {
                                WriteTime writeTime = new WriteTime(commandDetail);
                                mAllocator.AddCommand(writeTime);
                            }
                            else
                            {
                                string strDtFormat = null;
                                // The picker value passes through ToString and Convert.ToDateTime,
                                // both in the current culture, so fractions of a second are
                                // dropped before sending.
                                strDtFormat = dtpDtTime.Value.ToString();
                                WriteCustomTime customTime = new WriteCustomTime(commandDetail, new WriteCustomTime_Parameter(Convert.ToDateTime(strDtFormat)));
                                mAllocator.AddCommand(customTime);
                            }

                            // This row is added when the write is queued, not when the device
                            // confirms it. Its Result is the PC's current time, even when a custom
                            // time was sent.
                            DataRow drOth = Dt_Other.NewRow();
                            drOth["DeviceName"] = strDevName;
                            drOth["SerialNo"] = strDevSerialNo;
                            drOth["Result"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            Dt_Other.Rows.Add(drOth);
                            this.Invoke(new Action(() =>
                            {
                                Dt_Other.AcceptChanges();
                                dgvOther.Refresh();
                                lblResultMsg.Text = "Please wait while downloading time " + Dt_Other.Rows.Count;
                                lblResultMsg.Refresh();

                            }));

                        }

                    }//end if

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }



        }//end function

        /// <summary>
        /// Reads or sets the body-temperature display format of each ONLINE device, with the same
        /// GET/other-tag split as GetSetDeviceTime and results written to Dt_Other.
        /// </summary>
        private void GetSetTemperatureParameter(DataTable dtSelectedDev, string sTag, string sDateTime = "")
        {
            try
            {
                for (int j = 0; (j <= (dtSelectedDev.Rows.Count - 1)); j++)
                {

                    strBrand = dtSelectedDev.Rows[j]["Brand"].ToString();
                    strDevCategory = dtSelectedDev.Rows[j]["Dev_Type"].ToString();
                    strProduct = dtSelectedDev.Rows[j]["Product"].ToString();
                    intBindex = Convert.ToInt32(dtSelectedDev.Rows[j]["BIndex"].ToString());
                    strDevName = dtSelectedDev.Rows[j]["Dev_Name"].ToString();
                    intDevId = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_Id"].ToString());
                    strDevCode = dtSelectedDev.Rows[j]["Dev_Code"].ToString();
                    strDevLocation = dtSelectedDev.Rows[j]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(dtSelectedDev.Rows[j]["Branch_id"].ToString());
                    strDevDirection = dtSelectedDev.Rows[j]["Dev_Direction"].ToString();
                    strCommunication = dtSelectedDev.Rows[j]["Dev_ConType"].ToString();
                    strIpAddress = dtSelectedDev.Rows[j]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(dtSelectedDev.Rows[j]["Dev_BaudRate"].ToString());
                    strDevStatus = dtSelectedDev.Rows[j]["Dev_WorkingStat"].ToString();
                    strUniqueId = dtSelectedDev.Rows[j]["UniqueId"].ToString();
                    strDevSerialNo = dtSelectedDev.Rows[j]["Dev_sno"].ToString();

                    if (strDevStatus.ToUpper() == "ONLINE")
                    {
                        ConnectorModel cModel = new ConnectorModel();
                        cModel.RemoteIP = strIpAddress;
                        cModel.RemotePort = intPortNum;
                        cModel.SN = strDevSerialNo;
                        cModel.Password = "FFFFFFFF";
                        if (cModel == null)
                        {
                            MessageBox.Show("No device connection");
                            return;
                        }

                        INCommandDetail commandDetail = GetCommandDetail(cModel);
                        if (sTag.ToUpper() == "GET")
                        {
                            ReadFaceBodyTemperaturePar readFaceBodyTemperaturePar = new ReadFaceBodyTemperaturePar(commandDetail);
                            mAllocator.AddCommand(readFaceBodyTemperaturePar);
                            string sDevName = strDevName, sDevSno = strDevSerialNo;
                            commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                            {
                                // Reading indexes cboTempParam.Items by the returned format, while
                                // writing maps the combo text to 0, 1 or 2. The combo's item order
                                // must follow those codes for a read to show the word that was
                                // written.
                                ReadFaceBodyTemperaturePar_Result result = cmde.Command.getResult() as ReadFaceBodyTemperaturePar_Result;
                                this.Invoke(new Action(() =>
                                {
                                    // The format is shown as the word cboTempParam lists for it.
                                    Dt_Other.Rows.Add(sDevName, sDevSno, cboTempParam.Items[result.TemperatureFormat].ToString());
                                    RefreshOtherGridStatusSecond();
                                }));
                            };
                        }
                        else
                        {

                            // Maps the combo text to the device code: Disable gives 0, Celsius 1,
                            // and any other text, including empty, 2.
                            int intVal = 0;
                            string strVal = cboTempParam.Text;
                            if (strVal == "Disable")
                                intVal = 0;
                            else if (strVal == "Celsius")
                                intVal = 1;
                            else
                                intVal = 2;
                            WriteFaceBodyTemperaturePar_Parameter par = new WriteFaceBodyTemperaturePar_Parameter(intVal);
                            WriteFaceBodyTemperaturePar writeFaceBodyTemperaturePar = new WriteFaceBodyTemperaturePar(commandDetail, par);
                            mAllocator.AddCommand(writeFaceBodyTemperaturePar);

                            DataRow drOth = Dt_Other.NewRow();
                            drOth["DeviceName"] = strDevName;
                            drOth["SerialNo"] = strDevSerialNo;
                            // Result records the chosen text, not a value read back from the
                            // device.
                            drOth["Result"] = strVal;
                            Dt_Other.Rows.Add(drOth);

                            this.Invoke(new Action(() =>
                            {
                                Dt_Other.AcceptChanges();
                                dgvOther.Refresh();
                                lblResultMsg.Text = "Please wait while downloading time " + Dt_Other.Rows.Count;
                                lblResultMsg.Refresh();

                            }));

                        }

                    }//end if

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }



        }//end function

        /// <summary>
        /// Reads the body-temperature alarm value of each ONLINE device when the tag is GET. For
        /// any other tag, the loop still reads each row's fields but queues nothing.
        /// </summary>
        private void GetSetTemperatureValue(DataTable dtSelectedDev, string sTag, string sDateTime = "")
        {
            try
            {
                for (int n = 0; (n <= (dtSelectedDev.Rows.Count - 1)); n++)
                {

                    strBrand = dtSelectedDev.Rows[n]["Brand"].ToString();
                    strDevCategory = dtSelectedDev.Rows[n]["Dev_Type"].ToString();
                    strProduct = dtSelectedDev.Rows[n]["Product"].ToString();
                    intBindex = Convert.ToInt32(dtSelectedDev.Rows[n]["BIndex"].ToString());
                    strDevName = dtSelectedDev.Rows[n]["Dev_Name"].ToString();
                    intDevId = Convert.ToInt32(dtSelectedDev.Rows[n]["Dev_Id"].ToString());
                    strDevCode = dtSelectedDev.Rows[n]["Dev_Code"].ToString();
                    strDevLocation = dtSelectedDev.Rows[n]["Dev_Location"].ToString();
                    intDevLocation = Convert.ToInt32(dtSelectedDev.Rows[n]["Branch_id"].ToString());
                    strDevDirection = dtSelectedDev.Rows[n]["Dev_Direction"].ToString();
                    strCommunication = dtSelectedDev.Rows[n]["Dev_ConType"].ToString();
                    strIpAddress = dtSelectedDev.Rows[n]["Dev_Ip"].ToString();
                    intPortNum = Convert.ToInt32(dtSelectedDev.Rows[n]["Dev_PortNum"].ToString());
                    intCommPort = Convert.ToInt32(dtSelectedDev.Rows[n]["Dev_ComPort"].ToString());
                    intbaudRate = Convert.ToInt32(dtSelectedDev.Rows[n]["Dev_BaudRate"].ToString());
                    strDevStatus = dtSelectedDev.Rows[n]["Dev_WorkingStat"].ToString();
                    strUniqueId = dtSelectedDev.Rows[n]["UniqueId"].ToString();
                    strDevSerialNo = dtSelectedDev.Rows[n]["Dev_sno"].ToString();

                    if (strDevStatus.ToUpper() == "ONLINE")
                    {
                        ConnectorModel cModel = new ConnectorModel();
                        cModel.RemoteIP = strIpAddress;
                        cModel.RemotePort = intPortNum;
                        cModel.SN = strDevSerialNo;
                        cModel.Password = "FFFFFFFF";
                        if (cModel == null)
                        {
                            MessageBox.Show("No device connection");
                            return;
                        }

                        INCommandDetail commandDetail = GetCommandDetail(cModel);
                        if (sTag.ToUpper() == "GET")
                        {
                            ReadFaceBodyTemperatureAlarmPar readFaceBodyTemperatureAlarmPar = new ReadFaceBodyTemperatureAlarmPar(commandDetail);
                            mAllocator.AddCommand(readFaceBodyTemperatureAlarmPar);
                            string sDevName = strDevName, sDevSno = strDevSerialNo;
                            commandDetail.CommandCompleteEvent += (sdr, cmde) =>
                            {
                                ReadFaceBodyTemperatureAlarmPar_Result result = cmde.Command.getResult() as ReadFaceBodyTemperatureAlarmPar_Result;
                                this.Invoke(new Action(() =>
                                {
                                    // AlarmValue is shown as its ToString text, with no scaling or
                                    // unit added.
                                    Dt_Other.Rows.Add(sDevName, sDevSno, result.AlarmValue.ToString());
                                    RefreshOtherGridStatusThird();
                                }));
                            };

                        }


                    }//end if

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }



        }//end function


        /// <summary>
        /// Adds a person to PersonList only when its UserCode is not yet in CardHashTable, keeping
        /// the two in step. CardIndex is the 1-based position at insertion: with two entries
        /// listed, the new one gets 3. A known code returns false and changes nothing.
        /// </summary>
        private bool AddPersonToList(Person person)
        {
            if (!CardHashTable.Contains(person.UserCode))
            {
                Person_UI personUI = new Person_UI(person);
                personUI.CardIndex = (PersonList.Count + 1).ToString();
                PersonList.Add(personUI);
                CardHashTable.Add(person.UserCode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills an admin row from a device person. Employee details come from Ds_Emp when a row's
        /// CardNo equals the person's UserCode text; otherwise those fields get NA.
        /// </summary>
        private void FillAdminRow(Person person, DataRow drAdmin)
        {

            Person_UI personUI = new Person_UI(person);

            string sEmployeeCode = null;
            string sCardNumber = null;
            string sEmployeeName = null;
            string sLocation = null;
            string sDepartment = null;
            string sDesignation = null;

            sCardNumber = personUI.UserCode.ToString();
            // The filter is set on the shared default view of Ds_Emp's first table and stays after
            // this method returns, so other readers of that view see it. CardNo is matched as text
            // against UserCode's decimal digits.
            Ds_Emp.Tables[0].DefaultView.RowFilter = "CardNo='" + sCardNumber + "'";
            if (Ds_Emp.Tables[0].DefaultView.ToTable().Rows.Count > 0)
            {
                // Each ToTable call rebuilds a table from the filtered view; only its first row is
                // used when several employees share a card number.
                sEmployeeCode = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Employee Code"].ToString();
                sCardNumber = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["CardNo"].ToString();
                sEmployeeName = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Employee Name"].ToString();
                sLocation = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Branch"].ToString();
                sDepartment = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Department"].ToString();
                sDesignation = Ds_Emp.Tables[0].DefaultView.ToTable().Rows[0]["Designation"].ToString();


                drAdmin["EmployeeCode"] = sEmployeeCode;
                drAdmin["CardNumber"] = sCardNumber;
                drAdmin["EmployeeName"] = sEmployeeName;
                drAdmin["Branch"] = sLocation;
                drAdmin["Department"] = sDepartment;
                drAdmin["Designation"] = sDesignation;
            }
            else
            {
                drAdmin["EmployeeCode"] = "NA";
                // Without a match, CardNumber keeps the UserCode text, so the row still identifies
                // the card.
                drAdmin["CardNumber"] = sCardNumber;
                drAdmin["EmployeeName"] = "NA";
                drAdmin["Branch"] = "NA";
                drAdmin["Department"] = "NA";
                drAdmin["Designation"] = "NA";
            }

            // Device fields are copied in both cases. All are stored as text except Expiry and
            // TimeGroup, which are stored as they are.
            drAdmin["CardData"] = personUI.CardData.ToString();
            drAdmin["Password"] = personUI.Password.ToString();
            drAdmin["Expiry"] = personUI.Expiry;
            drAdmin["TimeGroup"] = personUI.TimeGroup;
            drAdmin["OpenTimes"] = personUI.OpenTimes.ToString();
            drAdmin["CardStatus"] = personUI.CardStatus.ToString();
            drAdmin["Identity"] = personUI.Identity.ToString();
            drAdmin["Holiday"] = personUI.Holiday.ToString();

        }
        #endregion
    }
}
