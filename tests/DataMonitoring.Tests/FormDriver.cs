using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DoNetDrive.Core;
using NUnit.Framework;
using static DataMonitoring.UtilityLib;

[assembly: Apartment(ApartmentState.STA)]

namespace DataMonitoring.Tests
{
    [SetUpFixture]
    public class Run
    {
        [OneTimeSetUp]
        public void FreshSample()
        {
            Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../stubs/devices")));
            File.Delete(Path.Combine(TestContext.CurrentContext.TestDirectory, "DataMonitoring.db"));
        }
    }

    /// <summary>
    /// Shows the real Form1, presses its buttons, answers its dialogs and pumps events until the
    /// terminal stand-in has answered.
    /// </summary>
    internal sealed class FormDriver : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
        public readonly Form1 Form = new Form1();
        /// <summary>The text of every message box, in order; each is closed as soon as it opens.</summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>The folder chosen in a folder dialog.</summary>
        public string Folder;

        public FormDriver()
        {
            timer.Tick += AnswerDialogs;
            timer.Start();
            Form.Show();
            Wait(200);
        }

        private void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
            {
                FieldInfo text = dialog.GetType().GetField("msgbox_text", Private);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(dialog));
                    dialog.Close();
                    continue;
                }
                FolderBrowserDialog browser = dialog.GetType().GetField("owner", Private)?.GetValue(dialog) as FolderBrowserDialog;
                if (browser != null)
                {
                    browser.SelectedPath = Folder;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                }
            }
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, Private).GetValue(Form);
        }

        public DataTable Table(string name)
        {
            return Get<DataSet>("Ds_GridRec").Tables[name];
        }

        /// <summary>Opens the button's tab, as a user must, and presses it.</summary>
        public void Click(string button)
        {
            Button b = Get<Button>(button);
            TabPage page = b.Parent as TabPage;
            if (page != null)
                ((TabControl)page.Parent).SelectedTab = page;
            b.PerformClick();
        }

        /// <summary>Ticks the devices of the sample whose Dev_Id is listed, and unticks the others.</summary>
        public void Tick(params int[] devIds)
        {
            DataGridView grid = Get<DataGridView>("dgvDev");
            foreach (DataGridViewRow row in grid.Rows)
                row.Cells["chk"].Value = devIds.Contains(Convert.ToInt32(row.Cells["Dev_Id"].Value)) ? 1 : 0;
            Get<DataTable>("Dt_Device").AcceptChanges();
        }

        /// <summary>Pumps events until the condition holds, or fails after ten seconds.</summary>
        public void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > 10000)
                    Assert.Fail("timed out; messages: " + string.Join(" | ", Messages));
                Wait(10);
            }
        }

        /// <summary>Pumps events for the time given.</summary>
        public void Wait(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>Pumps long enough for the terminal stand-in to answer anything it was sent.</summary>
        public void Settle()
        {
            Wait(1000);
        }

        public static Terminal Device(string sn)
        {
            return DoNetDrive.Core.Terminal.Find(sn);
        }

        public static DataTable Query(string sql)
        {
            return oMvariable.GetdataSet(sql).Tables[0];
        }

        public void Dispose()
        {
            timer.Stop();
            Form.Close();
            Form.Dispose();
        }
    }
}
