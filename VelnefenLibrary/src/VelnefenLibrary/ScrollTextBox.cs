/*
 * TextBox that raises ScrollChanged with the new position after a horizontal scroll, vertical
 * scroll or mouse wheel message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VelnefenLibrary
{
    /// <summary>
    /// TextBox that tells when its content has been scrolled and where it stands.
    /// </summary>
    public class ScrollTextBox : TextBox
    {
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_MOUSEWHEEL = 0x020A;

        public event ScrollEventHandler ScrollChanged;

        /// <summary>First visible line.</summary>
        public int VerticalScrollPosition => GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1)));

        /// <summary>Pixels the first visible line is shifted to the left.</summary>
        public int HorizontalScrollPosition
        {
            get
            {
                // The offset is read from the first character of the top visible line; index -1
                // gives 0.
                int index = GetFirstCharIndexFromLine(VerticalScrollPosition);
                // A negative X means that many pixels of text lie left of the view, so X = -35
                // gives 35.
                return (index < 0) ? 0 : System.Math.Max(0, -GetPositionFromCharIndex(index).X);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base handles the message first, so the position read afterwards is the new one.
            base.WndProc(ref m);
            if (m.Msg == WM_HSCROLL)
                OnScrollChanged(ScrollOrientation.HorizontalScroll, HorizontalScrollPosition);
            else if (m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL)
                OnScrollChanged(ScrollOrientation.VerticalScroll, VerticalScrollPosition);
        }

        protected virtual void OnScrollChanged(ScrollOrientation orientation, int position)
        {
            ScrollChanged?.Invoke(this, new ScrollEventArgs(ScrollEventType.EndScroll, position, orientation));
        }
    }
}
