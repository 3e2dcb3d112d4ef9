/*
 * Produces the order-statistics Excel workbook from a prepared DataSet. WriteExcelReport sets the
 * template, company and sheet standard, picks the output folder and calls ServerShareFile.
 * ServerShareFile has CreateFile fill a temporary workbook and then moves it over any existing
 * file of the same name. CreateFile opens the template through exAgent, creates the sheet and
 * calls FillInExcelData, which puts the WASTAMM table into a fixed column order, writes it from
 * row 3 and converts the numeric columns. Errors are logged in WriteExcelReport and
 * ServerShareFile rather than passed on.
 */
#region 引用命名空间

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.IO;

using ReflectionStudio.Core.Events;
using ReflectionStudio.Core;
#endregion

namespace WPFExcelReport
{
    internal class VELBETORReport : BaseReport
    {
        #region global variable
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        Dictionary<string, Object> dicParamater;
        public DataSet dsResult;

		string ABPAUFFKRS, ABPAUFFLFD, ABPAUFFPOS, DocType;

		/// <summary>
		/// Set from the constructor parameters, but replaced with fixed values in WriteExcelReport;
		/// CreateFile copies them onto exAgent.
		/// </summary>
		string strCompany, strExcelFile;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet setUI = new DataSet();

        // data
        string CellName = "";
        string CellValue = "";
        Dictionary<string, int> qpplan = new Dictionary<string, int>();
        #endregion
        #region function

        public VELBETORReport()
        {
        }

        /// <summary>
        /// The dictionary must contain Company and ExcelFile, or the indexer throws
        /// KeyNotFoundException; ROOTDRIVE is optional.
        /// </summary>
        public VELBETORReport(Dictionary<string, Object> dicParamater) : base(dicParamater)
        {
            //initial
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            if (dicParamater.ContainsKey("ROOTDRIVE"))
            {
                Root = dicParamater["ROOTDRIVE"].ToString();
            }
            else
            {
                // Root is the base that SetFolder uses in WriteExcelReport to pick the output
                // folder.
                Root = @"C:\IntexReport";
            }
        }

		public void FillInExcelData(DataSet setSource,int xStart = 2, int yStart = 1)
		{
			try{
				//合并两表生成的Datatable才能字段顺序不变
				//创建一个临时的DataTable字段
				DataTable dtWASTAMM = setSource.Tables["WASTAMM"];
				// The order in which columns are added here sets the sheet's column order; the
				// column numbers in the later BatchConvert2Number calls depend on it.
				DataTable dtSource = new DataTable();
				dtSource.Columns.Add("VKPERL", typeof(string));
				dtSource.Columns.Add("VKPLIEFTERM", typeof(string));
				dtSource.Columns.Add("VKPPOSTYP", typeof(string));
				dtSource.Columns.Add("ORDERNO", typeof(string));
				dtSource.Columns.Add("ITEM", typeof(string));
				dtSource.Columns.Add("VKPKDKOMM", typeof(string));
				dtSource.Columns.Add("VKPKOLL", typeof(string));
				dtSource.Columns.Add("VKPART", typeof(string));
				dtSource.Columns.Add("VKPFARBE", typeof(string));
				dtSource.Columns.Add("KDART", typeof(string));
				dtSource.Columns.Add("KDARTBEZ", typeof(string));
				dtSource.Columns.Add("KDARTCOLOR", typeof(string));
				dtSource.Columns.Add("QTY", typeof(string));
				dtSource.Columns.Add("VKPMEEH", typeof(string));
				dtSource.Columns.Add("ALLQTY", typeof(string));
				dtSource.Columns.Add("DNQTY", typeof(string));
				dtSource.Columns.Add("VKPLVDAT", typeof(string));
				dtSource.Columns.Add("DELNOTE", typeof(string));
				dtSource.Columns.Add("PRDNAME", typeof(string));
				dtSource.Columns.Add("ARTNAME", typeof(string));
				dtSource.Columns.Add("LABELNAME", typeof(string));
				dtSource.Columns.Add("BRANDN", typeof(string));
				dtSource.Columns.Add("DESCR", typeof(string));
				dtSource.Columns.Add("VALIDWID", typeof(string));
				dtSource.Columns.Add("COMPOSITION", typeof(string));
				dtSource.Columns.Add("PRICS", typeof(string));
				dtSource.Columns.Add("VKPPREH", typeof(string));
				dtSource.Columns.Add("VKPWAEHRSL", typeof(string));
				dtSource.Columns.Add("VKPWUTERM", typeof(string));
				dtSource.Columns.Add("BRANDNAME", typeof(string));
				dtSource.Columns.Add("PAYCU", typeof(string));
				dtSource.Columns.Add("VKPNEUDAT", typeof(string));
				dtSource.Columns.Add("SCHB", typeof(string));
				dtSource.Columns.Add("REFERENCES", typeof(string));
				dtSource.Columns.Add("VKPKKOLL", typeof(string));
				dtSource.Columns.Add("STRNAME", typeof(string));
				dtSource.Columns.Add("FINISHING", typeof(string));
				dtSource.Columns.Add("MQTY", typeof(string));
				dtSource.Columns.Add("MON", typeof(string));
				dtSource.Columns.Add("DA", typeof(string));
				// With MissingSchemaAction.Ignore, query columns not listed above (for example
				// VKPNEUBEN and INQTY) are dropped, and listed columns missing from the source
				// stay empty.
				dtSource.Merge(dtWASTAMM,false,MissingSchemaAction.Ignore);

				//登记资料
				this.exAgent.DataTableToExcel(dtSource,3,1);
				// Data starts at row 3, so the last data row is Rows + 2: ten rows fill rows 3 to
				// 12.
				int Rows = dtSource.Rows.Count;
				
                //基本信息
                exAgent.SetCellValue(1,1,1);
                //数据转换
                exAgent.BatchConvert2Number(3,13,Rows + 2,13);
                // Columns 13, 15–16, 26 and 38 are QTY, ALLQTY/DNQTY, PRICS and MQTY in the order
                // set above.
                exAgent.BatchConvert2Number(3,15,Rows + 2,16);
                exAgent.BatchConvert2Number(3,26,Rows + 2,26);
                exAgent.BatchConvert2Number(3,38,Rows + 2,38);
				
                // Overwrites the 1 written to cell (1,1) above with the report title.
                exAgent.SetCellValue(1,1,"订单统计");
            }catch (Exception)
            {
                throw;
            }
		}

        //write excel report
        //------------------
        public override void WriteExcelReport(String fileType)
        {
            try
            {
                // These fixed values replace whatever the constructor read from the parameters.
                strCompany = "EVBEREL";
                strExcelFile = @"EVBEREL\EVBERELReport.xls";
				this.Standard = "VK02XS";
                // templates
                TemplatePath = Path.Combine(PathHelper.ApplicationPath, @"Report\EVBEREL\EVBERELReport.xls");
                //server and sharefile
                destfolder = SetFolder(Root, "销售部订单统计");
				// The file name carries only the day, so a second run on the same day reuses the
				// name and replaces the earlier file.
				string dates = DateTime.Now.ToString("yyyyMMdd");
				string ordernumber = "订单统计" + dates;
				exAgent.CheckWorkBook(ordernumber);//重置为Workbook否则抛异常
				// KRS is passed as empty; year and month are inherited values.
				ServerShareFile("", year, month, ordernumber, fileType);	
            }
			catch (Exception ex)
			{
			   // The error is logged and not rethrown, so the caller does not see a failed report.
			   Tracer.Error(ex.StackTrace, ex);
			}
        }

        //data
        private void ServerShareFile(string KRS, string year, string month, string ordernumber, string fileType)
        {
            //if file existed,now need begin to write this report file, so must delete old file
            string tempFile = "";

            try
            {
                // The final path is the folder chosen by SetFolder plus the dated name.
                filename = destfolder + "\\" + ordernumber + ".xls";


                //work on blank excel
                tempFile = this.CreateFile(ordernumber);

                // The old file is deleted first because File.Move throws when the target already
                // exists.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                File.Move(tempFile, filename);
                if (fileType == "OpenExcel")
                {
                    // The path is quoted so Excel receives it as one argument even if it contains
                    // spaces.
                    Process.Start("EXCEL.EXE", "\"" + filename + "\"");
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
                // After a successful move the temporary file no longer exists; after a failure
                // this removes it. An empty tempFile makes File.Exists return false.
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }



        }


        private string CreateFile(string orderno)
        {
            // Returned only on success; on failure the exception propagates instead.
            string newFileName = "";

		    try
            {
                //usage 
                string strPosno = "";

                //create excel file and add first sheet
                exAgent.Open(TemplatePath);
                // Copies company and file name onto exAgent before CreateNewSheet uses the agent.
                exAgent.Company = this.strCompany;
                exAgent.strExcelFile = this.strExcelFile;

                // Uses Standard, which WriteExcelReport sets to "VK02XS".
                exAgent.CreateNewSheet(orderno + ".xls", this.Standard, orderno, strPosno, "");
                newFileName = exAgent.FileName;
				//report
				exAgent.SetCurrentSheet(1);
				// Fills from the inherited dsSource, not from dsResult, and expects a table named
				// WASTAMM in it.
				FillInExcelData(this.dsSource,3,1);

                //save
                exAgent.Save("");
                // Saves and closes before the caller moves the file.
                exAgent.Close();
            }
            catch (Exception)
            {
                // Resets the workbook so the agent is usable again, then rethrows to
                // ServerShareFile, which logs the error.
                exAgent.CheckWorkBook(orderno);
                throw;
            }

            return newFileName;
        }

        #endregion
    }
}
