/*
 * NUnit tests for enrolling employees onto terminals through Form1. SetUp writes blank JPEG photos
 * named by card number into a temporary folder. Fill has FormDriver answer the folder dialog with
 * that folder and then fill the employee grid; TickEmployees picks rows by card. The tests then
 * check the Persons and Files of the terminal objects found by serial, the message boxes, and a
 * file listing refused cards.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DoNetDrive.Core;
using NUnit.Framework;
using static DataMonitoring.UtilityLib;

namespace DataMonitoring.Tests
{
    public class EnrollTests
    {
        private const string T1 = "FT0000000000001", T2 = "FT0000000000002";
        private string folder;

        [SetUp]
        public void PhotoFolder()
        {
            folder = Path.Combine(Path.GetTempPath(), "DataMonitoringPhotos");
            Directory.CreateDirectory(folder);
            // Card 1003 gets no photo, which makes the missing-photo case; the "0" photo serves
            // the refused-card test.
            foreach (string card in new[] { "1001", "1002", "1004", "0" })
            {
                // The photo is 120 by 90, yet the enrolled face must be 480 by 640, so the test
                // also checks resizing; the bitmap is disposed once it is saved.
                using (Bitmap photo = new Bitmap(120, 90))
                    photo.Save(Path.Combine(folder, card + ".jpg"), ImageFormat.Jpeg);
            }
        }

        /// <summary>Browse to the photo folder and fill the employees, as a user does before enrolling.</summary>
        private FormDriver Fill()
        {
            // Folder is set before btnBrowse so that AnswerDialogs can put it into the folder
            // dialog.
            FormDriver d = new FormDriver { Folder = folder };
            d.Click("btnBrowse");
            Assert.That(d.Get<TextBox>("txtFolderPath").Text, Is.EqualTo(folder));
            d.Click("btnFillEmp");
            Assert.That(d.Get<Button>("btnEnrollUser").Enabled, Is.True);
            return d;
        }

        private static void TickEmployees(FormDriver d, params string[] cards)
        {
            foreach (DataGridViewRow row in d.Get<DataGridView>("dgvEmp").Rows)
                row.Cells["chk"].Value = cards.Contains(row.Cells["CardNo"].Value.ToString()) ? 1 : 0;
            d.Get<DataSet>("Ds_EnrollEmp").Tables[0].AcceptChanges();
        }

        [Test]
        public void EnrollSendsTheTickedEmployeesAndTheirFacesToTheTickedTerminal()
        {
            // T1's person count is taken first so the test can prove that nothing reached the
            // unticked terminal.
            int before = FormDriver.Device(T1).Persons.Count;
            using (FormDriver d = Fill())
            {
                TickEmployees(d, "1001", "1002");
                d.Tick(2);
                d.Click("btnEnrollUser");
                // Face files are keyed by (card, 1), and the wait lasts until both faces have
                // arrived.
                d.Pump(() => FormDriver.Device(T2).Files.ContainsKey(Tuple.Create(1001, 1)) && FormDriver.Device(T2).Files.ContainsKey(Tuple.Create(1002, 1)));
                Assert.That(d.Messages, Is.EqualTo(new[] { "Operation Successfully" }));
            }
            Terminal terminal = FormDriver.Device(T2);
            var person = terminal.Persons[1001];
            // Besides the employee data, a fixed password of FFFFFFFF and an expiry of 30 December
            // 2099 23:59:59 are expected.
            Assert.That(new object[] { person.PName, person.CardData, person.PCode, person.Dept, person.Password, person.Expiry },
                Is.EqualTo(new object[] { "Asha Rao", 1001UL, "1001", "Accounts", "FFFFFFFF", new DateTime(2099, 12, 30, 23, 59, 59) }));
            Assert.That(terminal.Persons[1002].PName, Is.EqualTo("Ravi Kumar"));
            using (Image face = Image.FromStream(new MemoryStream(terminal.Files[Tuple.Create(1002, 1)])))
            {
                Assert.That(face.Size, Is.EqualTo(new Size(480, 640)));
                Assert.That(face.RawFormat, Is.EqualTo(ImageFormat.Jpeg));
            }
            Assert.That(FormDriver.Device(T1).Persons.Count, Is.EqualTo(before));
        }

        [Test]
        public void AnEmployeeTheTerminalRefusesIsWrittenToTheFailureFile()
        {
            string failures = Path.Combine(Application.StartupPath, "上传失败的卡号Card number failed to upload.txt");
            // The file is deleted first, so the File.Exists wait only ends on this run's write.
            File.Delete(failures);
            using (FormDriver d = Fill())
            {
                TickEmployees(d, "0");
                d.Tick(2);
                d.Click("btnEnrollUser");
                d.Pump(() => File.Exists(failures));
            }
            Assert.That(File.ReadAllText(failures), Is.EqualTo("00000000000000000000(0x000000000000000000)"));
            Assert.That(FormDriver.Device(T2).Persons.ContainsKey(0), Is.False);
        }

        [Test]
        public void AnEmployeeWithNoPhotoOrAnInvalidCardIsSkippedAndTheOthersAreEnrolled()
        {
            // Card 9876543210 is larger than uint's maximum of 4294967295, the type of the Persons
            // keys.
            oMvariable.ExecuteSQL("insert into employees (employee_id, employee_code, card_no, employee_fname, branch_id, department_id, designation_id, category_id, comp_id, dev_admin, shift_id) values (9, '40', '9876543210', 'Long', 2, 1, 3, 2, 1, 0, 2)");
            try
            {
                using (FormDriver d = Fill())
                {
                    // 1003 has no photo; 9876543210 is past the range of a terminal's user code.
                    TickEmployees(d, "1003", "1004", "9876543210");
                    d.Tick(2);
                    d.Click("btnEnrollUser");
                    d.Pump(() => FormDriver.Device(T2).Files.ContainsKey(Tuple.Create(1004, 1)));
                    d.Settle();
                    Assert.That(d.Messages, Has.Count.EqualTo(3));
                    // Only the first and last of the three messages are fixed; the middle one is
                    // not checked.
                    Assert.That(new[] { d.Messages[0], d.Messages[2] }, Is.EqualTo(new[] { "Invalid card number！", "Operation Successfully" }));
                }
                // Both 1003 and 1004 must be among T2's persons, while the wait above needed only
                // 1004's face.
                Assert.That(new uint[] { 1003, 1004 }, Is.SubsetOf(FormDriver.Device(T2).Persons.Keys));
            }
            finally
            {
                oMvariable.ExecuteSQL("delete from employees where employee_id = 9");
            }
        }

        [Test]
        public void EachGuardShowsItsMessageAndSendsNothing()
        {
            int held = FormDriver.Device(T2).Persons.Count;
            using (FormDriver d = new FormDriver())
            {
                // The handler is called directly on a fresh form with no folder chosen; that
                // driver's messages are never checked, so the call must only not throw.
                typeof(Form1).GetMethod("btnEnrollUser_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d.Form, new object[] { null, EventArgs.Empty });
            }
            using (FormDriver d = Fill())
            {
                // A marker message separates the boxes that come before from the two guard
                // messages that follow.
                d.Messages.Add("(folder chosen)");
                TickEmployees(d, "1003");
                d.Click("btnEnrollUser");
                // The first click ran with no device ticked; now a device is ticked and no
                // employee, which triggers the second guard.
                d.Tick(2);
                TickEmployees(d);
                d.Click("btnEnrollUser");
                d.Settle();
                Assert.That(d.Messages, Is.EqualTo(new[] { "(folder chosen)", "Please select at least one device for download attendance record", "Please select at least one employee to enroll in device" }));
            }
            Assert.That(FormDriver.Device(T2).Persons.Count, Is.EqualTo(held));
        }
    }
}
