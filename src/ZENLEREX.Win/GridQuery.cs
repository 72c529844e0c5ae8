/*
 * GridQuery sets a C1FlexGrid to read-only with full-row selection. Filter keeps the currently
 * open panel in the static mPanel, which FilterClose hides and clears.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl.GridQuery
{
    /// <summary>
    /// 查询表格：只读，整行选择。
    /// </summary>
    public class GridQuery : C1.Win.C1FlexGrid.C1FlexGrid
    {
        public GridQuery()
        {
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }
    }

    /// <summary>
    /// 表格的筛选面板，打开时记于 mPanel。
    /// </summary>
    public class Filter : Panel
    {
        public static Filter mPanel;

        public void FilterClose()
        {
            Hide();
            mPanel = null;
        }
    }
}
