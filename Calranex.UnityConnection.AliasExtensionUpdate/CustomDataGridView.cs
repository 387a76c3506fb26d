/*
 * A DataGridView that, on every resize, widens its last visible column to fill the leftover width,
 * so no blank strip is left at the right edge. It first sizes that column to its cells. It then
 * adds whatever the grid's width exceeds the sum of the visible columns, minus a three-pixel
 * margin and any vertical scroll bar.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    public class CustomDataGridView : DataGridView
    {
        /// <summary>
        /// Lets callers rerun the stretch without the control actually changing size.
        /// </summary>
        public void ForceResize()
        {
            OnResize(new EventArgs());
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (this.Columns.Count == 0)
                return;

            DataGridViewColumn colStretchMe = null;

            // The loop keeps the last visible column in Columns collection order.
            foreach (DataGridViewColumn oCol in this.Columns)
            {
                if (oCol.Visible)
                    colStretchMe = oCol;
            }

            if (colStretchMe == null)
                return;

            // Kludge regarding DataGridViewColumn.AutoSizeMode property:
            // Set the last column to automatically grow.
            // This prevents having a white space between the last column
            // and the side of the DataGridView / scroll bar
            colStretchMe.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            AutoResizeColumn(colStretchMe.Index);

            int intColumnWidthSum = this.Columns.Cast<DataGridViewColumn>()
                                    .Where(oCol => oCol.Visible)
                                    .Select(oCol => oCol.Width)
                                    .Sum();

            // Example: a 500-pixel grid whose visible columns sum to 420, with a 17-pixel scroll
            // bar, leaves 500-420-3-17 = 60 extra pixels for the last column.
            int intDeltaWidth = Size.Width - intColumnWidthSum - 3;

            if (this.VerticalScrollBar.Visible)
                intDeltaWidth -= this.VerticalScrollBar.Width;

            if (intDeltaWidth > 0)
            {
                int intNewWidth = colStretchMe.Width + intDeltaWidth;

                // Switching off auto-sizing first keeps the width set below from being recomputed
                // from the cell contents.
                colStretchMe.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                colStretchMe.Width = intNewWidth;
            }
        }
    }
}
