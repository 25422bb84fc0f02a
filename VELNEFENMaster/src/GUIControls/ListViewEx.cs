/*
 * Lays child controls over the cells of a details list. Each added control is recorded with its
 * column and row, added to the list's Controls and moved onto its cell. Placement is recomputed
 * after every add, column width change and resize, from the item's bounds plus the widths of the
 * columns left of it. A control whose row no longer exists is hidden, not removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GUIControls
{
    /// <summary>
    /// A details ListView that can hold controls (progress bar, result image) in its cells.
    /// </summary>
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Record of one control and the cell it covers; as a struct it is stored by value, and
        /// entries are only read after they are added.
        /// </summary>
        private struct EmbeddedControl
        {
            public Control Control;
            public int Column;
            public int Row;
        }

        private List<EmbeddedControl> _arlEmbeddedControls = new List<EmbeddedControl>();

        /// <summary>
        /// Puts the control over the cell (column, row).
        /// </summary>
        public void AddEmbeddedControl(Control ctrControl, int intColumn, int intRow)
        {
            if (ctrControl == null)
            {
                throw new ArgumentNullException("ctrControl");
            }
            // Only the upper bounds are checked here.
            if (intColumn >= Columns.Count || intRow >= Items.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            EmbeddedControl ecoControl;
            ecoControl.Control = ctrControl;
            ecoControl.Column = intColumn;
            ecoControl.Row = intRow;
            _arlEmbeddedControls.Add(ecoControl);
            Controls.Add(ctrControl);
            // Every recorded control is placed again, not only the new one.
            placeEmbeddedControls();
        }

        /// <summary>
        /// Takes the control out of its cell.
        /// </summary>
        public void RemoveEmbeddedControl(Control ctrControl)
        {
            for (int i = 0; i < _arlEmbeddedControls.Count; i++)
            {
                if (_arlEmbeddedControls[i].Control == ctrControl)
                {
                    // Only the first matching entry is removed; a control that is not recorded
                    // raises ArgumentException.
                    Controls.Remove(ctrControl);
                    _arlEmbeddedControls.RemoveAt(i);
                    return;
                }
            }
            throw new ArgumentException("Control not found");
        }

        /// <summary>
        /// Cell rectangle: the item's row, the column's left edge and width.
        /// </summary>
        private Rectangle getCellBounds(int intColumn, int intRow)
        {
            Rectangle recItem = Items[intRow].Bounds;
            int intLeft = recItem.Left;
            // Example: with column widths 60 and 80, column 2 starts 140 pixels right of the
            // item's left edge.
            for (int i = 0; i < intColumn; i++)
            {
                intLeft += Columns[i].Width;
            }
            return new Rectangle(intLeft, recItem.Top, Columns[intColumn].Width, recItem.Height);
        }

        private void placeEmbeddedControls()
        {
            foreach (EmbeddedControl ecoControl in _arlEmbeddedControls)
            {
                // An entry whose row is gone stays in the list, and its control shows again once
                // that row exists.
                if (ecoControl.Row < Items.Count)
                {
                    ecoControl.Control.Bounds = getCellBounds(ecoControl.Column, ecoControl.Row);
                    ecoControl.Control.Visible = true;
                }
                else
                {
                    ecoControl.Control.Visible = false;
                }
            }
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            // A wider column shifts every cell to its right, so all controls are placed again.
            placeEmbeddedControls();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            placeEmbeddedControls();
        }
    }
}
