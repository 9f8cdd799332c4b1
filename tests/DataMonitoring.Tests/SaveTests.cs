/*
 * NUnit tests for storing punches in Tran_DeviceAttRec through btnSave, and for the BulkInsert and
 * ErrorLog helpers. SetUp empties the table, so Saved counts only the rows that the current test
 * stored.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using NUnit.Framework;
using static DataMonitoring.UtilityLib;

namespace DataMonitoring.Tests
{
    public class SaveTests
    {
        [SetUp]
        public void EmptyAttendance()
        {
            oMvariable.ExecuteSQL("delete from Tran_DeviceAttRec");
        }

        private static int Saved()
        {
            return Convert.ToInt32(FormDriver.Query("select count(*) from Tran_DeviceAttRec").Rows[0][0]);
        }

        [Test]
        public void SaveStoresEachDownloadedPunchOnce()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Tick(1, 2);
                d.Click("btnPunchDownload");
                d.Pump(() => d.Table("Tbl_Punch").Rows.Count == 7 && d.Table("Tbl_Punch").Rows.Cast<DataRow>().All(r => r["Temperature"] != DBNull.Value));
                // Messages from the download are cleared so that only Save's box is compared.
                d.Messages.Clear();
                d.Click("btnSave");
                Assert.That(d.Messages, Is.EqualTo(new[] { "All Records Is Saved Successfully" }));
                // The punch whose employee could not be shown has no card or time and is not stored.
                Assert.That(Saved(), Is.EqualTo(6));
                DataRow row = FormDriver.Query("select Emp_id, Card_Number, Dev_Id, Att_PunchRecDate, Temperature, Punch_Img, dev_sno from Tran_DeviceAttRec where tran_id = 1 and Dev_Id = 'D02'").Rows[0];
                Assert.That(row.ItemArray, Is.EqualTo(new object[] { 3, "1003", "D02", new DateTime(2026, 12, 10, 18, 2, 11), 36.2, new byte[] { 0x30, 0x78 }, "FT0000000000002" }));

                // A second save leaves the count at 6, so punches already stored are not added
                // again.
                d.Click("btnSave");
                Assert.That(Saved(), Is.EqualTo(6));
            }
        }

        [Test]
        public void SaveWithNothingDownloadedStoresNothing()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Click("btnSave");
                // With nothing downloaded, Save opens no message box and stores no row.
                Assert.That(d.Messages, Is.Empty);
                Assert.That(Saved(), Is.EqualTo(0));
            }
        }

        [Test]
        public void BulkInsertStoresEveryRowWithItsValuesAndNulls()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Card_Number", typeof(string));
            table.Columns.Add("Temperature", typeof(double));
            table.Rows.Add("it's", 36.6);
            // The apostrophe in "it's" and the all-null row must both round-trip; the null row
            // reads "/" and sorts first.
            table.Rows.Add(null, null);
            Assert.That(oMvariable.BulkInsert(ref table, "Tran_DeviceAttRec", "SQL", ""), Is.EqualTo(2));
            DataTable stored = FormDriver.Query("select Card_Number, Temperature from Tran_DeviceAttRec order by Card_Number");
            Assert.That(stored.Rows.Cast<DataRow>().Select(r => r[0] + "/" + r[1]), Is.EqualTo(new[] { "/", "it's/36.6" }));
            // An unknown table name must throw.
            Assert.That(() => oMvariable.BulkInsert(ref table, "No_Such_Table", "SQL", ""), Throws.Exception);
        }

        [Test]
        public void ErrorLogAppendsADatedLine()
        {
            string log = Path.Combine(Path.GetTempPath(), "DataMonitoringErrorLog.txt");
            File.Delete(log);
            oMvariable.ErrorLog(log, "first");
            oMvariable.ErrorLog(log, "second");
            // Each call adds one line of the form yyyy-MM-dd HH:mm:ss, then " : ", then the text.
            Assert.That(File.ReadAllLines(log), Has.Length.EqualTo(2).And.Some.Match(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d : second$"));
        }
    }
}
