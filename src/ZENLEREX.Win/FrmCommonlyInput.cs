/*
 * Base input form that, on load, builds one label and one text box for each Style row of
 * InputControlsStylesCode, keeping the Style row in the box's Tag and its ColumnCode as the box
 * name. Derived forms combine the protected helpers: check required boxes, gather box texts into a
 * one-row table named after the main table, show a returned record in the boxes, and build a
 * QueryCondition from the key boxes. QueryData is the list's table, which saved rows are merged
 * into.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 输入窗口的基类：按样式生成输入控件，0 新增、1 修改、2 浏览。
    /// </summary>
    public class FrmCommonlyInput : Form
    {
        protected Button SaveButton = new Button { Text = "保存" };
        protected Button CancelOperationButton = new Button { Text = "取消" };
        private readonly Panel InputPanel = new Panel { Dock = DockStyle.Fill };
        private int operationState;
        public string InputControlsStylesCode;
        public string QueryConditionObjectCode;
        public string QueryConditionComObjectCode;
        public string ServerInsertOperationObjectCode;
        public string ServerUpdateOperationObjectCode;
        public string ServerQueryOperationObjectCode;
        public bool Copy;
        public bool IsAllowOperation = true;
        public DataTable QueryCondition;
        public DataTable QueryData;
        public event EventHandler OperationStateChange;

        public FrmCommonlyInput()
        {
            Panel ButtonPanel = new Panel { Dock = DockStyle.Bottom, Height = 50 };
            ButtonPanel.Controls.AddRange(new Control[] { SaveButton, CancelOperationButton });
            Controls.AddRange(new Control[] { InputPanel, ButtonPanel });
        }

        public int OperationState
        {
            get { return operationState; }
            set
            {
                // The new value is stored before the boxes are cleared and the event is raised, so
                // handlers read the new state.
                operationState = value;
                //新增时清空输入
                if (value == 0)
                    foreach (TextBox Box in InputBoxes) Box.Text = "";
                OperationStateChange?.Invoke(this, EventArgs.Empty);
            }
        }

        //主表名取自查询的对象编码
        public string MainTableName => ServerQueryOperationObjectCode.Substring(0, ServerQueryOperationObjectCode.LastIndexOf('_'));

        protected override void OnLoad(EventArgs e)
        {
            //按样式生成输入控件
            int InputTop = 20;
            foreach (DataRow Style in CommonFunction.InputControlsStyles(InputControlsStylesCode))
            {
                InputPanel.Controls.Add(new Label { Text = Style["Caption"].ToString(), Location = new Point(30, InputTop + 3) });
                // Tag keeps the whole Style row so the validity check can read its Required and
                // Caption columns, and Name is the ColumnCode, which the data helpers use as
                // column names and as keys into the panel's controls.
                InputPanel.Controls.Add(new TextBox { Name = Style["ColumnCode"].ToString(), Tag = Style, Location = new Point(140, InputTop), Width = 220 });
                InputTop += 32;
            }
            base.OnLoad(e);
            // This runs after the boxes exist and the base Load handlers have run, so those
            // handlers can clear IsAllowOperation to refuse the form.
            if (!IsAllowOperation) Close();
        }

        private TextBox[] InputBoxes => InputPanel.Controls.OfType<TextBox>().ToArray();

        //必须输入的字段不能为空
        protected bool CommonlyInputDataValidity()
        {
            foreach (TextBox Box in InputBoxes)
                if (((DataRow)Box.Tag)["Required"].ToString() == "1" && Box.Text.Trim() == "")
                {
                    MessageWindow.Show(((DataRow)Box.Tag)["Caption"] + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Box.Focus();
                    return false;
                }
            return true;
        }

        //采集输入数据到主表
        protected void CommonlyInputGetData(DataSet InDataSet)
        {
            // MainTableName is the query object code up to its last underscore, so
            // BM_CusBottle_QueryOne gives BM_CusBottle. A code without an underscore makes
            // Substring throw.
            DataTable Table = InDataSet.Tables.Add(MainTableName);
            foreach (TextBox Box in InputBoxes) Table.Columns.Add(Box.Name);
            // Blank or whitespace-only boxes become DBNull instead of an empty string. The values
            // line up with the columns because both follow the panel's control order.
            Table.Rows.Add(InputBoxes.Select(Box => Box.Text.Trim() == "" ? (object)DBNull.Value : Box.Text.Trim()).ToArray());
        }

        //显示查询到的记录
        protected void CommonlyInputBrowseData(DataSet OutDataSet)
        {
            // Only the first row is shown, so an empty table throws, and so does a box whose name
            // is not a column of that table.
            DataRow Row = OutDataSet.Tables[MainTableName].Rows[0];
            foreach (TextBox Box in InputBoxes) Box.Text = Row[Box.Name].ToString();
        }

        //以输入的关键字段作查询条件
        protected void UpdateQueryCondition()
        {
            // For example, "CusCode" plus an empty QueryConditionComObjectCode gives "CusCode,",
            // which splits to just CusCode because empty entries are dropped.
            string[] Codes = (QueryConditionObjectCode + "," + QueryConditionComObjectCode).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            QueryCondition = new DataTable("QueryCondition");
            foreach (string Code in Codes) QueryCondition.Columns.Add(Code);
            QueryCondition.Rows.Add(Codes.Select(Code => InputPanel.Controls[Code].Text.Trim()).ToArray());
        }

        //把保存后的记录并入列表的数据
        protected void UpdateQueryData(DataTable Table)
        {
            QueryData.Merge(Table);
        }
    }
}
