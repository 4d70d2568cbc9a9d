/*
 * Yes/No confirmation form: Yes closes it with OK, No with Cancel.
 */
using System.Windows.Forms;

namespace DP40_FirmUpdater
{
    public partial class YseNoDialog : Form
    {
        public YseNoDialog()
        {
            InitializeComponent();
        }
    }
}
