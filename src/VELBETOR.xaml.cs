/*
 * Lets the user filter order data through text boxes and date pickers, and then either lists the
 * matching rows in a grid or exports them to Excel. SetUp must run before Window_Loaded, because
 * SetUp builds the tableUI schema that Window_Loaded uses to create the dwUI filter row.
 * btnQuery_Click fills dwUI, passes it to VELBETORData.BuildVELBETORData and merges the result
 * into setUI. btnEXCEL_Click then hands that same setUI to VELBETORReport. The four date handlers
 * keep the last picked dates in string fields, and the query reads those fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Collections.Generic;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Helpers;
using System.Data.OracleClient;


namespace WPFExcelReport
{
    /// <summary>
    /// VELBETOR.xaml 的交互逻辑
    /// 
    /// </summary>
    public partial class VELBETOR : DocumentBase
    {

        // 源库连接指令
        public OracleCommand orlReadCommand = new OracleCommand();

        // 源库连接信息
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;


        public System.Data.DataSet dsResult;


        private WPFExcelReport.VELBETORData m_Data;
        /// <summary>
        /// Separate data object for the Excel export, created again on each export click, so each
        /// export gets its own exAgent.
        /// </summary>
        private WPFExcelReport.VELBETORData m_DataX;
        public System.Data.DataSet dsParamaters;
        public System.Data.DataRow dwABPOS;
        public INTEX.DataBase.Tools.INTEXDBC INTEXDBC;

        /// <summary>
        /// Holds the last query result and is shared by the grid binding and the Excel export.
        /// </summary>
        public System.Data.DataSet setUI = new System.Data.DataSet();
        /// <summary>
        /// Detached filter row built from tableUI's schema. It is never added to the table and only
        /// carries the filter values.
        /// </summary>
        private System.Data.DataRow dwUI;
        private System.Data.DataTable tableUI;

        /// <summary>
        /// The date bounds persist across queries, so a placeholder written into them by
        /// btnQuery_Click stays until its date picker changes.
        /// </summary>
        string fromdndate = "";
        string enddndate = "";
        string fromdate = "";
        string enddate = "";

        public VELBETOR()
        {
            InitializeComponent();
            this.Name = @"订单统计";

        }
        /// <summary>
        /// Takes the Oracle connection and the service proxy from dicParamater and hands both to
        /// m_Data and INTEXDBC. The twelve string columns of tableUI match, one for one, the values
        /// that btnQuery_Click writes into dwUI.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            base.SetUp(dicParamater);
            InitializeComponent();
            this.dicParamater = dicParamater;
            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            proxy = (IntexReptServBLClient)dicParamater["proxy"];
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
            m_Data = new VELBETORData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = proxy;
            INTEXDBC = new INTEX.DataBase.Tools.INTEXDBC(OracleDB, proxy);
            tableUI = new System.Data.DataTable("UIData");
            tableUI.Columns.Add("POSTYPE", typeof(string));
            tableUI.Columns.Add("KRS", typeof(string));
            tableUI.Columns.Add("LFD", typeof(string));
            tableUI.Columns.Add("CUPO", typeof(string));
            tableUI.Columns.Add("STAFF", typeof(string));
            tableUI.Columns.Add("ARTICLE", typeof(string));
            tableUI.Columns.Add("CUSTOMER", typeof(string));
            tableUI.Columns.Add("DESCR", typeof(string));
            tableUI.Columns.Add("FROMDNDATE", typeof(string));
            tableUI.Columns.Add("ENDDNDATE", typeof(string));
            tableUI.Columns.Add("FROMDATE", typeof(string));
            tableUI.Columns.Add("ENDDATE", typeof(string));
            
        }
        private void InitDataBinding()
        {



        }
        //界面加载时初始化查询条件行
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // btnQuery_Click writes into this row, so a query run before this handler has set
                // it fails and the failure is only logged.
                dwUI = tableUI.NewRow();
                InitDataBinding();
            }
            catch (Exception Error)
            {
                Tracer.Error(Error.StackTrace, Error);
            }
        }


        private void btnQuery_Click(object sender, System.EventArgs e)
        {
            try
            {

                System.Data.DataSet rstCheck;
                string POSTYPE;
                string KRS;
                string LFD;
                string CUSTOMER;
                string CUPO;
                string STAFF;
                string ARTICLE;
                string DESCR;

                using (var Process = new LongOperation(this, "读取符合条件的记录"))
                {

                    // Clear removes the rows but keeps the tables, so the Merge below replaces the
                    // earlier result instead of adding to it.
                    setUI.Clear();
                    setUI.AcceptChanges();
                    POSTYPE = txtPOSTYPE.Text.Trim();
                    KRS = txtKRS.Text.Trim();
                    // Zeros are put in front of the typed value before Right is applied. For
                    // example, "123" becomes "000000123" here, and CUSTOMER "45" becomes
                    // "0000000045".
                    LFD = m_Data.Right("000000" + txtLFD.Text.Trim(), 6);
                    CUSTOMER = m_Data.Right("00000000" + txtCUSTOMER.Text.Trim(), 8);
                    CUPO = txtCUPO.Text.Trim();
                    STAFF = txtSTAFF.Text.Trim();
                    ARTICLE = txtARTICLE.Text.Trim();
                    DESCR = txtDESCR.Text.Trim();


                    // Empty filter fields are replaced with fixed placeholder values, so every
                    // column of dwUI holds a non-empty string when it reaches BuildVELBETORData.
                    if (POSTYPE == "")
                    {
                        POSTYPE = "AAA";
                    }

                    if (KRS == "")
                    {
                        KRS = "AA";
                    }
                    if (CUPO == "")
                    {
                        CUPO = "AAAAAAAAAAAAAAA";
                    }
                    if (STAFF == "")
                    {
                        STAFF = "AAAAAAAA";
                    }
                    // These assign the class fields, not locals. An unset start date becomes "0"
                    // and an unset end date becomes "99999999", and both values stay in effect for
                    // later queries.
                    if (fromdndate == "")
                    {
                        fromdndate = "0";
                    }
                    if (enddndate == "")
                    {
                        enddndate = "99999999";
                    }

                    if (fromdate == "")
                    {
                        fromdate = "0";
                    }
                    if (enddate == "")
                    {
                        enddate = "99999999";
                    }

                    dwUI["POSTYPE"] = POSTYPE;
                    dwUI["KRS"] = KRS;
                    dwUI["LFD"] = LFD;
                    dwUI["CUSTOMER"] = CUSTOMER;
                    dwUI["CUPO"] = CUPO;
                    dwUI["STAFF"] = STAFF;
                    dwUI["ARTICLE"] = ARTICLE; 
                    dwUI["DESCR"] = DESCR; 
                    dwUI["FROMDNDATE"] = fromdndate;
                    dwUI["ENDDNDATE"] = enddndate;
                    dwUI["FROMDATE"] = fromdate;
                    dwUI["ENDDATE"] = enddate;

                    // BuildVELBETORData receives the whole filter row, placeholders included, and
                    // returns a DataSet that is merged into setUI.
                    rstCheck = m_Data.BuildVELBETORData(dwUI);
                    setUI.Merge(rstCheck);

                    // DataSet.Tables returns null for a missing name, so if the result has no
                    // WASTAMM table, the grid is left with no data.
                    MasterDg.DataContext = setUI.Tables["WASTAMM"];




                }
            }
            catch (Exception Error)
            {
                Tracer.Error(Error.StackTrace, Error);

            }

        }

        private void btnEXCEL_Click(object sender, RoutedEventArgs e)
        {

            // Sets Visible to false on exAgent's _app, then shares the same exAgent with the
            // report so that WriteExcelReport works through it.
            m_DataX = new WPFExcelReport.VELBETORData(dicParamater);
            m_DataX.exAgent._app.Visible = false;
            m_DataX.OracleDB = OracleDB;
            m_DataX.proxy = proxy;
            VELBETORReport rptVELBETOR = new VELBETORReport(dicParamater);
            // The export takes whatever setUI holds from the last query. Before any query has run,
            // it holds no WASTAMM table, and the export fails and writes no file.
            rptVELBETOR.dsSource = setUI;
            rptVELBETOR.PrintType = "OpenExcel";
            rptVELBETOR.exAgent = m_DataX.exAgent;
            rptVELBETOR.WriteExcelReport("OpenExcel");

        }


        /// <summary>
        /// Only the Return key triggers a query. btnQuery_Click does not read its arguments, so
        /// passing null for both is enough.
        /// </summary>
        private void txtART_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            btnQuery_Click(null, null);

        }


        private void FROM_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The field is cleared first, so if GetDate throws, it stays empty and the next
                // query falls back to its default bound.
                fromdndate = "";
                fromdndate = m_Data.GetDate(sender);

            }
            catch (Exception Error)
            {
                Tracer.Error(Error.StackTrace, Error);

            }


        }

        /// <summary>
        /// Works the same way as the start handler, for the upper bound that the query's "99999999"
        /// default stands in for.
        /// </summary>
        private void END_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                enddndate = "";
                enddndate = m_Data.GetDate(sender);

            }
            catch (Exception Error)
            {
                Tracer.Error(Error.StackTrace, Error);

            }

        }

        /// <summary>
        /// Stores the selected end date. If GetDate fails, the field is left empty and the query
        /// replaces it with "99999999".
        /// </summary>
        private void END_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                enddate = "";
                enddate = m_Data.GetDate(sender);

            }
            catch (Exception Error)
            {
                Tracer.Error(Error.StackTrace, Error);

            }

        }

        /// <summary>
        /// Stores the selected start date. If GetDate fails, the field is left empty and the query
        /// replaces it with "0".
        /// </summary>
        private void FROM_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                fromdate = "";
                fromdate = m_Data.GetDate(sender);

            }
            catch (Exception Error)
            {
                Tracer.Error(Error.StackTrace, Error);

            }
        }

    }
}
