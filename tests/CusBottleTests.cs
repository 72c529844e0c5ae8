/*
 * xUnit tests that drive the customer bottle list and its edit dialog through the real forms
 * against a fresh temporary copy of ZENLEREX.xml for each test. Do triggers a toolbar button, key
 * or double-click. While that call pumps messages, a timer answers each edit dialog that comes to
 * the top with the next queued action, and records and closes any other form as a message. Server
 * calls the service directly, either to arrange data or to check what was saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.BM;
using ZENLEREX.WebService;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl.GridQuery;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CusBottleTests : IDisposable
{
    private readonly BM_CusBottleList List;
    private readonly List<string> Messages = new List<string>();
    private int Opened;

    public CusBottleTests()
    {
        // Each test works on its own temporary copy of the data file, so changes made through the
        // service never reach the shipped ZENLEREX.xml or other tests.
        string DataFile = Path.GetTempFileName();
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENLEREX.xml"), DataFile, true);
        StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(DataFile);
        StaticVariable.UserCode = "admin";
        List = new BM_CusBottleList();
        List.Show();
    }

    public void Dispose() => List.Dispose();

    #region 辅助
    private GridQuery Grid => List.Controls.OfType<GridQuery>().Single();
    private DataTable Shown => (DataTable)Grid.DataSource;

    /// <summary>
    /// Invokes a non-public instance method by reflection. It raises the protected OnDoubleClick,
    /// OnKeyDown and OnButtonClick handlers as user input would.
    /// </summary>
    private static T Call<T>(object Target, string Method, params object[] Args) => (T)Target.GetType().GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Target, Args);
    /// <summary>
    /// Searches all nested controls by name and takes the first match, so a missing name throws.
    /// </summary>
    private static Control Field(Form Dialog, string Name) => Dialog.Controls.Find(Name, true)[0];

    //由按钮、键或双击触发，依次应答弹出的输入窗口，消息框记下后关闭
    private void Do(string How, params Action<BM_CusBottleEdit>[] Answers)
    {
        Queue<Action<BM_CusBottleEdit>> Queue = new Queue<Action<BM_CusBottleEdit>>(Answers);
        Form Seen = null;
        Timer Timer = new Timer { Interval = 50 };
        Timer.Tick += (s, e) =>
        {
            // The last open form is taken as the top one. Only the list and the form handled on
            // the previous tick are skipped, so a dialog that returns to the top after a message
            // box is counted again and given the next action.
            Form Top = Application.OpenForms.Cast<Form>().Last();
            if (Top == List || Top == Seen) return;
            Seen = Top;
            if (Top is BM_CusBottleEdit Dialog)
            {
                Opened++;
                // The answer is posted with BeginInvoke so it runs on the dialog's message loop
                // after the tick. When no answers remain, the dialog is simply closed.
                Top.BeginInvoke(Queue.Count > 0 ? Queue.Dequeue() : d => d.Close(), Dialog);
            }
            else
            {
                Messages.Add((string)Top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Top));
                Top.Close();
            }
        };
        Timer.Start();
        ToolBar Bar = List.Controls.OfType<ToolBar>().Single();
        // Key names such as F3 or F5 are parsed into Keys, and any other How is taken as the Tag
        // of exactly one toolbar button.
        if (How == "DoubleClick") Call<object>(Grid, "OnDoubleClick", EventArgs.Empty);
        else if (How.StartsWith("F")) Call<object>(List, "OnKeyDown", new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), How)));
        else Call<object>(Bar, "OnButtonClick", new ToolBarButtonClickEventArgs(Bar.Buttons.Cast<ToolBarButton>().Single(b => (string)b.Tag == How)));
        // The timer lives only for the triggered call, so forms opened later are not answered.
        Timer.Dispose();
    }

    private static void Save(BM_CusBottleEdit Dialog, string CusCode, string CusName)
    {
        Field(Dialog, "CusCode").Text = CusCode;
        Field(Dialog, "CusName").Text = CusName;
        ((Button)Field(Dialog, "SaveButton")).PerformClick();
    }

    private static DataTable Server(string ObjectCode, string CusCode = null)
    {
        DataSet InDataSet = new AccessDataSet().CreatInDataSet(ObjectCode);
        if (CusCode != null) InDataSet.Tables.Add("QueryCondition").Columns.Add("CusCode").Table.Rows.Add(CusCode);
        DataSet OutDataSet = null;
        Assert.True(StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet));
        return OutDataSet.Tables[0];
    }

    private static string Name(DataTable Table, string CusCode) => Table.Select("CusCode = '" + CusCode + "'").Single()["CusName"].ToString();
    #endregion

    #region 列表窗口
    [Fact]
    public void OpenShowsAllRecordsWithCaptions()
    {
        Assert.Equal(new[] { "A001", "A002", "A003" }, Shown.Rows.Cast<DataRow>().Select(r => r["CusCode"]));
        Assert.Equal("客户编码", Grid.Columns["CusCode"].HeaderText);
        Assert.Equal("存瓶数", Grid.Columns["BottleQty"].HeaderText);
    }

    [Fact]
    public void RefreshShowsServerChanges()
    {
        Server("BM_CusBottle_Delete", "A002");
        Do("RefreshButton");
        Assert.Equal(2, Shown.Rows.Count);
    }

    [Theory]
    [InlineData("BrowseButton", 2, false)]
    [InlineData("DoubleClick", 2, false)]
    [InlineData("CopyButton", 0, true)]
    [InlineData("AddButton", 0, false)]
    [InlineData("F5", 0, false)]
    [InlineData("UpdateButton", 1, false)]
    [InlineData("F3", 1, false)]
    public void ButtonsOpenEditInState(string How, int State, bool Copy)
    {
        BM_CusBottleEdit Edit = null;
        // The answer keeps the dialog and closes it at once, so the state, copy flag, shared table
        // and key condition set by the list can be checked.
        Do(How, d => { Edit = d; d.Close(); });
        Assert.Equal(State, Edit.OperationState);
        Assert.Equal(Copy, Edit.Copy);
        Assert.Same(Shown, Edit.QueryData);
        // Add and F5 open a new record without a key condition, and every other way targets the
        // first row, A001.
        Assert.Equal(How.Contains("Add") || How == "F5" ? null : "A001", Edit.QueryCondition?.Rows[0]["CusCode"]);
    }

    [Fact]
    public void NoRowOpensNothing()
    {
        // Once every record is deleted and the list is refreshed, there is no current row, so none
        // of these buttons may open a dialog.
        foreach (string CusCode in new[] { "A001", "A002", "A003" }) Server("BM_CusBottle_Delete", CusCode);
        Do("RefreshButton");
        Do("BrowseButton");
        Do("UpdateButton");
        Do("CopyButton");
        Assert.Equal(0, Opened);
    }

    [Fact]
    public void DeleteRemovesCurrentRecord()
    {
        Do("DelButton");
        Assert.Empty(Server("BM_CusBottle_QueryOne", "A001").Rows);
        Assert.Equal(new[] { "A002", "A003" }, Shown.Rows.Cast<DataRow>().Select(r => r["CusCode"]));
    }

    [Fact]
    public void UserWithoutRightIsRefused()
    {
        StaticVariable.UserCode = "guest";
        Do("AddButton");
        Do("DelButton");
        Assert.Equal(new[] { "您没有此操作的权限！", "您没有此操作的权限！" }, Messages);
        Assert.Equal(0, Opened);
        Assert.Equal(3, Server("BM_CusBottle_QueryAll").Rows.Count);
    }

    [Fact]
    public void HelpAndExit()
    {
        Do("SysHelpButton");
        Do("ExitButton");
        Assert.True(List.IsDisposed);
    }
    #endregion

    #region 输入窗口
    [Fact]
    public void AddSavesAndStaysOpenForNext()
    {
        string Left = null;
        // The first answer plants a Filter panel and saves A009. The second answer runs on the
        // same dialog, still open after the message, and reads its cleared code box.
        Do("AddButton", d => { Filter.mPanel = new Filter(); Save(d, "A009", "新客户"); }, d => { Left = Field(d, "CusCode").Text; d.Close(); });
        Assert.Equal(new[] { "保存完毕！" }, Messages);
        Assert.Equal("", Left);
        Assert.Null(Filter.mPanel);
        Assert.Equal("新客户", Name(Server("BM_CusBottle_QueryAll"), "A009"));
        Assert.Equal("新客户", Name(Shown, "A009"));
    }

    [Fact]
    public void SaveErrorsSendNothing()
    {
        // A blank required name is refused, and the duplicate key A001 gives a second message
        // naming A001. Neither attempt changes the stored records.
        Do("AddButton", d => Save(d, "A009", ""), d => Save(d, "A001", "重复"));
        Assert.Equal("客户名称不能为空！", Messages[0]);
        Assert.Contains("A001", Messages[1]);
        Assert.Equal(2, Messages.Count);
        Assert.Equal(3, Server("BM_CusBottle_QueryAll").Rows.Count);
        Assert.Equal("东方化工", Name(Server("BM_CusBottle_QueryAll"), "A001"));
    }

    [Fact]
    public void UpdateSavesAndCloses()
    {
        string Before = null;
        // Opened stays 1 only if the dialog closes after the save message instead of returning to
        // the top.
        Do("UpdateButton", d => { Before = Field(d, "CusName").Text; Save(d, "A001", "东方化工二厂"); });
        Assert.Equal("东方化工", Before);
        Assert.Equal(new[] { "保存完毕！" }, Messages);
        Assert.Equal(1, Opened);
        Assert.Equal("东方化工二厂", Name(Server("BM_CusBottle_QueryAll"), "A001"));
        Assert.Equal("东方化工二厂", Name(Shown, "A001"));
        Assert.Equal(3, Shown.Rows.Count);
    }

    [Fact]
    public void CopyAddsSecondRecord()
    {
        Do("CopyButton", d => Save(d, "A010", Field(d, "CusName").Text));
        Assert.Equal(new[] { "保存完毕！" }, Messages);
        DataTable All = Server("BM_CusBottle_QueryAll");
        Assert.Equal("东方化工", Name(All, "A010"));
        Assert.Equal("东方化工", Name(All, "A001"));
        Assert.Equal(4, Shown.Rows.Count);
    }

    [Fact]
    public void BrowseShowsRecordAndCancelCloses()
    {
        string CusName = null;
        bool SaveEnabled = true;
        Do("BrowseButton", d => { CusName = Field(d, "CusName").Text; SaveEnabled = Field(d, "SaveButton").Enabled; ((Button)Field(d, "CancelOperationButton")).PerformClick(); });
        Assert.Equal("东方化工", CusName);
        Assert.False(SaveEnabled);
        Assert.Equal(1, Opened);
    }

    [Fact]
    public void DeletedRecordDoesNotStayOpen()
    {
        Server("BM_CusBottle_Delete", "A001");
        Do("UpdateButton");
        Assert.Equal(new[] { "当前记录已被删除！" }, Messages);
        Assert.Equal(0, Opened);
    }
    #endregion
}
