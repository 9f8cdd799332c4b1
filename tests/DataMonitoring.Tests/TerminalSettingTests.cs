/*
 * Runs each terminal command button against device objects that FormDriver.Device returns for a
 * serial number. A test first sets up device state, such as persons or a clock offset, and then
 * opens the form. It ticks devices, clicks a button, and checks either those device objects or the
 * Dt_Admin and Dt_Other tables. Results arrive after the click, so tests Pump until a table
 * reaches the expected row count and Settle before they read it. The Other helper does this wait
 * for Dt_Other and flattens each row to a "DeviceName/SerialNo/Result" string.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace DataMonitoring.Tests
{
    public class TerminalSettingTests
    {
        /// <summary>
        /// Serial numbers of the three devices; the expected rows pair T1 with "Gate In" and T2
        /// with "Gate Out".
        /// </summary>
        private const string T1 = "FT0000000000001", T2 = "FT0000000000002", T3 = "FT0000000000003";

        private static string[] Other(FormDriver d, int rows)
        {
            // The null check comes first because Dt_Other stays null until a command has run.
            // Waiting for the exact count means a partly filled table is never read.
            d.Pump(() => d.Get<DataTable>("Dt_Other") != null && d.Get<DataTable>("Dt_Other").Rows.Count == rows);
            d.Settle();
            // A row with device name Gate In, serial T1 and result 37.3 becomes "Gate
            // In/FT0000000000001/37.3".
            return d.Get<DataTable>("Dt_Other").Rows.Cast<DataRow>().Select(r => r["DeviceName"] + "/" + r["SerialNo"] + "/" + r["Result"]).ToArray();
        }

        [Test]
        public void DownloadAdminListsThePersonsOfTheTickedTerminalWithTheirEmployees()
        {
            // Gives the second terminal the person with card 9999 from the first terminal; as the
            // expectations show, that card has no employee record.
            FormDriver.Device(T2).Persons[9999] = FormDriver.Device(T1).Persons[9999];
            using (FormDriver d = new FormDriver())
            {
                d.Tick(1);
                d.Click("btnDownloadAdmin");
                d.Pump(() => d.Get<DataTable>("Dt_Admin").Rows.Count == 2);
                d.Settle();
                DataTable admin = d.Get<DataTable>("Dt_Admin");
                Assert.That(admin.Rows, Has.Count.EqualTo(2));
                // Single also proves each card number appears only once in the downloaded list.
                DataRow known = admin.Select("CardNumber = '1001'").Single(), unknown = admin.Select("CardNumber = '9999'").Single();
                Assert.That(known.ItemArray, Is.EqualTo(new object[] { "7", "1001", "Asha Rao", "Head Office", "Accounts", "Clerk", "1001", "FFFFFFFF", new DateTime(2099, 12, 30, 23, 59, 59), 1, "65535", "0", "0", "10000000000000000000000000000001" }));
                // Where no employee matches, every employee field holds "NA", while the fields
                // read from the terminal keep their values.
                Assert.That(unknown.ItemArray, Is.EqualTo(new object[] { "NA", "9999", "NA", "NA", "NA", "NA", "9999", "12345678", new DateTime(2027, 6, 30, 18, 0, 0), 2, "10", "1", "1", new string('0', 32) }));
                // The progress label is left showing the final count of downloaded persons.
                Assert.That(d.Get<Label>("lblMessage").Text, Is.EqualTo("Please wait while downloading Admin 2"));
            }
        }

        [Test]
        public void ReadTimeListsEachTerminalWithItsOwnClock()
        {
            // T2's clock is set one day behind, so each Result must come from that device's own
            // clock.
            FormDriver.Device(T2).ClockOffset = TimeSpan.FromDays(-1);
            using (FormDriver d = new FormDriver())
            {
                d.Tick(1, 2, 3);
                d.Click("btnReadTime");
                // Three devices are ticked but only two rows are expected; the third device is the
                // one listed OFFLINE at start.
                string[] rows = Other(d, 2);
                Assert.That(rows[0], Does.StartWith("Gate In/" + T1 + "/"));
                Assert.That(rows[1], Does.StartWith("Gate Out/" + T2 + "/"));
                Assert.That(DateTime.Parse(rows[0].Split('/')[2]), Is.EqualTo(DateTime.Now).Within(TimeSpan.FromSeconds(5)));
                Assert.That(DateTime.Parse(rows[1].Split('/')[2]), Is.EqualTo(DateTime.Now.AddDays(-1)).Within(TimeSpan.FromSeconds(5)));
            }
        }

        [Test]
        public void WriteTimeSetsTheTickedClocksToPcTimeOrToThePickersTime()
        {
            // Both clocks start a day off, so a successful write shows as an offset near zero.
            FormDriver.Device(T1).ClockOffset = FormDriver.Device(T2).ClockOffset = TimeSpan.FromDays(-1);
            using (FormDriver d = new FormDriver())
            {
                d.Tick(1, 2);
                d.Get<CheckBox>("cbSysTime").Checked = true;
                d.Click("btnWriteTime");
                d.Settle();
                // Duration makes the offset positive, so drift in either direction counts.
                Assert.That(FormDriver.Device(T1).ClockOffset.Duration(), Is.LessThan(TimeSpan.FromSeconds(1)));
                Assert.That(FormDriver.Device(T2).ClockOffset.Duration(), Is.LessThan(TimeSpan.FromSeconds(1)));

                d.Tick(1);
                d.Get<CheckBox>("cbSysTime").Checked = false;
                d.Get<DateTimePicker>("dtpDtTime").Value = new DateTime(2030, 1, 2, 3, 4, 5);
                d.Click("btnWriteTime");
                d.Settle();
                Assert.That(FormDriver.Device(T1).Now - new DateTime(2030, 1, 2, 3, 4, 5), Is.LessThan(TimeSpan.FromSeconds(5)));
                // T2 still holds the PC time from the first round, which shows the picker write
                // reached only T1.
                Assert.That(FormDriver.Device(T2).ClockOffset.Duration(), Is.LessThan(TimeSpan.FromSeconds(1)));
            }
        }

        [Test]
        public void TemperatureFormatWrittenIsReadBack()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Get<ComboBox>("cboTempParam").SelectedItem = "Celsius";
                d.Tick(1);
                d.Click("btnWriteTempParam");
                d.Settle();
                Assert.That(FormDriver.Device(T2).TemperatureFormat, Is.EqualTo(0));
                d.Tick(1, 2);
                d.Click("btnWriteTempParam");
                d.Settle();
                // The combo box is switched before the read, so a Celsius result must come from
                // the devices and not from the form.
                d.Get<ComboBox>("cboTempParam").SelectedItem = "Fahrenheit";
                d.Click("btnReadTempParam");
                Assert.That(Other(d, 2), Is.EqualTo(new[] { "Gate In/" + T1 + "/Celsius", "Gate Out/" + T2 + "/Celsius" }));
            }
        }

        [Test]
        public void ReadTempValueListsEachTerminalsAlarmValue()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Tick(1, 2);
                d.Click("btnReadTempValue");
                Assert.That(Other(d, 2), Is.EqualTo(new[] { "Gate In/" + T1 + "/37.3", "Gate Out/" + T2 + "/37.5" }));
            }
        }

        [Test]
        public void UpdateServerPointsEachTickedOnlineTerminalAtTheTypedAddress()
        {
            using (FormDriver d = new FormDriver())
            {
                d.Tick(2, 3);
                // The spaces around the address check that it is trimmed before being sent, since
                // the assertion expects the address without them.
                d.Get<ComboBox>("ComBox_LocalIP").Text = " 127.0.0.1 ";
                d.Get<NumericUpDown>("Nub_LocalPort").Value = 9000;
                d.Click("btnUpdateServer");
                d.Settle();
            }
            // These checks run after the driver is disposed. T1 was not ticked and T3 is offline,
            // so neither gets a TCP setting.
            Assert.That(FormDriver.Device(T2).TCPSetting.mServerIP, Is.EqualTo("127.0.0.1"));
            Assert.That(FormDriver.Device(T2).TCPSetting.mServerPort, Is.EqualTo(9000));
            Assert.That(FormDriver.Device(T1).TCPSetting, Is.Null);
            Assert.That(FormDriver.Device(T3).TCPSetting, Is.Null);
        }

        [Test]
        public void WithNoDeviceTickedEachTerminalButtonShowsItsMessageAndQueuesNothing()
        {
            using (FormDriver d = new FormDriver())
            {
                foreach (string button in new[] { "btnDownloadAdmin", "btnReadTime", "btnWriteTime", "btnReadTempParam", "btnWriteTempParam", "btnReadTempValue", "btnWriteTempValue", "btnUpdateServer" })
                    d.Click(button);
                d.Settle();
                // Each of the eight clicks must raise its own message, and each message names the
                // command.
                Assert.That(d.Messages, Has.Count.EqualTo(8).And.All.StartWith("Please select at least one device for "));
                // No command ran, so neither result table was ever created.
                Assert.That(d.Get<DataTable>("Dt_Admin"), Is.Null);
                Assert.That(d.Get<DataTable>("Dt_Other"), Is.Null);
            }
        }
    }
}
