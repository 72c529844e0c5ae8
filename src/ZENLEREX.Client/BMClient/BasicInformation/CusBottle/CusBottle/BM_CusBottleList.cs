/*
 * Lists all customer bottle records in a grid and opens BM_CusBottleEdit as a modal dialog to add,
 * copy, update or browse one of them. The grid is filled through the QueryAll server operation
 * when the form loads and when Refresh is pressed. Toolbar clicks and the F5, F3 and Ctrl+C
 * shortcuts pass a button Tag to SecurityOperation, which checks the BM_CusBottle_Edit permission
 * for changing actions. They then dispatch on the same Tag string. The edit form receives
 * QueryReturnTable, so a save there updates this list's data.
 */
using System;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl.GridQuery;

namespace ZENLEREX.Client.BM
{
    /// <summary>
    /// BM_CusBottleList 的摘要说明。
    /// </summary>
    public class BM_CusBottleList : FrmList
    {
        /// <summary>
        /// Toolbar buttons are told apart by their Tag strings, which must match the case labels in
        /// toolBarBase_ButtonClick and SecurityOperation. DelButton is hidden, and toolBarButton4
        /// and toolBarButton5 are untagged separators.
        /// </summary>
        private System.Windows.Forms.ToolBarButton AddButton;
        private System.Windows.Forms.ToolBarButton UpdateButton;
        private System.Windows.Forms.ToolBarButton DelButton;
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton CopyButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton BrowseButton;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public BM_CusBottleList()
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BM_CusBottleList));
            this.CopyButton = new System.Windows.Forms.ToolBarButton();
            this.AddButton = new System.Windows.Forms.ToolBarButton();
            this.UpdateButton = new System.Windows.Forms.ToolBarButton();
            this.DelButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.BrowseButton = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            this.gridQuery1.Name = "gridQuery1";
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.DoubleClick += new System.EventHandler(this.gridQuery1_DoubleClick);
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.BrowseButton,
            this.CopyButton,
            this.AddButton,
            this.UpdateButton,
            this.DelButton,
            this.toolBarButton5,
            this.RefreshButton,
            this.toolBarButton4,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.TitleBar.Name = "TitleBar";
            // 
            // CopyButton
            // 
            this.CopyButton.ImageIndex = 7;
            this.CopyButton.Tag = "CopyButton";
            this.CopyButton.Text = "复制";
            this.CopyButton.ToolTipText = "通过复制当前记录内容来新增一条记录(Ctrl+C)";
            // 
            // AddButton
            // 
            this.AddButton.ImageIndex = 3;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一条记录(F5)";
            // 
            // UpdateButton
            // 
            this.UpdateButton.ImageIndex = 4;
            this.UpdateButton.Tag = "UpdateButton";
            this.UpdateButton.Text = "修改";
            this.UpdateButton.ToolTipText = "修改当前记录内容(F3)";
            // 
            // DelButton
            // 
            this.DelButton.ImageIndex = 5;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删除";
            this.DelButton.Visible = false;
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.Pushed = true;
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.RefreshButton.ToolTipText = "刷新当前表格内容";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // BrowseButton
            // 
            this.BrowseButton.ImageIndex = 6;
            this.BrowseButton.Tag = "BrowseButton";
            this.BrowseButton.Text = "浏览";
            this.BrowseButton.ToolTipText = "浏览当前记录详细内容";
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BrowseQueryConditionColmnsCode = "CusCode";
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "BM_CusBottleList";
            this.Name = "BM_CusBottleList";
            this.ServerDelOperationObjectCode = "BM_CusBottle_Delete";
            this.ServerQueryOperationObjectCode = "BM_CusBottle_QueryAll";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BM_CusBottleList_KeyDown);
            this.Load += new System.EventHandler(this.BM_CusBottleList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

        }

        #endregion

        #region 按钮操作函数
        //增加记录操作
        private void AddRowOperation()
        {
            // A new record needs no query condition, so only the shared list table and the insert
            // state are set before the modal dialog opens.
            BM_CusBottleEdit f = new BM_CusBottleEdit();
            f.QueryData = QueryReturnTable;
            f.OperationState = 0;

            f.ShowDialog();
        }
        //修改或浏览记录操作
        private void BrowseRowOperation(int OperationState, bool Copy)
        {
            // Returns when the grid holds only its fixed header rows or the header row is current.
            // With one fixed row, Rows.Count 1 means no data and Row 0 means the header is
            // selected, so there is no record to open.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed
                || gridQuery1.Row == gridQuery1.Rows.Fixed - 1) return;
            // Refreshes BrowseRowQueryCondition before it is passed on as the edit form's
            // QueryCondition, which that form adds to and removes from its query DataSet.
            UpdateBrowseRowQueryCondition();

            BM_CusBottleEdit f = new BM_CusBottleEdit();
            // The Copy actions set this together with OperationState 0, so the dialog loads the
            // selected record yet saves it as a new one.
            f.Copy = Copy;
            f.QueryCondition = BrowseRowQueryCondition;
            f.OperationState = OperationState;
            f.QueryData = QueryReturnTable;
            f.ShowDialog();
        }
        //删除记录
        private void DeleteButtonOperation()
        {
            DeleteOperation();
        }
        #endregion

        #region 自动事件函数
        private void BM_CusBottleList_Load(object sender, System.EventArgs e)
        {//加载刷新记录
            // Fills the grid through the inherited query as soon as the form loads.
            QueryOperation();
        }

        #endregion
        #region 按钮事件函数
        private void gridQuery1_DoubleClick(object sender, EventArgs e)
        {	//浏览
            BrowseRowOperation(2, false);
        }
        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Separators carry no Tag, so clicks on them stop here.
            if (e.Button.Tag == null)
            {
                return;
            }
            if (!SecurityOperation(sender, e.Button.Tag.ToString())) return;
            switch (e.Button.Tag.ToString())
            {
                case "CopyButton":
                    BrowseRowOperation(0, true);  //复制
                    break;
                case "AddButton":
                    AddRowOperation(); //增加
                    break;
                case "UpdateButton":
                    BrowseRowOperation(1, false); //修改
                    break;
                case "BrowseButton":
                    BrowseRowOperation(2, false);	//浏览
                    break;
                case "DelButton":
                    DeleteButtonOperation(); //删除
                    break;
                case "RefreshButton":
                    QueryOperation(); //刷新
                    break;
                case "SysHelpButton":
                    // Help is raised by sending an F1 keystroke to the application.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    Close();				//退出
                    break;
            }
        }

        #endregion
        #region 键按钮操作
        private void BM_CusBottleList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {	/*快捷键定义
				F5--增加； F3--修改； ctrl+c--复制
				*/
                case Keys.F5:				//增加
                    // A shortcut acts only while its toolbar button is enabled, and then passes
                    // the same permission check as a click.
                    if (AddButton.Enabled)
                    {
                        if (!SecurityOperation(sender, AddButton.Tag.ToString())) return;
                        AddRowOperation();
                    }
                    break;
                case Keys.F3:				//修改
                    if (UpdateButton.Enabled)
                    {
                        if (!SecurityOperation(sender, UpdateButton.Tag.ToString())) return;
                        BrowseRowOperation(1, false);
                    }
                    break;
                case Keys.C:				//复制
                    // Keys.C acts only with Ctrl held down; a plain C keystroke is ignored.
                    if (((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        && CopyButton.Enabled)
                    {
                        if (!SecurityOperation(sender, CopyButton.Tag.ToString())) return;
                        BrowseRowOperation(0, true);
                    }
                    break;
                case Keys.F1:				//帮助
                    break;
            }

        }
        #endregion
        #region 权限处理
        private bool SecurityOperation(Object sender, string KeyString)
        {
            // An empty key needs no permission.
            if (KeyString.Trim() == "") return true;
            switch (KeyString)
            {
                case "CopyButton":
                    return CommonFunction.Security("BM_CusBottle_Edit");
                case "AddButton":
                    return CommonFunction.Security("BM_CusBottle_Edit");
                case "UpdateButton":
                    // Update is let through without asking for the permission when no data row is
                    // selected, because the row guard in BrowseRowOperation then opens nothing.
                    if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed
                        || gridQuery1.Row == gridQuery1.Rows.Fixed - 1) return true;
                    return CommonFunction.Security("BM_CusBottle_Edit");
                case "DelButton":
                    // Delete uses the same no-row check before asking for the permission.
                    if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed
                        || gridQuery1.Row == gridQuery1.Rows.Fixed - 1) return true;
                    return CommonFunction.Security("BM_CusBottle_Edit");

            }
            // Browse, Refresh, Help, Exit and any other tag need no permission.
            return true;
        }
        #endregion
    }
}
