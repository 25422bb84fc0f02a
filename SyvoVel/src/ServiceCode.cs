/*
 * Masked input dialog for a service code of up to seven characters; OK copies the typed text into
 * Code and closes with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace SyvoVel
{
	public partial class ServiceCode : Form
	{
        public string Code = "";

		public ServiceCode()
		{
			InitializeComponent();
		}

        private void uiOK_Click( object sender, EventArgs e )
        {
            Code = uiCode.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
