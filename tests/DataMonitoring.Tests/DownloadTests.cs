/*
 * NUnit tests that drive Form1 through a FormDriver, each test creating and disposing its own. A
 * test ticks device rows by Dev_Id, presses a download, photo or temperature button, and pumps
 * events until the grid tables hold the expected rows. It then compares those rows, the captured
 * message box texts and the error log against the sample terminals T1 and T2. Employees added for
 * a single test are deleted again in a finally block.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using static DataMonitoring.UtilityLib;

namespace DataMonitoring.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// These are the serial numbers of the two sample terminals; downloaded rows name their
        /// terminal by this value in dev_sno.
        /// </summary>
        private const string T1 = "FT0000000000001", T2 = "FT0000000000002";

        /// <summary>Presses the button and pumps until each punch row has its temperature.</summary>
        private static DataTable Download(FormDriver d, string button, int rows)
        {
            d.Click(button);
            // The wait needs the row count and a Temperature in every row, so no assertion runs
            // while a row is still partly filled.
            d.Pump(() => d.Table("Tbl_Punch").Rows.Count == rows && d.Table("Tbl_Punch").Rows.Cast<DataRow>().All(r => r["Temperature"] != DBNull.Value));
            // A further second of pumping lets message boxes that open after the last row reach
            // d.Messages before they are compared.
            d.Settle();
            return d.Table("Tbl_Punch");
        }

        private static string[] Punches(DataTable punch)
        {
            // Five columns are joined with "/"; DBNull turns into an empty string, so a row with
            // only a temperature reads "////36.4", and a full row reads, for example,
            // FT0000000000001/1/D01/1001/36.5.
            return punch.Rows.Cast<DataRow>().Select(r => r["dev_sno"] + "/" + r["tran_id"] + "/" + r["Dev_Id"] + "/" + r["Card_Number"] + "/" + r["Temperature"]).ToArray();
        }

        [Test]
        public void PunchDownloadListsEachRecordOfTheTickedOnlineTerminalsWithItsEmployeeAndTemperature()
        {
            using (FormDriver d = new FormDriver())
            {
                // Devices 1, 2 and 3 are ticked, but the expected seven rows come only from T1
                // (four) and T2 (three).
                d.Tick(1, 2, 3);
                DataTable punch = Download(d, "btnPunchDownload", 7);
                Assert.That(Punches(punch), Is.EqualTo(new[] {
                    T1 + "/1/D01/1001/36.5", T1 + "/2/D01/1002/36.8", T1 + "/3/D01/9999/37.1", "////36.4",
                    T2 + "/1/D02/1003/36.2", T2 + "/2/D02/1001/36.6", T2 + "/3/D02/1002/36.9" }));
                // The rows of Tbl_EmpPunch follow the punch rows in order, so emp[2] belongs to
                // the punch with card 9999.
                DataRow[] emp = d.Table("Tbl_EmpPunch").Rows.Cast<DataRow>().ToArray();
                // Pay period from the category's start day 21: before the 21st it began last month.
                Assert.That(emp[0].ItemArray, Is.EqualTo(new object[] { "7", "1001", "Asha Rao", "Head Office", "Accounts", "Clerk", new DateTime(2026, 12, 10, 9, 1, 5), new DateTime(2026, 11, 21), new DateTime(2026, 12, 20) }));
                // emp[5] is T2's second punch (card 1001), and its period runs from 21 December
                // 2026 to 20 January 2027, across the year end.
                Assert.That(emp[5]["dt_start"], Is.EqualTo(new DateTime(2026, 12, 21)));
                Assert.That(emp[5]["dt_end"], Is.EqualTo(new DateTime(2027, 1, 20)));
                // Card 1002's period begins on 1 December, unlike the day-21 periods of card 1001.
                Assert.That(emp[1]["dt_start"], Is.EqualTo(new DateTime(2026, 12, 1)));
                // A card that no employee holds still gives a row, with NA names.
                Assert.That(emp[2]["Employee_Name"], Is.EqualTo("NA"));
                // The unknown card 9999 gets Emp_id 0.
                Assert.That(punch.Rows[2]["Emp_id"], Is.EqualTo(0));
                // Row 4 is T2's first punch, and it carries Dev_Location 2.
                Assert.That(punch.Rows[4]["Dev_Location"], Is.EqualTo(2));
                // The employee with no category has no start day: PrintTransactionList reports it.
                Assert.That(d.Messages, Has.Count.EqualTo(1));
            }
        }

        [Test]
        public void DownloadReadsOnlyTheTickedTerminals()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Tick(2);
                DataTable punch = Download(d, "btnDownload", 3);
                // Only device 2 is ticked, so all three rows must carry T2's serial, and exactly
                // one "Record Download" box opens.
                Assert.That(punch.Rows.Cast<DataRow>().Select(r => r["dev_sno"]), Is.All.EqualTo(T2));
                Assert.That(d.Messages, Is.EqualTo(new[] { "Record Download" }));
            }
        }

        [Test]
        public void NewDownloadFindsAnEmployeeAddedAfterStart()
        {
            using (FormDriver d = new FormDriver())
            {
                // Employee 9 takes card 9999 after the form has loaded; row 2 of T1 gave NA and
                // Emp_id 0 in the first test, so finding it here shows btnNewDownload reads the
                // employees again. The finally block removes the row so the other tests keep the
                // sample set.
                oMvariable.ExecuteSQL("insert into employees (employee_id, employee_code, card_no, employee_fname, branch_id, department_id, designation_id, category_id, comp_id, dev_admin, shift_id) values (9, '40', '9999', 'Guest', 2, 1, 3, 2, 1, 0, 2)");
                try
                {
                    d.Tick(1);
                    Download(d, "btnNewDownload", 4);
                    Assert.That(d.Table("Tbl_EmpPunch").Rows[2]["Employee_Code"], Is.EqualTo("40"));
                    Assert.That(d.Table("Tbl_Punch").Rows[2]["Emp_id"], Is.EqualTo(9));
                }
                finally
                {
                    oMvariable.ExecuteSQL("delete from employees where employee_id = 9");
                }
            }
        }

        [Test]
        public void DownloadWithNoDeviceTickedQueuesNothing()
        {
            using (FormDriver d = new FormDriver())
            {
                // Each of the three buttons is pressed with nothing ticked; there is no condition
                // to pump for, so Settle waits a fixed time and then expects three identical
                // messages.
                foreach (string button in new[] { "btnPunchDownload", "btnDownload", "btnNewDownload" })
                    d.Click(button);
                d.Settle();
                Assert.That(d.Messages, Is.EqualTo(Enumerable.Repeat("Please select at least one device for download attendance record", 3)));
                Assert.That(d.Table("Tbl_Punch").Rows, Is.Empty);
            }
        }

        [Test]
        public void PhotoReadsTheRecordPhotoOfEachPunchRow()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Tick(2);
                Download(d, "btnPunchDownload", 3);
                d.Click("btnPhotoDown");
                DataTable image = d.Table("Tbl_Image");
                // The wait is for three non-null photos, and the other three rows stay DBNull.
                d.Pump(() => image.Rows.Cast<DataRow>().Count(r => r["Punch_Img"] != DBNull.Value) == 3);
                d.Settle();
                Assert.That(d.Messages, Is.EqualTo(new[] { "Success", "Success", "Success" }));
                // Every punch row is read on each online terminal, by its serial number.
                Assert.That(image.Rows.Cast<DataRow>().Select(r => r["tran_id"]), Is.EqualTo(new[] { 1, 2, 3, 1, 2, 3 }));
                // Each photo expected is the terminal file keyed by (tran_id, 3); a pair the
                // terminal does not hold must leave DBNull.
                Assert.That(image.Rows.Cast<DataRow>().Select(r => r["Punch_Img"]), Is.EqualTo(new object[] {
                    FormDriver.Device(T1).Files[Tuple.Create(1, 3)], FormDriver.Device(T1).Files[Tuple.Create(2, 3)], DBNull.Value,
                    FormDriver.Device(T2).Files[Tuple.Create(1, 3)], DBNull.Value, DBNull.Value }));
            }
        }

        [Test]
        public void TempListsEveryBodyTemperatureRecordWithItsOwnTerminal()
        {
            using (FormDriver d = new FormDriver())
            {
                // Rows reach the table on the form's thread only.
                var threads = new System.Collections.Generic.List<int>();
                // This records the managed thread of every row change in Tbl_Temp.
                d.Table("Tbl_Temp").RowChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
                // The first terminal answers only once every command is queued.
                lock (FormDriver.Device(T1))
                    d.Click("btnTempDown");
                // The wait is for one "Success" per terminal, two in all.
                d.Pump(() => d.Messages.Count(m => m == "Success") == 2);
                DataTable temp = d.Table("Tbl_Temp");
                Assert.That(temp.Rows.Cast<DataRow>().Select(r => r["dev_sno"] + "/" + r["tran_id"] + "/" + r["Temperature"]), Is.EqualTo(new[] {
                    T1 + "/1/36.5", T1 + "/2/36.8", T1 + "/3/37.1", T1 + "/4/36.4", T2 + "/1/36.2", T2 + "/2/36.6", T2 + "/3/36.9" }));
                Assert.That(d.Get<DataGridView>("dgvPunch").DataSource, Is.SameAs(temp));
                // All seven row changes must have run on the test thread, which created the form.
                Assert.That(threads, Has.Count.EqualTo(7).And.All.EqualTo(Thread.CurrentThread.ManagedThreadId));
            }
        }

        [Test]
        public void AFailureWhileShowingAPunchIsAppendedToTheErrorLog()
        {
            string log = Path.Combine(oMvariable.G_AplPath, "ErrorLog", "ErrorLog.txt");
            // The log file outlives each test, so the test counts its lines first and expects
            // exactly one more line after a T1 download, which includes the row that has only a
            // temperature.
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            using (FormDriver d = new FormDriver())
            {
                d.Tick(1);
                Download(d, "btnPunchDownload", 4);
            }
            Assert.That(File.ReadAllLines(log), Has.Length.EqualTo(before + 1));
        }
    }
}
