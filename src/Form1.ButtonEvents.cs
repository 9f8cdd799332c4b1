/*
 * Button handlers on the main form turn the ticked rows of the device grid into a table of
 * selected devices and pass it to routines for admin download, punch download, device time,
 * temperature settings and server updates. Most handlers follow the same steps: stop if the grid
 * is empty, copy Dt_Device's current view, filter it on chk = 1, and require at least one selected
 * row. They then rebuild the target tables, call the worker and reset the cursor. The face
 * enrolment and server update routines build command details from a ConnectorModel and queue
 * commands on the shared mAllocator. A callback writes the card numbers that failed to upload to a
 * text file, and the form's Dispose releases its components container.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Linq;
using DoNetDrive.Core;
using DoNetDrive.Protocol.Fingerprint.Person;
using System.ComponentModel;
using DoNetDrive.Protocol.Fingerprint.AdditionalData;
using DoNetDrive.Protocol.Door.Door8800.SystemParameter.TCPSetting;
using DoNetDrive.Core.Command;
using System.Windows;
using System.Drawing;
using DataMonitoring.Model;

namespace DataMonitoring {
    public partial class Form1 : Form {

        #region Write Device Code....

        /// <summary>
        /// Acts only when a result exists and reports at least one failure; otherwise it does
        /// nothing. Each entry of result.PersonList is written as a 20-digit zero-padded decimal
        /// followed by an 18-digit hex form in parentheses.
        /// </summary>
        private void WritePersonCallback(CommandEventArgs cmde, WritePerson_Result result, DataTable dtSelectedRec, ConnectorModel connector) {
            if ((result != null) && (result.FailTotal > 0)) {
                StringBuilder sb = new StringBuilder();
                foreach (uint card in result.PersonList) {
                    // Entries are appended with no separator between them. For example, card 255
                    // becomes "00000000000000000255(0x0000000000000000FF)", and a second card
                    // follows directly after the closing parenthesis.
                    sb.Append(card.ToString("00000000000000000000")).Append("(0x").Append(card.ToString("X18")).Append(")");
                }
                // WriteAllText replaces the whole file on each call, so only the failures of the
                // latest result with failures remain in the startup folder.
                File.WriteAllText(Path.Combine(Application.StartupPath, "上传失败的卡号Card number failed to upload.txt"), sb.ToString(), Encoding.UTF8);
            }
        }

        #endregion

        /// <summary>
        /// Sets the chk cell of every dgvEmp row to 1 when the header box is ticked and to 0 when
        /// it is cleared. Any exception is caught with no message, so the loop can stop partway
        /// through.
        /// </summary>
        private void chkEmp_CheckedChanged(object sender, EventArgs e) {
            try {
                int i = 0;
                if (chkEmp.Checked == true) {
                    for (i = 0; i <= dgvEmp.Rows.Count - 1; i++) {
                        dgvEmp["chk", i].Value = 1;
                    }
                }
                else {
                    for (i = 0; i <= dgvEmp.Rows.Count - 1; i++) {
                        dgvEmp["chk", i].Value = 0;
                    }
                }
                // Commits pending changes on the first table of Ds_EnrollEmp, so those rows no
                // longer carry a modified state afterwards.
                Ds_EnrollEmp.Tables[0].AcceptChanges();
            }
            catch (Exception) {
            }
        }

        #region Button Events

        /// <summary>
        /// Downloads administrator records from the ticked devices. The admin tables, PersonList
        /// and CardHashTable are all rebuilt before the download starts, so results from an earlier
        /// run are not mixed in.
        /// </summary>
        private void btnDownloadAdmin_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            // Working on a copy lets the RowFilter below narrow the selection without changing the
            // view that the device grid is showing.
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                // Only rows whose chk column equals 1 pass the filter, and ToTable turns them into
                // a separate table for the worker.
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                // Reached when the grid has rows but Dt_Device's view yields none; the handler
                // returns without showing a message.
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download admin record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The tables are rebuilt first so that DownloadAdminFromDevice fills fresh tables and
            // a fresh card set.
            GetAdminTable();
            Fill_Admin();
            PersonList = new BindingList<Person_UI>();
            CardHashTable = new HashSet<uint>();
            DownloadAdminFromDevice(dtSelectedRecords);
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reads the temperature parameters from each ticked device by passing "GET" with an empty
        /// third argument after the other tables are rebuilt.
        /// </summary>
        private void btnReadTempParam_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for read temperature format", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            GetOtherTable();
            Fill_Other();
            GetSetTemperatureParameter(dtSelectedRecords, "GET", "");
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        private void DownloadTempSettings() {
        }

        /// <summary>
        /// Reads the clock of each ticked device by passing "GET" to GetSetDeviceTime, after
        /// resetting the other tables through GetOtherTable and Fill_Other.
        /// </summary>
        private void btnReadTime_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download admin record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            GetOtherTable();
            Fill_Other();
            GetSetDeviceTime(dtSelectedRecords, "GET", "");
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes the time to each ticked device by passing "SET" to GetSetDeviceTime. The
        /// selection steps are the same as in the read handler.
        /// </summary>
        private void btnWriteTime_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download admin record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            GetOtherTable();
            Fill_Other();
            GetSetDeviceTime(dtSelectedRecords, "SET", "");
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes the temperature parameters to each ticked device by passing "SET" to
        /// GetSetTemperatureParameter.
        /// </summary>
        private void btnWriteTempParam_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download admin record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            GetOtherTable();
            Fill_Other();
            GetSetTemperatureParameter(dtSelectedRecords, "SET", "");
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reads the temperature value of each ticked device through GetSetTemperatureValue with
        /// "GET".
        /// </summary>
        private void btnReadTempValue_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for read the temperature value", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            GetOtherTable();
            Fill_Other();
            GetSetTemperatureValue(dtSelectedRecords, "GET", "");
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        private void btnWriteTempValue_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download admin record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            GetOtherTable();
            Fill_Other();
            GetSetTemperatureParameter(dtSelectedRecords, "GET", "");
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Points each ticked device at this form's server settings. No separate empty-table branch
        /// is needed, because filtering an empty copy yields an empty table, and the count check
        /// below stops that case.
        /// </summary>
        private void btnUpdateServer_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for update server", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = Dt_Device.DefaultView.ToTable().Copy();
            dt.DefaultView.RowFilter = "chk = 1";
            DataTable dtSelectedRecords = dt.DefaultView.ToTable();
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for update server", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Each ticked online device is pointed at the IP and port typed on this form.
            foreach (DataRow dr in dtSelectedRecords.Rows) {
                // ToUpper makes the status test case-insensitive, so "Online" and "ONLINE" both
                // match. Devices in any other state are skipped without a message.
                if (dr["Dev_WorkingStat"].ToString().ToUpper() == "ONLINE") {
                    // Convert.ToInt32 throws if the port cell is not a whole number. That
                    // exception leaves the loop, so the remaining ticked devices are not updated.
                    UpdateServerInfo(new TCPDetail(), dr["Dev_Ip"].ToString(), Convert.ToInt32(dr["Dev_PortNum"].ToString()), dr["Dev_sno"].ToString(), "FFFFFFFF");
                }
            }
        }

        #endregion

        /// <summary>
        /// Downloads attendance records from the ticked devices. The selection is copied, and the
        /// grid dataset, punch tables and grid are rebuilt before DownloadAll_DeviceRecord runs.
        /// </summary>
        private void btnNewDownload_Click(object sender, EventArgs e) {
            if (dgvDev.RowCount <= 0) {
                MessageBox.Show("No device found for download punch", "Please check device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dt = new DataTable();
            DataTable dtSelectedRecords = new DataTable();
            dt = Dt_Device.DefaultView.ToTable().Copy();
            if (dt.Rows.Count > 0) {
                dt.DefaultView.RowFilter = "chk = 1";
                dtSelectedRecords = dt.DefaultView.ToTable();
            }
            else {
                return;
            }
            if (dtSelectedRecords.Rows.Count == 0) {
                MessageBox.Show("Please select at least one device for download attendance record", "Please select device....!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataTable dtSelectedRec = new DataTable();
            dtSelectedRec = dtSelectedRecords.Copy();
            Grid_Dataset();
            Fill_EmployeePunch();
            Fill_grid();
            // Keeps the first column of the device grid editable after the rebuild, so its cells
            // can still be changed.
            dgvDev.Columns[0].ReadOnly = false;

            DownloadAll_DeviceRecord(dtSelectedRec);
            this.Cursor = Cursors.Default;
            dgvDev.Refresh();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Resizes the image at Org and saves it as a JPEG at Des with the given quality. Errors
        /// are shown in a message box rather than thrown, so callers find out about a failure only
        /// by checking whether Des exists.
        /// </summary>
        public void Resize_Picture(string Org, string Des, int FinalWidth, int FinalHeight, int ImageQuality) {
            Bitmap NewBitMap = null, bm = null;
            Graphics cg = null;
            try {
                bm = new Bitmap(Org);
                int X, Y;
                // A zero height scales the height from the width, and a zero width scales the
                // width from the height. Integer division truncates the result. For example, a
                // 1200x1600 source with width 480 and height 0 gives 480x(1600*480/1200) =
                // 480x640.
                if (FinalHeight == 0 && FinalWidth != 0) {
                    X = FinalWidth;
                    Y = bm.Size.Height * X / bm.Size.Width;
                }
                else if (FinalHeight != 0 && FinalWidth == 0) {
                    Y = FinalHeight;
                    X = bm.Size.Width * Y / bm.Size.Height;
                }
                else {
                    // With both sizes set, the image is stretched to them with no regard to aspect
                    // ratio. With both set to zero, new Bitmap(0, 0) throws, and the catch reports
                    // the error.
                    X = FinalWidth;
                    Y = FinalHeight;
                }
                NewBitMap = new Bitmap(X, Y);
                cg = Graphics.FromImage(NewBitMap);
                cg.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                cg.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                cg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                cg.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                cg.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                cg.DrawImage(bm, 0, 0, X, Y);
                cg.Dispose();
                // The quality value goes to the encoder through a single EncoderParameter in slot
                // 0.
                System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
                System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, ImageQuality);
                ep.Param[0] = eParam;
                System.Drawing.Imaging.ImageCodecInfo[] arrayIci = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                for (int x = 0; x < arrayIci.Length; x++) {
                    // The save happens only for an encoder whose FormatDescription is "JPEG". If
                    // no encoder matches, nothing is written and no error is raised.
                    if (arrayIci[x].FormatDescription.Equals("JPEG")) {
                        NewBitMap.Save(Des, arrayIci[x], ep);
                    }
                }
                // These objects are disposed again in finally; a second Dispose on a Bitmap or
                // Graphics has no further effect.
                NewBitMap.Dispose();
                bm.Dispose();
            }
            catch (Exception e1) {
                // After the message the method returns normally, so the caller continues as if the
                // call had succeeded.
                MessageBox.Show(e1.Message.ToString());
            }
            finally {
                // Released on failure too, so the source file is not left locked.
                if (cg != null) cg.Dispose();
                if (NewBitMap != null) NewBitMap.Dispose();
                if (bm != null) bm.Dispose();
            }
        }

        /// <summary>
        /// Sends face images for every row in dtSelectedRec. For each row it takes a card number,
        /// makes a 480x640 JPEG copy of that employee's photo in sPath, and queues a
        /// WriteFeatureCode command with the image bytes on mAllocator for the given connector.
        /// </summary>
        private void EnrollUserFace(DataTable dtSelectedRec, ConnectorModel connector) {
            int enrollNumber;
            string imageSrc, destinationFile;
            foreach (DataRow dr in dtSelectedRec.Rows) {
                // A CardNo that is not a whole number in int range gives no enroll number, so its
                // face is skipped. Leading zeros are dropped, so "00123" looks for 123.jpg and
                // writes 123N.jpg.
                if (!Int32.TryParse(dr["CardNo"].ToString(), out enrollNumber)) continue;
                // Both the source photo and its resized copy live in sPath and are named after the
                // parsed enroll number.
                imageSrc = Path.Combine(sPath, enrollNumber + ".jpg");
                destinationFile = Path.Combine(sPath, enrollNumber + "N.jpg");
                if (File.Exists(destinationFile)) {
                    // A Bitmap left undisposed keeps its file locked until finalized. Collecting and running
                    // finalizers first lets the delete below succeed instead of failing on a
                    // sharing lock.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    FileInfo fi1 = new FileInfo(destinationFile);
                    fi1.Delete();
                }
                // The resized copy goes to a separate "N" file because Resize_Picture holds the
                // source open while it saves. If resizing fails, the old copy is already deleted
                // and Resize_Picture has shown why, so this employee's face is skipped.
                Resize_Picture(imageSrc, destinationFile, 480, 640, 96);
                if (!File.Exists(destinationFile)) continue;
                byte[] imageValue;
                // The whole resized file is loaded into memory and sent as one byte array in the
                // command parameter.
                imageValue = File.ReadAllBytes(destinationFile);
                // Each employee gets a new command detail from the same connector, so each image
                // travels as its own command.
                INCommandDetail detail = GetCommandDetail(connector);
                // The enroll number and the image bytes go into the parameter together with two
                // fixed values of 1.
                WriteFeatureCode_Parameter write_feature = new WriteFeatureCode_Parameter(enrollNumber, 1, 1, imageValue);
                WriteFeatureCode cmd_WriteFeatureCode = new WriteFeatureCode(detail, write_feature);
                mAllocator.AddCommand(cmd_WriteFeatureCode);
                detail.CommandCompleteEvent += (sdr, cmde) => {
                    WriteFeatureCode_Result result = cmde.Command.getResult() as WriteFeatureCode_Result;
                    if (result.Success) {
                    }
                };
            }
        }

        /// <summary>
        /// Builds a connector for one device from its IP address, port, serial number and password.
        /// It fills tcpDetail's server IP and port from this form's local IP box and port spinner,
        /// then queues a WriteTCPSetting command on mAllocator. The command is only queued here;
        /// its outcome is not awaited.
        /// </summary>
        private void UpdateServerInfo(TCPDetail tcpDetail, string IpAddress, int Port, string DevSno, string Pass) {
            ConnectorModel connector = new ConnectorModel();
            connector.RemoteIP = IpAddress;
            connector.RemotePort = Port;
            connector.SN = DevSno;
            connector.Password = Pass;
            INCommandDetail detail = GetCommandDetail(connector);
            tcpDetail.mServerIP = ComBox_LocalIP.Text.Trim();
            // Nub_LocalPort.Value is a decimal, and the cast to int drops any fractional part.
            tcpDetail.mServerPort = (int)Nub_LocalPort.Value;
            // The server address and mTCPPort are fixed values and are the same for every device
            // this is called for.
            tcpDetail.mServerAddr = "www.pc15.net";
            tcpDetail.mTCPPort = 1;
            var wrtTCPSetting = new WriteTCPSetting(detail, new WriteTCPSetting_Parameter(tcpDetail));
            mAllocator.AddCommand(wrtTCPSetting);
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose, then lets the base Form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
