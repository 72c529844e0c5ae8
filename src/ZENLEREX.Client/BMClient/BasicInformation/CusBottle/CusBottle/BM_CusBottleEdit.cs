/*
 * Edits one customer bottle record in a dialog whose OperationState picks the mode: 0 inserts, 1
 * updates and 2 only browses, with saving disabled. On load, modes 1 and 2, and a copy, fetch the
 * record named by QueryCondition through the QueryOne server operation and fill the input
 * controls. Saving validates the inputs, collects them into a DataSet built for the Insert or
 * Update operation and sends it to the web service. On success it re-queries the record to refresh
 * the caller's QueryData table. Every server failure shows the first message of the returned
 * Exception table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl.GridQuery;

namespace ZENLEREX.Client.BM
{
    /// <summary>
    /// BM_CusBottleEdit 的摘要说明。
    /// </summary>
    public class BM_CusBottleEdit : FrmCommonlyInput
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;

        public BM_CusBottleEdit()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.CancelOperationButton.Location = new System.Drawing.Point(303, 14);
            this.CancelOperationButton.Name = "CancelOperationButton";
            this.CancelOperationButton.Click += new System.EventHandler(this.CancelOperationButton_Click);
            this.SaveButton.Location = new System.Drawing.Point(221, 14);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(410, 271);
            this.InputControlsStylesCode = "BM_CusBottleEdit";
            this.Name = "BM_CusBottleEdit";
            this.QueryConditionObjectCode = "CusCode";
            this.QueryConditionComObjectCode = "";
            this.ServerInsertOperationObjectCode = "BM_CusBottle_Insert";
            this.ServerQueryOperationObjectCode = "BM_CusBottle_QueryOne";
            this.ServerUpdateOperationObjectCode = "BM_CusBottle_Update";
            this.OperationStateChange += new System.EventHandler(this.BM_CusBottleEdit_OperationStateChange);
            this.Load += new System.EventHandler(this.BM_CusBottleEdit_Load);
        }
        #endregion


        #region 后台操作函数
        private bool SaveOperation()
        {
            bool Result;
            DataSet InDataSet;
            DataSet OutDataSet = null;
            // A validation failure returns before any DataSet is built, so nothing is sent to the
            // server.
            if (!CommonlyInputDataValidity()) return false;

            Result = false;
            InDataSet = null;

            //初始化InDataSet 并调用采集数据函数采集数据
            if (OperationState == 0)
            {
                //InsertOperate
                InDataSet = new AccessDataSet().CreatInDataSet(ServerInsertOperationObjectCode);
                CommonlyInputGetData(InDataSet);
            }
            if (OperationState == 1)
            {
                //UpdateOperate
                InDataSet = new AccessDataSet().CreatInDataSet(ServerUpdateOperationObjectCode);
                CommonlyInputGetData(InDataSet);
            }

            // InDataSet stays null when OperationState is neither 0 nor 1, as in browse mode, so
            // the save returns false without any message.
            if (InDataSet == null) return false;

            //执行后台操作
            if (StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet))
            {
                // QueryData is the list form's table. When it was handed in, the saved record is
                // fetched again with the QueryOne operation, and its MainTableName table goes to
                // UpdateQueryData, so the list reflects the save without a full reload.
                if (QueryData != null)
                {
                    UpdateQueryCondition();
                    DataSet od;
                    if (QueryOperation(ServerQueryOperationObjectCode, out od))
                        UpdateQueryData(od.Tables[MainTableName]);
                }

                //关闭上面的filterPanel
                if (Filter.mPanel != null)
                {
                    Filter.mPanel.FilterClose();
                }


                Result = true;
                MessageWindow.Show("保存完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

            return Result;
        }

        //浏览操作函数
        private bool BrowseOperation()
        {
            DataSet OutDataSet;

            //执行后台操作
            if (QueryOperation(ServerQueryOperationObjectCode, out OutDataSet))
            {
                // An empty result means the key in QueryCondition no longer matches a row. The
                // form reports the record as deleted and returns false, which makes Load clear
                // IsAllowOperation.
                if (OutDataSet.Tables[MainTableName].Rows.Count == 0)
                {
                    MessageWindow.Show("当前记录已被删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                CommonlyInputBrowseData(OutDataSet);

                return true;
            }
            else
                return false;
        }

        private bool QueryOperation(string ObjectCode, out DataSet OutDataSet)
        {
            DataSet InDataSet;
            // The out parameter must be assigned on every path; the service call may then replace
            // it through ref.
            OutDataSet = null;

            //初始化InDataSet 并准备查询条件
            InDataSet = new AccessDataSet().CreatInDataSet(ObjectCode);
            // QueryCondition is a table owned by the caller, and a DataTable can belong to only
            // one DataSet. It is removed again by the name "QueryCondition" on both paths before
            // disposal, so the same table can be added on the next query; this relies on the table
            // carrying that name.
            InDataSet.Tables.Add(QueryCondition);

            //执行查询
            if (StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet))
            {
                InDataSet.Tables.Remove("QueryCondition");
                InDataSet.Dispose();

                return true;
            }
            else
            {
                InDataSet.Tables.Remove("QueryCondition");
                InDataSet.Dispose();

                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                    StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }
        #endregion

        #region 自动事件处理函数
        /// <summary>
        /// Copy is true when the list opens a new record prefilled from an existing one:
        /// OperationState is 0, yet the source record is still browsed into the controls, and
        /// saving then inserts it.
        /// </summary>
        private void BM_CusBottleEdit_Load(object sender, EventArgs e)
        {
            //如果是修改或浏览 调用浏览后台函数
            if (OperationState == 1 || OperationState == 2 || Copy)
                if (!BrowseOperation()) IsAllowOperation = false;
        }
        #endregion
        #region 按钮事件处理函数
        private void SaveButton_Click(object sender, System.EventArgs e)
        {	//保存
            if (SaveOperation())
            {
                // After a successful insert the form stays open in insert mode for the next entry;
                // after an update it closes.
                if (OperationState == 0)
                    OperationState = 0; //清空输入，继续新增
                else
                    Close();
            }
        }
        private void CancelOperationButton_Click(object sender, System.EventArgs e)
        {	//退出
            Close();
        }
        #endregion
        #region 其他功能函数
        private void BM_CusBottleEdit_OperationStateChange(object sender, EventArgs e)
        {
            // Browse mode disables saving; no other state re-enables the button here.
            if (OperationState == 2)
                SaveButton.Enabled = false;
        }
        #endregion
    }
}
