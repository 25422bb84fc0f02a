/*
 * Picture box showing the result of a macro file: setting DisplayImage changes image and back
 * colour together, green for Ready and red for Denied, and a new box starts as Ready.
 */
using System.Windows.Forms;

namespace VELNEFENMaster
{
    /// <summary>
    /// Result of one macro file in the macro list: ready (all pages written) or denied (errors).
    /// </summary>
    public class MacroResult : PictureBox
    {
        public enum Graphics { Ready, Denied }

        private Graphics _grpDisplayImage;

        public MacroResult()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
            DisplayImage = Graphics.Ready;
        }

        public Graphics DisplayImage
        {
            get { return _grpDisplayImage; }
            set
            {
                _grpDisplayImage = value;
                // Any value other than Ready gets the red look.
                if (value == Graphics.Ready)
                {
                    Image = Properties.Resources.Ready;
                    BackColor = System.Drawing.Color.LightGreen;
                }
                else
                {
                    Image = Properties.Resources.Denied;
                    BackColor = System.Drawing.Color.Red;
                }
            }
        }
    }
}
