/*
 * Wraps MessageBox with fixed titles and icons: errors and warnings offer only OK, while a
 * question offers Yes and No and returns the choice.
 */
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.bbm.Helper.Interfaces
{
    /// <summary>
    /// The message boxes that the windows and controllers show the user.
    /// </summary>
    class NotifHelper
    {
        public void MsgBoxError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void MsgBoxWarning(string message)
        {
            MessageBox.Show(message, "Peringatan", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public DialogResult MsgBoxQuestion(string message, string title = "Konfirmasi")
        {
            return MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}
