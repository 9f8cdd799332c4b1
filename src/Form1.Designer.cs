namespace DataMonitoring
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tpDownload = new System.Windows.Forms.TabPage();
            this.tpEnroll = new System.Windows.Forms.TabPage();
            this.tpAdmin = new System.Windows.Forms.TabPage();
            this.tpSetting = new System.Windows.Forms.TabPage();
            this.dgvDev = new System.Windows.Forms.DataGridView();
            this.dgvEmp = new System.Windows.Forms.DataGridView();
            this.dgvPunch = new System.Windows.Forms.DataGridView();
            this.dgvAdmin = new System.Windows.Forms.DataGridView();
            this.dgvOther = new System.Windows.Forms.DataGridView();
            this.colDevChk = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colEmpChk = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.btnPunchDownload = new System.Windows.Forms.Button();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnNewDownload = new System.Windows.Forms.Button();
            this.btnPunchSave = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnPhotoDown = new System.Windows.Forms.Button();
            this.btnTempDown = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnFillEmp = new System.Windows.Forms.Button();
            this.btnEnrollUser = new System.Windows.Forms.Button();
            this.btnDownloadAdmin = new System.Windows.Forms.Button();
            this.btnReadTime = new System.Windows.Forms.Button();
            this.btnWriteTime = new System.Windows.Forms.Button();
            this.btnReadTempParam = new System.Windows.Forms.Button();
            this.btnWriteTempParam = new System.Windows.Forms.Button();
            this.btnReadTempValue = new System.Windows.Forms.Button();
            this.btnWriteTempValue = new System.Windows.Forms.Button();
            this.btnUpdateServer = new System.Windows.Forms.Button();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.chkEmp = new System.Windows.Forms.CheckBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.cbSysTime = new System.Windows.Forms.CheckBox();
            this.dtpDtTime = new System.Windows.Forms.DateTimePicker();
            this.cboTempParam = new System.Windows.Forms.ComboBox();
            this.lblLocalIP = new System.Windows.Forms.Label();
            this.ComBox_LocalIP = new System.Windows.Forms.ComboBox();
            this.lblLocalPort = new System.Windows.Forms.Label();
            this.Nub_LocalPort = new System.Windows.Forms.NumericUpDown();
            this.lblResultMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // tabMain
            this.tabMain.Location = new System.Drawing.Point(12, 244);
            this.tabMain.Size = new System.Drawing.Size(976, 434);
            this.tabMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // tpDownload
            this.tpDownload.Text = "Download";
            // tpEnroll
            this.tpEnroll.Text = "Enroll";
            // tpAdmin
            this.tpAdmin.Text = "Admin";
            // tpSetting
            this.tpSetting.Text = "Setting";
            // tpEnroll
            this.tpEnroll.Click += new System.EventHandler(this.tpEnroll_Click);
            // colDevChk
            this.colDevChk.Name = "chk";
            this.colDevChk.DataPropertyName = "chk";
            this.colDevChk.HeaderText = "";
            this.colDevChk.Width = 30;
            // colEmpChk
            this.colEmpChk.Name = "chk";
            this.colEmpChk.DataPropertyName = "chk";
            this.colEmpChk.HeaderText = "";
            this.colEmpChk.Width = 30;
            // dgvDev
            this.dgvDev.Location = new System.Drawing.Point(12, 32);
            this.dgvDev.Size = new System.Drawing.Size(560, 200);
            this.dgvDev.AllowUserToAddRows = false;
            this.dgvDev.AllowUserToDeleteRows = false;
            this.dgvDev.Columns.Add(this.colDevChk);
            // dgvEmp
            this.dgvEmp.Location = new System.Drawing.Point(584, 32);
            this.dgvEmp.Size = new System.Drawing.Size(404, 200);
            this.dgvEmp.AllowUserToAddRows = false;
            this.dgvEmp.AllowUserToDeleteRows = false;
            this.dgvEmp.Columns.Add(this.colEmpChk);
            // dgvPunch
            this.dgvPunch.Location = new System.Drawing.Point(8, 40);
            this.dgvPunch.Size = new System.Drawing.Size(952, 360);
            this.dgvPunch.AllowUserToAddRows = false;
            this.dgvPunch.AllowUserToDeleteRows = false;
            this.dgvPunch.ReadOnly = true;
            // dgvAdmin
            this.dgvAdmin.Location = new System.Drawing.Point(8, 40);
            this.dgvAdmin.Size = new System.Drawing.Size(952, 360);
            this.dgvAdmin.AllowUserToAddRows = false;
            this.dgvAdmin.AllowUserToDeleteRows = false;
            this.dgvAdmin.ReadOnly = true;
            // dgvOther
            this.dgvOther.Location = new System.Drawing.Point(8, 136);
            this.dgvOther.Size = new System.Drawing.Size(952, 264);
            this.dgvOther.AllowUserToAddRows = false;
            this.dgvOther.AllowUserToDeleteRows = false;
            this.dgvOther.ReadOnly = true;
            // btnPunchDownload
            this.btnPunchDownload.Location = new System.Drawing.Point(8, 8);
            this.btnPunchDownload.Size = new System.Drawing.Size(116, 26);
            this.btnPunchDownload.Text = "Punch Download";
            this.btnPunchDownload.Click += new System.EventHandler(this.btnPunchDownload_Click);
            // btnDownload
            this.btnDownload.Location = new System.Drawing.Point(128, 8);
            this.btnDownload.Size = new System.Drawing.Size(116, 26);
            this.btnDownload.Text = "Download";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // btnNewDownload
            this.btnNewDownload.Location = new System.Drawing.Point(248, 8);
            this.btnNewDownload.Size = new System.Drawing.Size(116, 26);
            this.btnNewDownload.Text = "New Download";
            this.btnNewDownload.Click += new System.EventHandler(this.btnNewDownload_Click);
            // btnPunchSave
            this.btnPunchSave.Location = new System.Drawing.Point(368, 8);
            this.btnPunchSave.Size = new System.Drawing.Size(116, 26);
            this.btnPunchSave.Text = "Punch Save";
            this.btnPunchSave.Click += new System.EventHandler(this.btnPunchSave_Click);
            // btnSave
            this.btnSave.Location = new System.Drawing.Point(488, 8);
            this.btnSave.Size = new System.Drawing.Size(116, 26);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // btnPhotoDown
            this.btnPhotoDown.Location = new System.Drawing.Point(608, 8);
            this.btnPhotoDown.Size = new System.Drawing.Size(116, 26);
            this.btnPhotoDown.Text = "Photo";
            this.btnPhotoDown.Click += new System.EventHandler(this.btnPhotoDown_Click);
            // btnTempDown
            this.btnTempDown.Location = new System.Drawing.Point(728, 8);
            this.btnTempDown.Size = new System.Drawing.Size(116, 26);
            this.btnTempDown.Text = "Temp";
            this.btnTempDown.Click += new System.EventHandler(this.btnTempDown_Click);
            // btnBrowse
            this.btnBrowse.Location = new System.Drawing.Point(488, 8);
            this.btnBrowse.Size = new System.Drawing.Size(116, 26);
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // btnFillEmp
            this.btnFillEmp.Location = new System.Drawing.Point(608, 8);
            this.btnFillEmp.Size = new System.Drawing.Size(116, 26);
            this.btnFillEmp.Text = "Fill";
            this.btnFillEmp.Click += new System.EventHandler(this.btnFillEmp_Click);
            // btnEnrollUser
            this.btnEnrollUser.Location = new System.Drawing.Point(728, 8);
            this.btnEnrollUser.Size = new System.Drawing.Size(116, 26);
            this.btnEnrollUser.Text = "Enroll";
            this.btnEnrollUser.Click += new System.EventHandler(this.btnEnrollUser_Click);
            // btnDownloadAdmin
            this.btnDownloadAdmin.Location = new System.Drawing.Point(8, 8);
            this.btnDownloadAdmin.Size = new System.Drawing.Size(116, 26);
            this.btnDownloadAdmin.Text = "Download Admin";
            this.btnDownloadAdmin.Click += new System.EventHandler(this.btnDownloadAdmin_Click);
            // btnReadTime
            this.btnReadTime.Location = new System.Drawing.Point(8, 8);
            this.btnReadTime.Size = new System.Drawing.Size(116, 26);
            this.btnReadTime.Text = "Read Time";
            this.btnReadTime.Click += new System.EventHandler(this.btnReadTime_Click);
            // btnWriteTime
            this.btnWriteTime.Location = new System.Drawing.Point(128, 8);
            this.btnWriteTime.Size = new System.Drawing.Size(116, 26);
            this.btnWriteTime.Text = "Write Time";
            this.btnWriteTime.Click += new System.EventHandler(this.btnWriteTime_Click);
            // btnReadTempParam
            this.btnReadTempParam.Location = new System.Drawing.Point(8, 40);
            this.btnReadTempParam.Size = new System.Drawing.Size(116, 26);
            this.btnReadTempParam.Text = "Read Temp Format";
            this.btnReadTempParam.Click += new System.EventHandler(this.btnReadTempParam_Click);
            // btnWriteTempParam
            this.btnWriteTempParam.Location = new System.Drawing.Point(128, 40);
            this.btnWriteTempParam.Size = new System.Drawing.Size(116, 26);
            this.btnWriteTempParam.Text = "Write Temp Format";
            this.btnWriteTempParam.Click += new System.EventHandler(this.btnWriteTempParam_Click);
            // btnReadTempValue
            this.btnReadTempValue.Location = new System.Drawing.Point(8, 72);
            this.btnReadTempValue.Size = new System.Drawing.Size(116, 26);
            this.btnReadTempValue.Text = "Read Temp Value";
            this.btnReadTempValue.Click += new System.EventHandler(this.btnReadTempValue_Click);
            // btnWriteTempValue
            this.btnWriteTempValue.Location = new System.Drawing.Point(128, 72);
            this.btnWriteTempValue.Size = new System.Drawing.Size(116, 26);
            this.btnWriteTempValue.Text = "Write Temp Value";
            this.btnWriteTempValue.Click += new System.EventHandler(this.btnWriteTempValue_Click);
            // btnUpdateServer
            this.btnUpdateServer.Location = new System.Drawing.Point(500, 104);
            this.btnUpdateServer.Size = new System.Drawing.Size(116, 26);
            this.btnUpdateServer.Text = "Update Server";
            this.btnUpdateServer.Click += new System.EventHandler(this.btnUpdateServer_Click);
            // chkAll
            this.chkAll.Location = new System.Drawing.Point(12, 8);
            this.chkAll.AutoSize = true;
            this.chkAll.Text = "All devices";
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // chkEmp
            this.chkEmp.Location = new System.Drawing.Point(584, 8);
            this.chkEmp.AutoSize = true;
            this.chkEmp.Text = "All employees";
            this.chkEmp.CheckedChanged += new System.EventHandler(this.chkEmp_CheckedChanged);
            // lblMessage
            this.lblMessage.Location = new System.Drawing.Point(12, 682);
            this.lblMessage.Size = new System.Drawing.Size(976, 20);
            this.lblMessage.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // txtFolderPath
            this.txtFolderPath.Location = new System.Drawing.Point(8, 10);
            this.txtFolderPath.Size = new System.Drawing.Size(472, 22);
            this.txtFolderPath.ReadOnly = true;
            // cbSysTime
            this.cbSysTime.Location = new System.Drawing.Point(248, 12);
            this.cbSysTime.AutoSize = true;
            this.cbSysTime.Checked = true;
            this.cbSysTime.Text = "System time";
            // dtpDtTime
            this.dtpDtTime.Location = new System.Drawing.Point(368, 10);
            this.dtpDtTime.Size = new System.Drawing.Size(200, 22);
            this.dtpDtTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDtTime.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            // cboTempParam
            this.cboTempParam.Location = new System.Drawing.Point(248, 42);
            this.cboTempParam.Size = new System.Drawing.Size(120, 22);
            this.cboTempParam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTempParam.Items.AddRange(new object[] { "Disable", "Celsius", "Fahrenheit" });
            // lblLocalIP
            this.lblLocalIP.Location = new System.Drawing.Point(8, 110);
            this.lblLocalIP.AutoSize = true;
            this.lblLocalIP.Text = "Server IP";
            // ComBox_LocalIP
            this.ComBox_LocalIP.Location = new System.Drawing.Point(80, 106);
            this.ComBox_LocalIP.Size = new System.Drawing.Size(160, 22);
            // lblLocalPort
            this.lblLocalPort.Location = new System.Drawing.Point(256, 110);
            this.lblLocalPort.AutoSize = true;
            this.lblLocalPort.Text = "Port";
            // Nub_LocalPort
            this.Nub_LocalPort.Location = new System.Drawing.Point(300, 106);
            this.Nub_LocalPort.Size = new System.Drawing.Size(100, 22);
            this.Nub_LocalPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            // lblResultMsg
            this.lblResultMsg.Location = new System.Drawing.Point(500, 44);
            this.lblResultMsg.Size = new System.Drawing.Size(440, 20);
            //
            // Form1
            //
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.dgvDev);
            this.Controls.Add(this.dgvEmp);
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.chkEmp);
            this.Controls.Add(this.lblMessage);
            this.tabMain.Controls.Add(this.tpDownload);
            this.tabMain.Controls.Add(this.tpEnroll);
            this.tabMain.Controls.Add(this.tpAdmin);
            this.tabMain.Controls.Add(this.tpSetting);
            this.tpDownload.Controls.Add(this.dgvPunch);
            this.tpDownload.Controls.Add(this.btnPunchDownload);
            this.tpDownload.Controls.Add(this.btnDownload);
            this.tpDownload.Controls.Add(this.btnNewDownload);
            this.tpDownload.Controls.Add(this.btnPunchSave);
            this.tpDownload.Controls.Add(this.btnSave);
            this.tpDownload.Controls.Add(this.btnPhotoDown);
            this.tpDownload.Controls.Add(this.btnTempDown);
            this.tpAdmin.Controls.Add(this.dgvAdmin);
            this.tpAdmin.Controls.Add(this.btnDownloadAdmin);
            this.tpSetting.Controls.Add(this.dgvOther);
            this.tpSetting.Controls.Add(this.btnReadTime);
            this.tpSetting.Controls.Add(this.btnWriteTime);
            this.tpSetting.Controls.Add(this.btnReadTempParam);
            this.tpSetting.Controls.Add(this.btnWriteTempParam);
            this.tpSetting.Controls.Add(this.btnReadTempValue);
            this.tpSetting.Controls.Add(this.btnWriteTempValue);
            this.tpSetting.Controls.Add(this.btnUpdateServer);
            this.tpSetting.Controls.Add(this.cbSysTime);
            this.tpSetting.Controls.Add(this.dtpDtTime);
            this.tpSetting.Controls.Add(this.cboTempParam);
            this.tpSetting.Controls.Add(this.lblLocalIP);
            this.tpSetting.Controls.Add(this.ComBox_LocalIP);
            this.tpSetting.Controls.Add(this.lblLocalPort);
            this.tpSetting.Controls.Add(this.Nub_LocalPort);
            this.tpSetting.Controls.Add(this.lblResultMsg);
            this.tpEnroll.Controls.Add(this.btnBrowse);
            this.tpEnroll.Controls.Add(this.btnFillEmp);
            this.tpEnroll.Controls.Add(this.btnEnrollUser);
            this.tpEnroll.Controls.Add(this.txtFolderPath);
            this.ClientSize = new System.Drawing.Size(1000, 710);
            this.Name = "Form1";
            this.Text = "Data Monitoring";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.TabPage tpDownload;
        private System.Windows.Forms.TabPage tpEnroll;
        private System.Windows.Forms.TabPage tpAdmin;
        private System.Windows.Forms.TabPage tpSetting;
        private System.Windows.Forms.DataGridView dgvDev;
        private System.Windows.Forms.DataGridView dgvEmp;
        private System.Windows.Forms.DataGridView dgvPunch;
        private System.Windows.Forms.DataGridView dgvAdmin;
        private System.Windows.Forms.DataGridView dgvOther;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDevChk;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEmpChk;
        private System.Windows.Forms.Button btnPunchDownload;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnNewDownload;
        private System.Windows.Forms.Button btnPunchSave;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnPhotoDown;
        private System.Windows.Forms.Button btnTempDown;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnFillEmp;
        private System.Windows.Forms.Button btnEnrollUser;
        private System.Windows.Forms.Button btnDownloadAdmin;
        private System.Windows.Forms.Button btnReadTime;
        private System.Windows.Forms.Button btnWriteTime;
        private System.Windows.Forms.Button btnReadTempParam;
        private System.Windows.Forms.Button btnWriteTempParam;
        private System.Windows.Forms.Button btnReadTempValue;
        private System.Windows.Forms.Button btnWriteTempValue;
        private System.Windows.Forms.Button btnUpdateServer;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.CheckBox chkEmp;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TextBox txtFolderPath;
        private System.Windows.Forms.CheckBox cbSysTime;
        private System.Windows.Forms.DateTimePicker dtpDtTime;
        private System.Windows.Forms.ComboBox cboTempParam;
        private System.Windows.Forms.Label lblLocalIP;
        private System.Windows.Forms.ComboBox ComBox_LocalIP;
        private System.Windows.Forms.Label lblLocalPort;
        private System.Windows.Forms.NumericUpDown Nub_LocalPort;
        private System.Windows.Forms.Label lblResultMsg;
    }
}
