/*
 * Form that edits a link page of sixteen page references, shown as four controls on each of four
 * tabs. loadMainScreen reads the link page, resolves each entry into a page control and subscribes
 * PageDropped to that page's drag-and-drop event. Dropping a page onto the selected tab replaces
 * the control under the drop point. Save writes the referenced pages' coordinates back to the link
 * page at the same address it was read from. Load failures and closing are reported to the host
 * through the two events, which must have handlers attached because they are invoked directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace VELNEFENMaster
{
    public partial class MainScreen : Form
    {
        #region Private members
        /// <summary>
        /// Loads and writes pages by matrix, channel, column and row; every page control on the
        /// tabs comes from here.
        /// </summary>
        private MatrixAdministrator.PageHandler _pghPageHandler;
        /// <summary>
        /// Must be a Form, because getCalculatedProgress casts it to centre the progress window on
        /// it.
        /// </summary>
        private PluginInterface.IPluginHost _iphHost;
        #endregion

        #region Public delegates and events
        public event LinkPageErrorHandler LinkPageError;
        public event MainScreenClosingHandle MainScreenClosing;
        #endregion

        #region Constructors
        public MainScreen(MatrixAdministrator.PageHandler pghPageHandler, PluginInterface.IPluginHost iphHost)
        {
            InitializeComponent();
            _pghPageHandler = pghPageHandler;
            _iphHost = iphHost;
            updateLanguage();
            // The form opens on the second tab.
            tbcMainScreen.SelectedTab = tbpMainScreen2;
        }
        #endregion

        #region Private events
        private void MainScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            MainScreenClosing();
        }

        public void updateLanguage()
        {
            GalvoRix.ResourceFormatter rsmStringResources = GalvoRix.ResourceFormatter.CreateInstance();
            Text = rsmStringResources.getString("mainscreen");
            btnCancel.Text = rsmStringResources.getString("cancel");
            btnReload.Text = rsmStringResources.getString("reload");
            btnSave.Text = rsmStringResources.getString("save");
        }

        /// <summary>
        /// Rebuilds all four tabs from the link page; this is also what the Reload button calls.
        /// </summary>
        public void loadMainScreen()
        {
            Progress.CalculatedProgress cprProgress = getCalculatedProgress();
            Control ctrTmp = null;
            cprProgress.SubProgressStartValue = 0;
            // Seventeen steps: one for loading the link page plus four controls on each of the
            // four tabs.
            cprProgress.SubProgressEndValue = 17;
            cprProgress.SubProgressStepValue = 1;
            try
            {
                cprProgress.Show();
                IData.IPage pgeLinkPage = _pghPageHandler.loadPage(0, 0, 12, 1);
                cprProgress.SubProgressNextStep();

                if (pgeLinkPage != null && pgeLinkPage.GetType() == typeof(MyPage.LinkPage))
                {
                    for (int intCount = 0; intCount < tbcMainScreen.TabPages.Count; intCount++)
                    {
                        tbcMainScreen.TabPages[intCount].Controls.Clear();
                        // Entry k of tab t sits at index t*4+k, so tab 2 uses elements 8 through
                        // 11. The controls are added top to bottom, which the insert logic depends
                        // on.
                        ctrTmp = getPageControl(((MyPage.LinkPage)pgeLinkPage).Elements[(intCount * 4) + 0]);
                        ctrTmp.Location = new Point(5, 0 + 15);
                        tbcMainScreen.TabPages[intCount].Controls.Add(ctrTmp);
                        cprProgress.SubProgressNextStep();

                        ctrTmp = getPageControl(((MyPage.LinkPage)pgeLinkPage).Elements[(intCount * 4) + 1]);
                        // The slot offset is the slot number times this control's own height, plus
                        // a 15-pixel margin.
                        ctrTmp.Location = new Point(5, ctrTmp.Size.Height + 15);
                        tbcMainScreen.TabPages[intCount].Controls.Add(ctrTmp);
                        cprProgress.SubProgressNextStep();

                        ctrTmp = getPageControl(((MyPage.LinkPage)pgeLinkPage).Elements[(intCount * 4) + 2]);
                        ctrTmp.Location = new Point(5, 2 * ctrTmp.Size.Height + 15);
                        tbcMainScreen.TabPages[intCount].Controls.Add(ctrTmp);
                        cprProgress.SubProgressNextStep();

                        ctrTmp = getPageControl(((MyPage.LinkPage)pgeLinkPage).Elements[(intCount * 4) + 3]);
                        ctrTmp.Location = new Point(5, 3 * ctrTmp.Size.Height + 15);
                        tbcMainScreen.TabPages[intCount].Controls.Add(ctrTmp);
                        cprProgress.SubProgressNextStep();
                    }

                    // Saving is enabled only when the link page's Loclevel is at least its
                    // CurrentLoclevel; otherwise Save stays disabled as set by the designer.
                    if (((MyPage.LinkPage)pgeLinkPage).Loclevel >= ((MyPage.LinkPage)pgeLinkPage).CurrentLoclevel)
                    {
                        btnSave.Enabled = true;
                    }
                }
                else
                {
                    // Anything other than a LinkPage closes the form without building the tabs;
                    // the finally block closes the progress window again.
                    cprProgress.Close();
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure is passed to the host as code 3000 with the full exception text.
                LinkPageError(3000, ex.ToString());

            }
            finally
            {
                cprProgress.Close();
            }
        }

        /// <summary>
        /// Decodes an eight-character hex string as two digits each of matrix, row, column and
        /// channel, so "0A0B0C01" gives matrix 10, row 11, column 12 and channel 1. The result is
        /// null if the page handler returns no page.
        /// </summary>
        private Control getPageControl(String strCoordinates)
        {
            Control ctrRetVal = null;
            IData.IPage pgeTmp = null;
            int intMatrix = -1;
            int intChannel = -1;
            int intRow = -1;
            int intColumn = -1;

            intMatrix = int.Parse(strCoordinates.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            intRow = int.Parse(strCoordinates.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            intColumn = int.Parse(strCoordinates.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            intChannel = int.Parse(strCoordinates.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

            pgeTmp = _pghPageHandler.loadPage(intMatrix, intChannel, intColumn, intRow);

            // Pages that are not ValidPage keep their Loclevel, because the failed cast is
            // swallowed.
            try
            {
                ((MyPage.ValidPage)pgeTmp).Loclevel = 0;
            }
            catch (Exception) { }
            if (pgeTmp != null)
            {
                pgeTmp.DragAndDropPage += new IData.DragAndDropPageHandler(PageDropped);
                ctrRetVal = pgeTmp.Control;
            }
            return ctrRetVal;
        }

        /// <summary>
        /// Centres the progress window on the host form. For example, a host at (100,100) sized
        /// 800x600 and a progress window sized 300x100 give an offset of (250,250), so the window
        /// is placed at (350,350).
        /// </summary>
        private Progress.CalculatedProgress getCalculatedProgress()
        {
            Progress.CalculatedProgress cprProgress = new Progress.CalculatedProgress(false);
            Form frmHost = (Form)_iphHost;
            Point pntProgress = frmHost.Location;
            pntProgress.Offset((frmHost.Width - cprProgress.Width) / 2, (frmHost.Height - cprProgress.Height) / 2);
            cprProgress.SetDesktopLocation(pntProgress.X, pntProgress.Y);
            return cprProgress;
        }

        private void btnReload_Click(object sender, EventArgs e)
        {
            loadMainScreen();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Each control adds nine bytes: the ASCII hex of matrix, column, row and channel,
            // followed by a 0xA2 separator.
            List<byte> lstPageValuesForSave = new List<byte>(130);
            String strMatrix = null;
            String strColumn = null;
            String strRow = null;
            String strChannel = null;
            for (int intCountTab = 0; intCountTab < tbcMainScreen.TabPages.Count; intCountTab++)
            {
                for (int intCountLink = 0; intCountLink < tbcMainScreen.TabPages[intCountTab].Controls.Count; intCountLink++)
                {
                    try
                    {
                        IData.IPage pgeLinkPage = ((IData.IControl)tbcMainScreen.TabPages[intCountTab].Controls[intCountLink]).PageData;
                        strMatrix = ((MyPage.ValidPage)pgeLinkPage).Matrix.ToString("X2");
                        strColumn = ((MyPage.ValidPage)pgeLinkPage).ReadColumn.ToString("X2");
                        strRow = ((MyPage.ValidPage)pgeLinkPage).ReadRow.ToString("X2");
                        strChannel = ((MyPage.ValidPage)pgeLinkPage).Channel.ToString("X2");
                    }
                    catch (Exception)
                    {
                        // A control without valid page data is written with these fixed
                        // coordinates, so every slot still contributes exactly nine bytes.
                        strMatrix = "00";
                        strColumn = "1D";
                        strRow = "13";
                        strChannel = "00";
                    }
                    lstPageValuesForSave.AddRange(Encoding.Default.GetBytes(strMatrix));
                    lstPageValuesForSave.AddRange(Encoding.Default.GetBytes(strColumn));
                    lstPageValuesForSave.AddRange(Encoding.Default.GetBytes(strRow));
                    lstPageValuesForSave.AddRange(Encoding.Default.GetBytes(strChannel));
                    lstPageValuesForSave.Add(0xA2);
                }
            }
            // The final 0xA2 separator is replaced with a ';' terminator.
            lstPageValuesForSave.RemoveRange(lstPageValuesForSave.Count - 1, 1);
            lstPageValuesForSave.AddRange(Encoding.Default.GetBytes(";"));
            // The data is written back to the link page's address; loadMainScreen reads it with
            // loadPage(0, 0, 12, 1).
            _pghPageHandler.writePage(0, 12, 1, lstPageValuesForSave.ToArray());
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Mouse coordinates are screen coordinates, so the selected tab's bounds are converted to
        /// screen space before testing whether the drop falls on the tab.
        /// </summary>
        public void PageDropped(int intMousePositionX, int intMousePositionY, int intMatrix, int intChannel, int intRow, int intColumn)
        {
            Rectangle recPageArea = new Rectangle(
                this.PointToScreen(new Point(tbcMainScreen.SelectedTab.Left, tbcMainScreen.SelectedTab.Top)),
                new Size(tbcMainScreen.SelectedTab.Width, tbcMainScreen.SelectedTab.Height));
            if (recPageArea.Contains(new Point(intMousePositionX, intMousePositionY)))
            {
                inserPageInGroupBox(tbcMainScreen.SelectedTab, new Point(intMousePositionX, intMousePositionY),
                  intMatrix, intChannel, intRow, intColumn);
            }
        }

        /// <summary>
        /// Replaces the first control whose bottom edge lies below the drop point. For example,
        /// with controls 25 pixels high at screen Y 200, 225, 250 and 275, a drop at Y 230 passes
        /// control 0 (bottom 225) and stops at control 1 (bottom 250). A drop below every control
        /// changes nothing.
        /// </summary>
        private void inserPageInGroupBox(TabPage tbpReplaceControl, Point pntMouseCoordinate, Int32 intMatrix, Int32 intChannel, Int32 intRow, Int32 intColumn)
        {
            int intCount = 0;
            Boolean blnInserIsAllowed = false;
            IData.IPage pgePage = null;
            Control ctrGuiControl = null;
            for (; intCount < tbpReplaceControl.Controls.Count && !blnInserIsAllowed; intCount++)
            {
                if (tbpReplaceControl.PointToScreen(tbpReplaceControl.Controls[intCount].Location).Y + tbpReplaceControl.Controls[intCount].Height > pntMouseCoordinate.Y)
                {
                    blnInserIsAllowed = true;
                    // This undoes the for loop's increment, so intCount still points at the
                    // matched control once the loop exits.
                    intCount--;
                }
            }
            if (blnInserIsAllowed)
            {
                pgePage = _pghPageHandler.loadPage(intMatrix, intChannel, intRow, intColumn);
                try
                {
                    ((MyPage.ValidPage)pgePage).Loclevel = 0;
                }
                catch (Exception) { }
                if (pgePage != null)
                {
                    ctrGuiControl = pgePage.Control;
                    ctrGuiControl.Location = tbpReplaceControl.Controls[intCount].Location;
                    pgePage.DragAndDropPage += new IData.DragAndDropPageHandler(PageDropped);
                    tbpReplaceControl.Controls.RemoveAt(intCount);
                    tbpReplaceControl.Controls.Add(ctrGuiControl);
                    // The new control takes the removed control's child index as well as its
                    // location, so the top-to-bottom order that btnSave_Click serializes stays
                    // intact.
                    tbpReplaceControl.Controls.SetChildIndex(ctrGuiControl, intCount);
                }
            }
        }
        #endregion
    }
}
