// 替代件：ComponentOne C1FlexGrid 的最小替代，只含本项目调用的成员，建于 WinForms 的 DataGridView 之上。
using System.Data;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : DataGridView
    {
        public C1FlexGrid()
        {
            AllowUserToAddRows = false;
            Rows = new RowColCollection { Grid = this };
        }

        //行集合，Count 含固定行
        public new RowColCollection Rows { get; }

        //当前行，含固定行；无当前行时为 Fixed - 1
        public int Row => CurrentCellAddress.Y + Rows.Fixed;

        /// <summary>
        /// This indexer is read-only in the stub, whereas the C1FlexGrid indexer also sets cell
        /// values.
        /// </summary>
        public object this[int row, string col] => ((DataRowView)base.Rows[row - Rows.Fixed].DataBoundItem)[col];
    }

    public class RowColCollection
    {
        internal DataGridView Grid;
        public int Fixed { get; } = 1;
        //行数随绑定的数据源，设计时的行数不起作用
        public int Count { get => Grid.Rows.Count + Fixed; set { } }
    }
}
