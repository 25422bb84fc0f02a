/*
 * About dialog that shows the product name and version passed in, along with the current user and
 * the time it opened.
 */
using System;
using System.Windows.Forms;

namespace AMBUSWinII {
    public partial class DlgAbout : Form {
        public DlgAbout(string product, string version)
        {
            InitializeComponent();

            // Prefixes the designer title. For example, "X" gives "X - About".
            this.Text = product + " - " + this.Text;
            uiProduct.Text = product;
            uiVersion.Text = version;
            uiUser.Text = Environment.UserDomainName + @"\" + Environment.UserName;
            uiDate.Text = DateTime.Now.ToShortDateString() + ", " + DateTime.Now.ToLongTimeString();
        }
    }
}
