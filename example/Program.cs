// Does the report shell's part and no more: builds the dictionary, sets VELBETOR up and shows it.
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.IO;
using System.Windows;
using WPFExcelReport;

static class Program
{
    [STAThread]
    static void Main()
    {
        Dictionary<string, object> dicParamater = new Dictionary<string, object>
        {
            // The queries go through the report server, so the connection needs no connection string.
            { "OracleDB", new OracleConnection() },
            { "proxy", new IntexReptServBLClient() },
            { "Company", "EVBEREL" },
            { "ExcelFile", @"EVBEREL\EVBERELReport.xls" },
            { "ROOTDRIVE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IntexReport") },
        };
        VELBETOR screen = new VELBETOR();
        screen.SetUp(dicParamater);
        new Application().Run(new Window { Title = screen.Name, Content = screen });
    }
}
