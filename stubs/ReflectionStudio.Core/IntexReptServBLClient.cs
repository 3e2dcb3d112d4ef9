// Plain stand-in for the report server's client; the server runs the SQL on the ERP's Oracle
// database, and neither can be had here. It keeps the SQL it was sent and answers with a copy of
// Answer, which its user fills; it makes up no rows.
using System.Data;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        public string LastSql;
        public DataSet Answer = new DataSet();

        public DataSet Query(string sql)
        {
            LastSql = sql;
            return Answer.Copy();
        }
    }
}
