/*
 * Base class for the data classes, holding the parameter dictionary, the Oracle and report-server
 * handles and, when built from the dictionary, an ExcelAgent. Queries go through proxy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Windows.Controls;

namespace WPFExcelReport
{
    //数据类的基类
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand;
        public ExcelAgent exAgent;
        public Dictionary<string, Object> DicGlobalPara;

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, Object> DicGlobalPara)
        {
            this.DicGlobalPara = DicGlobalPara;
            exAgent = new ExcelAgent();
        }

        //通过报表服务器执行查询
        public DataSet Connect2Proxy(OracleCommand command)
        {
            // Only the command's SQL text is sent, so proxy must be set before any query runs.
            return proxy.Query(command.CommandText);
        }

        //右边 length 个字符
        public string Right(string value, int length)
        {
            // Right("000123", 3) gives "123". A length at or above the string's length returns the
            // string whole.
            return value.Length <= length ? value : value.Substring(value.Length - length);
        }

        //日期控件的日期, yyyyMMdd
        public string GetDate(object sender)
        {
            return ((DatePicker)sender).SelectedDate.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
