/*
 * Base list form that shows the records of one back-end table in a read-only grid under a toolbar
 * and title. QueryOperation fetches every record with ServerQueryOperationObjectCode and relabels
 * the grid columns from the style rows. DeleteOperation sends the current row's key as a
 * QueryCondition to the delete code and reloads the list on success. Any failed call shows the
 * server's exception message.
 */
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl.GridQuery;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 列表窗口的基类：工具栏、标题和查询表格。
    /// </summary>
    public class FrmList : Form
    {
        protected ToolBar toolBarBase = new ToolBar { ImageList = new ImageList(), TextAlign = ToolBarTextAlign.Right };
        protected ImageList imageListBase;
        protected Label TitleBar = new Label { Dock = DockStyle.Top };
        protected GridQuery gridQuery1 = new GridQuery { Dock = DockStyle.Fill };
        //浏览当前行时的查询条件
        protected DataTable BrowseRowQueryCondition = new DataTable("QueryCondition");
        protected DataTable QueryReturnTable;
        public string BrowseQueryConditionColmnsCode;
        public string InputControlsStylesCode;
        public string ServerQueryOperationObjectCode;
        public string ServerDelOperationObjectCode;

        public FrmList()
        {
            imageListBase = toolBarBase.ImageList;
            KeyPreview = true;
            Controls.AddRange(new Control[] { gridQuery1, TitleBar, toolBarBase });
        }

        #region 后台操作
        //查询全部记录并显示
        protected void QueryOperation()
        {
            DataSet OutDataSet = null;
            // On failure, QueryReturnTable and the grid keep their previous data.
            if (!Execute(new AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode), ref OutDataSet)) return;
            QueryReturnTable = OutDataSet.Tables[0];
            gridQuery1.DataSource = QueryReturnTable;
            foreach (DataRow Style in CommonFunction.InputControlsStyles(InputControlsStylesCode))
                gridQuery1.Columns[Style["ColumnCode"].ToString()].HeaderText = Style["Caption"].ToString();
        }

        //删除当前记录
        protected void DeleteOperation()
        {
            UpdateBrowseRowQueryCondition();
            DataSet InDataSet = new AccessDataSet().CreatInDataSet(ServerDelOperationObjectCode);
            // A copy is added because a DataTable can belong to only one DataSet, and
            // BrowseRowQueryCondition is kept for reuse on later calls.
            InDataSet.Tables.Add(BrowseRowQueryCondition.Copy());
            DataSet OutDataSet = null;
            if (Execute(InDataSet, ref OutDataSet)) QueryOperation();
        }

        private bool Execute(DataSet InDataSet, ref DataSet OutDataSet)
        {
            if (StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet)) return true;
            // This relies on the service placing an Exception table with a Message row in
            // OutDataSet whenever it returns false.
            MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
        #endregion

        //以当前行的关键字段作查询条件
        protected void UpdateBrowseRowQueryCondition()
        {
            // The single key column is added on first use only, and later calls just replace the
            // one row.
            if (BrowseRowQueryCondition.Columns.Count == 0) BrowseRowQueryCondition.Columns.Add(BrowseQueryConditionColmnsCode);
            BrowseRowQueryCondition.Rows.Clear();
            BrowseRowQueryCondition.Rows.Add(gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode]);
        }
    }
}
