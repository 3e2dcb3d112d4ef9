/*
 * Base class for the report classes, holding the paths, period, file name, source DataSet and
 * ExcelAgent that a subclass's WriteExcelReport works with.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace WPFExcelReport
{
    //报表的基类
    public class BaseReport
    {
        public string Root, Standard, TemplatePath, destfolder, year, month, filename, PrintType;
        public DataSet dsSource;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, Object> dicParamater)
        {
        }

        public virtual void WriteExcelReport(String fileType)
        {
        }

        //root\name, 没有就建
        public string SetFolder(string root, string name)
        {
            string folder = Path.Combine(root, name);
            // CreateDirectory also makes missing parent folders and does nothing when the folder
            // already exists, so calling this again is harmless.
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
