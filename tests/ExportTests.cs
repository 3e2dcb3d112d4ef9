/*
 * Runs the export end to end. A table shaped like the query result is written by VELBETORReport
 * through VELBETORData's ExcelAgent. The dated workbook is then read back with NPOI to check the
 * title, cell positions and number conversion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class ExportTests
    {
        [Fact]
        public void Export_WritesTheLastQueryIntoTheDatedWorkbook()
        {
            // A fresh random folder under temp serves as ROOTDRIVE, and it is deleted at the end.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                { "Company", "EVBEREL" }, { "ExcelFile", @"EVBEREL\EVBERELReport.xls" }, { "ROOTDRIVE", root },
            };
            DataSet setUI = new DataSet();
            DataTable wastamm = setUI.Tables.Add("WASTAMM");
            wastamm.Columns.Add("QTY", typeof(decimal));
            wastamm.Columns.Add("ORDERNO", typeof(string));
            wastamm.Columns.Add("VKPERL", typeof(string));
            wastamm.Columns.Add("DA", typeof(string));
            wastamm.Rows.Add(12.5m, "K1-123", "20261120", "上旬");
            wastamm.Rows.Add(3m, "K1-124", "20261121", "下旬");

            VELBETORData data = new VELBETORData(dic);
            data.exAgent._app.Visible = false;
            VELBETORReport report = new VELBETORReport(dic);
            report.dsSource = setUI;
            report.PrintType = "OpenExcel";
            // The report writes through the data object's agent, so both share one workbook.
            report.exAgent = data.exAgent;
            report.WriteExcelReport("OpenExcel");

            // The expected file sits in the report folder under the root and is named by the title
            // plus today's date as yyyyMMdd.
            string file = Path.Combine(root, "销售部订单统计", "订单统计" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
            Assert.True(File.Exists(file));
            ISheet sheet;
            using (FileStream stream = File.OpenRead(file))
            {
                sheet = new HSSFWorkbook(stream).GetSheetAt(0);
            }
            Assert.Equal("订单统计", sheet.GetRow(0).GetCell(0).StringCellValue);
            // Data starts at sheet row 3 (index 2), below the title. Column index 12 holds QTY and
            // must end up numeric, not text.
            IRow first = sheet.GetRow(2);
            Assert.Equal("20261120", first.GetCell(0).StringCellValue);
            Assert.Equal("K1-123", first.GetCell(3).StringCellValue);
            Assert.Equal("上旬", first.GetCell(39).StringCellValue);
            Assert.Equal(CellType.Numeric, first.GetCell(12).CellType);
            Assert.Equal(12.5, first.GetCell(12).NumericCellValue);
            Assert.Equal("K1-124", sheet.GetRow(3).GetCell(3).StringCellValue);
            Directory.Delete(root, true);
        }
    }
}
