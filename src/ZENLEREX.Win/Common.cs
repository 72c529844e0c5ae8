/*
 * Shared back-end plumbing for the forms. Every request DataSet starts with a one-row ObjectCode
 * table that names the server operation, and callers add tables such as QueryCondition before
 * passing it to the service held in StaticVariable. Security asks SYS_UserRight_QueryOne whether
 * the current user holds a function and warns when not. InputControlsStyles supplies the Style
 * rows that the forms build their inputs and grid captions from.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.WebService;

namespace ZENLEREX.Win.Common
{
    public class AccessDataSet
    {
        //生成送往后台的数据集，带对象编码
        public DataSet CreatInDataSet(string ObjectCode)
        {
            DataSet InDataSet = new DataSet("InDataSet");
            InDataSet.Tables.Add("ObjectCode").Columns.Add("ObjectCode");
            InDataSet.Tables["ObjectCode"].Rows.Add(ObjectCode);
            return InDataSet;
        }
    }

    public static class StaticVariable
    {
        public static ZENLEREXWebService sZENLEREXWebService;
        public static string MessageBoxTitle = "系统提示";
        //当前用户
        public static string UserCode;
    }

    public static class MessageWindow
    {
        public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            return MessageBox.Show(Text, Caption, Buttons, Icon);
        }
    }

    public static class CommonFunction
    {
        private static DataTable Styles;

        //当前用户是否有此功能的权限
        public static bool Security(string FunctionCode)
        {
            DataSet InDataSet = new AccessDataSet().CreatInDataSet("SYS_UserRight_QueryOne");
            DataTable QueryCondition = InDataSet.Tables.Add("QueryCondition");
            QueryCondition.Columns.Add("UserCode");
            QueryCondition.Columns.Add("FunctionCode");
            QueryCondition.Rows.Add(StaticVariable.UserCode, FunctionCode);
            DataSet OutDataSet = null;
            // The right is granted only when the call succeeds and its first table returns at
            // least one row, so a failed call also ends in the warning.
            if (StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet) && OutDataSet.Tables[0].Rows.Count > 0)
                return true;
            MessageWindow.Show("您没有此操作的权限！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        //界面样式，取自程序目录下的 Styles.xml
        public static DataRow[] InputControlsStyles(string StylesCode)
        {
            // Styles.xml is read on the first call only and kept in the static Styles table for
            // all later calls.
            if (Styles == null)
            {
                DataSet StylesDataSet = new DataSet();
                StylesDataSet.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Styles.xml"));
                Styles = StylesDataSet.Tables["Style"];
            }
            return Styles.Select("StylesCode = '" + StylesCode + "'");
        }
    }
}
