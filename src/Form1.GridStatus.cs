/*
 * Three identical methods commit pending edits in Dt_Other, redraw dgvOther and write the table's
 * row count into lblResultMsg, with each control repainted at once rather than on the next
 * message-loop pass.
 */
using System.Windows.Forms;

namespace DataMonitoring
{
    public partial class Form1 : Form
    {
        private void RefreshOtherGridStatus()
        {
            // AcceptChanges marks every row Unchanged, so later change tracking on Dt_Other starts
            // from this point.
            Dt_Other.AcceptChanges();
            dgvOther.Refresh();
            lblResultMsg.Text = "Please wait while downloading time " + Dt_Other.Rows.Count.ToString();

            lblResultMsg.Refresh();
        }

        private void RefreshOtherGridStatusSecond()
        {
            Dt_Other.AcceptChanges();
            dgvOther.Refresh();
            lblResultMsg.Text = "Please wait while downloading time " + Dt_Other.Rows.Count.ToString();

            lblResultMsg.Refresh();
        }

        private void RefreshOtherGridStatusThird()
        {
            Dt_Other.AcceptChanges();
            dgvOther.Refresh();
            lblResultMsg.Text = "Please wait while downloading time " + Dt_Other.Rows.Count.ToString();

            lblResultMsg.Refresh();
        }

        private delegate void SetTextCallback(string text);
    }
}
