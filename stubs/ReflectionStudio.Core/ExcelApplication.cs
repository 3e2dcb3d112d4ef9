// Plain stand-in for the Excel application, which can't be had here; the workbook itself is
// written with NPOI by ExcelAgent.
namespace WPFExcelReport
{
    public class ExcelApplication
    {
        public bool Visible;
    }
}
