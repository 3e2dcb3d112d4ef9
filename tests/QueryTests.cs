/*
 * Tests BuildVELBETORData against a report client that records the SQL it was sent. One test feeds
 * a canned answer and checks the decoded text columns, the DA mapping and the filter clauses in
 * the SQL. The other checks that a date which is no number is refused before any SQL goes out.
 * Filter builds the screen's query row, and Data wires in the client.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class QueryTests
    {
        private static readonly string[] TextColumns = { "SCHB", "REFERENCES", "PRDNAME", "ARTNAME", "STRNAME", "DESCR",
            "BRANDNAME", "PAYCU", "FINISHING", "KDART", "KDARTBEZ", "KDARTCOLOR", "DELNOTE" };

        // GB2312 text as the database hands it over: its bytes read as ISO-8859-1.
        private static string Raw(string text)
        {
            // Each GB2312 byte becomes one char, so the query must turn the chars back into bytes
            // and decode them as GB2312 to recover the text.
            return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(text));
        }

        // The screen's query row, as btnQuery_Click fills it.
        private static DataRow Filter(string fromDnDate)
        {
            DataTable table = new DataTable("UIData");
            string[] columns = { "POSTYPE", "KRS", "LFD", "CUPO", "STAFF", "ARTICLE", "CUSTOMER", "DESCR",
                "FROMDNDATE", "ENDDNDATE", "FROMDATE", "ENDDATE" };
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            // Values follow the column order above. The quote in O'BRIEN tests escaping, and
            // FROMDATE and ENDDATE span the widest range.
            return table.Rows.Add("AAA", "K1", "000123", "O'BRIEN", "AAAAAAAA", "ART7", "00000045", "",
                fromDnDate, "20261231", "0", "99999999");
        }

        private static VELBETORData Data(IntexReptServBLClient proxy)
        {
            // This uses the parameterless constructor and sets the handles by hand, so no
            // dictionary is needed.
            VELBETORData data = new VELBETORData();
            data.OracleDB = new OracleConnection();
            data.proxy = proxy;
            return data;
        }

        [Fact]
        public void Query_SendsTheFiltersAndDecodesTheAnswer()
        {
            IntexReptServBLClient proxy = new IntexReptServBLClient();
            DataTable answer = proxy.Answer.Tables.Add("Table");
            foreach (string column in TextColumns)
            {
                answer.Columns.Add(column, typeof(string));
            }
            answer.Columns.Add("DA", typeof(string));
            foreach (string da in new[] { "EARLY", "LAST" })
            {
                DataRow row = answer.NewRow();
                foreach (string column in TextColumns)
                {
                    row[column] = Raw("张三 " + column);
                }
                row["DA"] = da;
                answer.Rows.Add(row);
            }

            DataSet result = Data(proxy).BuildVELBETORData(Filter("20261201"));

            DataTable table = result.Tables["WASTAMM"];
            Assert.Equal(2, table.Rows.Count);
            foreach (string column in TextColumns)
            {
                // Every text column must come back as the original text, so the query decodes each
                // of them.
                Assert.Equal("张三 " + column, table.Rows[1][column]);
            }
            // DA codes map to display names in row order: EARLY to 上旬 and LAST to 下旬.
            Assert.Equal("上旬", table.Rows[0]["DA"]);
            Assert.Equal("下旬", table.Rows[1]["DA"]);
            Assert.Contains("A.VKPAUFKRS = 'K1'", proxy.LastSql);
            Assert.Contains("A.VKPAUFLFD = '000123'", proxy.LastSql);
            Assert.Contains("A.VKPKUNDNR = '00000045'", proxy.LastSql);
            // The quote in the customer order value must be doubled inside the SQL literal.
            Assert.Contains("trim(A.VKPKDKOMM) = 'O''BRIEN'", proxy.LastSql);
            Assert.Contains("A.VKPART LIKE '%ART7%'", proxy.LastSql);
            // Dates go in as bare numbers, which is why a date that is no number has to be
            // refused.
            Assert.Contains("A.VKPLIEFTERM >= 20261201", proxy.LastSql);
            Assert.Contains("A.VKPLIEFTERM <= 20261231", proxy.LastSql);
        }

        [Fact]
        public void Query_WithADateThatIsNoNumber_SendsNothingAndFails()
        {
            IntexReptServBLClient proxy = new IntexReptServBLClient();

            Assert.Throws<ArgumentException>(() => Data(proxy).BuildVELBETORData(Filter("0 OR 1=1")));
            // LastSql staying null shows the check runs before the proxy is called.
            Assert.Null(proxy.LastSql);
        }
    }
}
