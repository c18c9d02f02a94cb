/*
 * Windows form whose constructor only builds its designer-generated components.
 */
using System.Windows.Forms;

namespace Config
{
    public partial class FormCfg : Form
    {
        public FormCfg()
        {
            InitializeComponent();
        }
    }
}
