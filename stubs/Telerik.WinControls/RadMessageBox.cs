// Stand-in for Telerik's RadMessageBox: a Windows Forms message box.
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public static class RadMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }
    }
}
