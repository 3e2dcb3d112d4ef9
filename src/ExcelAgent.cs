/*
 * Writes .xls workbooks with NPOI. Open loads a template, SetCurrentSheet picks a sheet, and the
 * setters and DataTableToExcel fill cells. Save then writes the workbook to the temp-folder file
 * that CreateNewSheet named. Rows and columns come in 1-based and Cell turns them 0-based. The
 * workbook and sheet are shared state, so Open and SetCurrentSheet must run before any cell call.
 */
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace WPFExcelReport
{
    //用 NPOI 写 .xls 报表, 行列从 1 起
    public class ExcelAgent
    {
        public ExcelApplication _app = new ExcelApplication();
        public string Company, strExcelFile, FileName;
        private IWorkbook workbook;
        private ISheet sheet;

        public void Open(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        //新工作簿由打开的模板而来, 存为以 fileName 命名的临时文件
        public void CreateNewSheet(string fileName, string standard, string orderno, string posno, string x)
        {
            // This is the file Save writes to, inside the user's temp folder.
            FileName = Path.Combine(Path.GetTempPath(), fileName);
        }

        public void SetCurrentSheet(int index)
        {
            sheet = workbook.GetSheetAt(index - 1);
        }

        public void SetCellValue(int row, int col, string value)
        {
            Cell(row, col).SetCellValue(value);
        }

        public void SetCellValue(int row, int col, double value)
        {
            Cell(row, col).SetCellValue(value);
        }

        public void DataTableToExcel(DataTable table, int row, int col)
        {
            foreach (DataRow dataRow in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    // Every value goes in as text through ToString, so numbers need
                    // BatchConvert2Number afterwards. A table of 2 rows and 3 columns placed at
                    // (3, 1) fills rows 3-4, columns 1-3.
                    SetCellValue(row, col + i, dataRow[i].ToString());
                }
                row++;
            }
        }

        //区域内以文本存放的数字改为数字
        public void BatchConvert2Number(int row1, int col1, int row2, int col2)
        {
            for (int row = row1; row <= row2; row++)
            {
                for (int col = col1; col <= col2; col++)
                {
                    ICell cell = Cell(row, col);
                    double number;
                    // Only text cells that parse as a double in the current culture change. Other
                    // text and all non-text cells stay as they are.
                    if (cell.CellType == CellType.String && double.TryParse(cell.StringCellValue, out number))
                    {
                        cell.SetCellValue(number);
                    }
                }
            }
        }

        public void Save(string path)
        {
            // The target is FileName, so CreateNewSheet must have run first, and an existing file
            // there is overwritten.
            using (FileStream stream = File.Create(FileName))
            {
                workbook.Write(stream);
            }
        }

        public void Close()
        {
            workbook.Close();
            // With both cleared, CheckWorkBook sees no open workbook, and cell calls fail until
            // Open runs again.
            workbook = null;
            sheet = null;
        }

        //关掉上次导出没关的工作簿
        public void CheckWorkBook(string name)
        {
            if (workbook != null)
            {
                Close();
            }
        }

        private ICell Cell(int row, int col)
        {
            // Missing rows and cells are created, so writing anywhere on the sheet works.
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            return sheetRow.GetCell(col - 1) ?? sheetRow.CreateCell(col - 1);
        }
    }
}
