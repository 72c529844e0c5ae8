// 替代件：ZENLEREX 后台 Web 服务的最小替代。对象编码为 <表名>_<操作>，
// 在 XML 数据文件（含架构与主键）的 DataSet 上执行，每次修改后保存。
using System;
using System.Data;
using System.Linq;

namespace ZENLEREX.WebService
{
    public class ZENLEREXWebService
    {
        private readonly string FileName;
        private readonly DataSet Data = new DataSet();

        public ZENLEREXWebService(string FileName)
        {
            this.FileName = FileName;
            Data.ReadXml(FileName);
        }

        public bool Execute(DataSet InDataSet, ref DataSet OutDataSet)
        {
            string ObjectCode = InDataSet.Tables["ObjectCode"].Rows[0][0].ToString();
            int i = ObjectCode.LastIndexOf('_');
            OutDataSet = new DataSet();
            try
            {
                DataTable Table = Data.Tables[ObjectCode.Substring(0, i)] ?? throw new Exception("未知的对象编码：" + ObjectCode);
                DataTable Result = Table.Clone();
                switch (ObjectCode.Substring(i + 1))
                {
                    case "Insert":
                        foreach (DataRow Row in InDataSet.Tables[Table.TableName].Rows)
                            Table.Rows.Add(SetValues(Table.NewRow(), Row));
                        break;
                    case "Update":
                        foreach (DataRow Row in InDataSet.Tables[Table.TableName].Rows)
                            SetValues(Table.Rows.Find(Table.PrimaryKey.Select(c => Row[c.ColumnName]).ToArray())
                                ?? throw new Exception("记录不存在！"), Row);
                        break;
                    case "Delete":
                        DataRow[] Rows = QueryRows(Table, InDataSet.Tables["QueryCondition"]);
                        if (Rows.Length == 0) throw new Exception("记录不存在！");
                        foreach (DataRow Row in Rows) Row.Delete();
                        break;
                    case "QueryOne":
                        foreach (DataRow Row in QueryRows(Table, InDataSet.Tables["QueryCondition"])) Result.ImportRow(Row);
                        break;
                    case "QueryAll":
                        Result = Table.Copy();
                        break;
                    default:
                        throw new Exception("未知的对象编码：" + ObjectCode);
                }
                if (Data.HasChanges())
                {
                    Data.AcceptChanges();
                    Data.WriteXml(FileName, XmlWriteMode.WriteSchema);
                }
                OutDataSet.Tables.Add(Result);
                return true;
            }
            catch (Exception ex)
            {
                Data.RejectChanges();
                OutDataSet.Tables.Add("Exception").Columns.Add("Message");
                OutDataSet.Tables["Exception"].Rows.Add(ex.Message);
                return false;
            }
        }

        //按传入行的列给记录赋值
        private static DataRow SetValues(DataRow Target, DataRow Source)
        {
            foreach (DataColumn Column in Source.Table.Columns)
                Target[Column.ColumnName] = Source[Column];
            return Target;
        }

        //查询条件各列都相等的记录
        private static DataRow[] QueryRows(DataTable Table, DataTable QueryCondition)
        {
            return Table.Select().Where(Row => QueryCondition.Columns.Cast<DataColumn>()
                .All(c => Row[c.ColumnName].ToString() == QueryCondition.Rows[0][c].ToString())).ToArray();
        }
    }
}
