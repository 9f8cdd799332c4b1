/*
 * Checks what the form shows when it opens through FormDriver, and that the select-all check box
 * writes straight into the bound device table. The startup test reads the grid: the rows come from
 * the database, a tick-box column comes first, and two action buttons start disabled. The second
 * test toggles chkAll and checks the chk column of every row in Dt_Device. Each test disposes its
 * driver when the using block ends.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace DataMonitoring.Tests
{
    public class StartTests
    {
        [Test]
        public void StartShowsTheDevicesOfTheDatabaseWithTickBoxes()
        {
            using (FormDriver d = new FormDriver())
            {
                DataGridView grid = d.Get<DataGridView>("dgvDev");
                // Expects exactly three rows in this order, two ONLINE and then one OFFLINE; a
                // different row count or order fails the test.
                Assert.That(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Dev_WorkingStat"].Value), Is.EqualTo(new[] { "ONLINE", "ONLINE", "OFFLINE" }));
                Assert.That(grid.Columns[0], Is.InstanceOf<DataGridViewCheckBoxColumn>().And.Property("Name").EqualTo("chk"));
                Assert.That(d.Get<Button>("btnPunchSave").Enabled, Is.False);
                Assert.That(d.Get<Button>("btnEnrollUser").Enabled, Is.False);
            }
        }

        [Test]
        public void TickingAllTicksEveryDeviceAndUntickingClearsThem()
        {
            using (FormDriver d = new FormDriver())
            {
                CheckBox all = d.Get<CheckBox>("chkAll");
                DataTable devices = d.Get<DataTable>("Dt_Device");
                all.Checked = true;
                // Convert.ToInt32 turns a bool true or false into 1 or 0, so this check holds
                // whether the chk column stores numbers or booleans.
                Assert.That(devices.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["chk"])), Is.All.EqualTo(1));
                all.Checked = false;
                Assert.That(devices.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["chk"])), Is.All.EqualTo(0));
            }
        }
    }
}
