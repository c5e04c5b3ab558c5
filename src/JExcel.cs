/*
 * Builds .xls workbooks with NPOI from ADO.NET data and delivers them through ASP.NET.
 * ExeportExcel and JQExeportExcel lay out the first table of a DataSet as a bordered grid, with a
 * bold caption row and column widths chosen from the captions. ExeportExcel streams the file to
 * the current response and then deletes it. JQExeportExcel keeps the file under an ExportFile
 * folder and returns a JSON status with a relative url. RenderToExcel fills a template's Sheet1
 * from a DataTable, using the template's own header row as a column map, saves a copy and returns
 * the bytes. DeleteXls sweeps old exports on a thread that JQExeportExcel starts.
 */
using System;
using Model = EvveNix;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Data;

using NPOI.DDF;
using NPOI.HPSF;
using NPOI.HSSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.Util;
using System.Web.UI;
using System.Threading;

namespace EvveNix
{
    /// <summary>
    /// 导入到excel
    /// </summary>
    public class JExcel
    {
        /// <summary>
        /// 数据集导出excel
        /// </summary>
        /// <param name="ds">数据集</param>
        /// <param name="typeid">表格类型</param>
        /// <param name="FileName">导出文件名</param>
        public static void ExeportExcel(DataSet ds, string strTableName, string typeid, string FileName, Page page)
        {
            //创建Excel文件的对象
            HSSFWorkbook book = new HSSFWorkbook();
            //添加一个sheet
            NPOI.SS.UserModel.ISheet sheet1 = book.CreateSheet(strTableName);
            // This one bordered style is shared by every data cell; each caption cell gets a bold,
            // vertically centred copy of it instead.
            ICellStyle style = book.CreateCellStyle();
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            //获取list数据
            if (ds.Tables[0].Rows.Count > 0)
            {
                try
                {
                    // j runs one past the row count. j = 0 writes the caption row and j = k writes
                    // DataRow k - 1, so 3 rows fill sheet rows 0 to 3.
                    for (int j = 0; j < ds.Tables[0].Rows.Count + 1; j++)
                    {
                        //给sheet1添加第一行的头部标题
                        NPOI.SS.UserModel.IRow row1 = sheet1.CreateRow(j);
                        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                        {
                            if (j == 0)
                            {
                                // Widths are set only while the caption row is written.
                                // DefaultColumnWidth counts characters, but SetColumnWidth takes
                                // 1/256 of a character: 10240 is 40 characters, 16 * 240 is 15, 16
                                // * 128 is 8 and 16 * 160 is 10.
                                sheet1.DefaultColumnWidth = 28;
                                sheet1.GetRow(j).HeightInPoints = 18;
                                // The first matching test wins, so a caption that contains a
                                // substring from the first three tests and one from the next four
                                // gets 10240. Captions that match no substring and are not two or
                                // three characters long keep the default width of 28.
                                if (ds.Tables[0].Columns[i].Caption.IndexOf("地址") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 10240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("住址") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 10240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("高危因素") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 10240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("日期") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("时间") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("孕产期") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("末次月经") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.Length == 2)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 128);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.Length == 3)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 160);
                                }

                                NPOI.SS.UserModel.ICell cell = row1.CreateCell(i);
                                ICellStyle columnStyle = book.CreateCellStyle();
                                columnStyle.CloneStyleFrom(style);
                                columnStyle.VerticalAlignment = VerticalAlignment.Center;
                                IFont font1 = book.CreateFont();
                                font1.Boldweight = (short)FontBoldWeight.Bold;
                                columnStyle.SetFont(font1);
                                cell.SetCellValue(ds.Tables[0].Columns[i].Caption);
                                cell.CellStyle = style;
                                cell.CellStyle = columnStyle;
                            }
                            else
                            {         //给第一行添加数据
                                NPOI.SS.UserModel.ICell cell2 = row1.CreateCell(i);
                                // Every value is written as text through ToString, so numbers and
                                // dates arrive in Excel as strings, and DBNull becomes an empty
                                // cell.
                                cell2.SetCellValue(ds.Tables[0].Rows[j - 1][i].ToString());
                                cell2.CellStyle = style;
                            }
                        }
                    }

                    //写入到客户端
                    System.IO.FileStream file = new System.IO.FileStream(page.Server.MapPath("./") + FileName, System.IO.FileMode.Create);
                    // The workbook is saved to a file in the page's physical folder under
                    // FileName, which overwrites any file of that name, and is then read back
                    // whole for the response.
                    book.Write(file);
                    file.Close();
                    /// 创建下载文件
                    FileStream fileDown = new FileStream(page.Server.MapPath("./") + FileName, FileMode.Open);// 打开下载文件
                    string destFileName = page.Server.MapPath("./") + FileName;
                    byte[] bytes = new byte[(int)fileDown.Length];
                    fileDown.Read(bytes, 0, bytes.Length);
                    // The file is closed once its bytes are in memory, so File.Delete at the end
                    // can remove it after the response is sent.
                    fileDown.Close();
                    ///打开下载窗口，让用户通过“另存为”自己决定保存到什么地方
                    System.Web.HttpContext.Current.Response.ContentType = "application/octet-stream"; 				///通知浏览器下载文件而不是打开
                    // The file name is UTF-8 URL-encoded so that non-ASCII names survive the
                    // header.
                    System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;   filename=" + HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8));
                    // The response used is the one from HttpContext.Current, not page.Response;
                    // both refer to the same request here.
                    System.Web.HttpContext.Current.Response.BinaryWrite(bytes);
                    System.Web.HttpContext.Current.Response.Flush();
                    // CompleteRequest skips the rest of the ASP.NET pipeline after the flush.
                    // Unlike Response.End it does not abort the thread, so the File.Delete below
                    // still runs.
                    System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
                    File.Delete(destFileName);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
                page.ClientScript.RegisterStartupScript(page.GetType(), "js", "alert('还没有需要导出的数据');", true);
        }

        /// <summary>
        /// 导出excel2003版(.xls)
        /// </summary>
        /// <param name="ds">数据集</param>
        /// <param name="typeid">表格类型</param>
        /// <param name="FileName">导出文件名</param>
        public static string JQExeportExcel(DataSet ds, string strTableName, string typeid, string FileName, HttpRequest Request)
        {
            StringBuilder builder = new StringBuilder();
            string url = "";
            // Starts as the failure code, so every path that does not reach the success block
            // reports it, the no-data case included.
            string StatusCode = Model.StatusCode._400;
            string message = "";
            //创建Excel文件的对象
            HSSFWorkbook book = new HSSFWorkbook();
            //添加一个sheet
            NPOI.SS.UserModel.ISheet sheet1 = book.CreateSheet(strTableName);
            ICellStyle style = book.CreateCellStyle();
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            //获取list数据
            if (ds.Tables[0].Rows.Count > 0)
            {
                try
                {
                    for (int j = 0; j < ds.Tables[0].Rows.Count + 1; j++)
                    {
                        //给sheet1添加第一行的头部标题
                        NPOI.SS.UserModel.IRow row1 = sheet1.CreateRow(j);
                        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                        {
                            if (j == 0)
                            {
                                // Same width rules as ExeportExcel, but the default is 20
                                // characters instead of 28 and the fifth substring test differs.
                                sheet1.DefaultColumnWidth = 20;
                                sheet1.GetRow(j).HeightInPoints = 18;
                                if (ds.Tables[0].Columns[i].Caption.IndexOf("地址") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 10240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("住址") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 10240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("高危因素") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 10240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("日期") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("时间") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("预产期") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.IndexOf("末次月经") > -1)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 240);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.Length == 2)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 128);
                                }
                                else if (ds.Tables[0].Columns[i].Caption.Length == 3)
                                {
                                    sheet1.SetColumnWidth(i, 16 * 160);
                                }

                                NPOI.SS.UserModel.ICell cell = row1.CreateCell(i);
                                ICellStyle columnStyle = book.CreateCellStyle();
                                columnStyle.CloneStyleFrom(style);
                                columnStyle.VerticalAlignment = VerticalAlignment.Center;
                                IFont font1 = book.CreateFont();
                                font1.Boldweight = (short)FontBoldWeight.Bold;
                                columnStyle.SetFont(font1);
                                cell.SetCellValue(ds.Tables[0].Columns[i].Caption);
                                cell.CellStyle = style;
                                cell.CellStyle = columnStyle;
                            }
                            else
                            {         //给第一行添加数据
                                NPOI.SS.UserModel.ICell cell2 = row1.CreateCell(i);
                                // Leading and trailing '、' separators are stripped and inner ones
                                // kept: "、a、b、" becomes "a、b".
                                cell2.SetCellValue(ds.Tables[0].Rows[j - 1][i].ToString().TrimEnd('、').TrimStart('、'));
                                cell2.CellStyle = style;
                            }
                        }
                    }
                    // Files go into an ExportFile folder below the folder of the current request's
                    // path; the folder is created on first use.
                    string Path = Request.MapPath("./") + @"ExportFile\";
                    if (!Directory.Exists(Path))  //判断文件夹是否存在，如果不存在创建
                    {
                        Directory.CreateDirectory(Path);
                    }
                    //写入到客户端
                    System.IO.FileStream file = new System.IO.FileStream(Path + FileName, System.IO.FileMode.Create);
                    book.Write(file);
                    file.Close();
                    /// 创建下载文件
                    FileStream fileDown = new FileStream(Path + FileName, FileMode.Open);// 打开下载文件
                    byte[] bytes = new byte[(int)fileDown.Length];
                    fileDown.Read(bytes, 0, bytes.Length);
                    fileDown.Close();
                    // Success is recorded only after the file has been written and read back, so
                    // an I/O failure there leaves the 400 code in place.
                    StatusCode = Model.StatusCode._200;
                    message = "Excel生成成功!";
                    // Keeps the physical path from the first "http" (any case) onward and turns
                    // backslashes into slashes: D:\site\http\app\ExportFile\a.xls gives
                    // http/app/ExportFile/a.xls. If the path contains no "http", the [1] index
                    // throws and the catch reports it as a 400 message.
                    url = "http" + System.Text.RegularExpressions.Regex.Split(Path + FileName, "http", System.Text.RegularExpressions.RegexOptions.IgnoreCase)[1].Replace('\\', '/');
                    /// 删除之前导出的
                    Thread newthread1 = new Thread(new ParameterizedThreadStart(DeleteXls));
                    // The sweep of ~/http/ runs on its own thread, so the reply does not wait for
                    // it. The file just written is under ten minutes old and survives this sweep.
                    newthread1.Start(HttpContext.Current.Server.MapPath("~/http/"));
                }
                catch (Exception ex)
                {
                    StatusCode = Model.StatusCode._400;
                    // Line breaks and tabs become spaces before the text goes into the JSON reply.
                    message = ex.Message.Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
                }
            }
            else
            {
                message = "没有需要导出的数据";
            }
            // JavaScriptStringEncode escapes quotes and backslashes in message. The format ends
            // with a comma that is trimmed on return, leaving one JSON object with statusCode,
            // message and url.
            builder.AppendFormat("{{\"statusCode\":\"{0}\",\"message\":\"{1}\",\"url\":\"{2}\"}},", StatusCode, HttpUtility.JavaScriptStringEncode(message), url);
            return builder.ToString().TrimEnd(',');
        }

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        /// <param name="table">DataTable</param>
        /// <param name="tableName">文件名称</param>
        /// <param name="tempPath">模板文件地址</param>
        /// <param name="path">打印地址</param>
        /// <param name="startRow">开始行</param>
        /// <param name="Request">请求的URL地址</param>
        /// <param name="fxColumns">附加列默认为null</param>
        /// <returns>返回MemoryStream</returns>
        public static MemoryStream RenderToExcel(DataTable table, string tableName, string tempPath, string path, int startRow, HttpContext Request, Dictionary<string, string> fxColumns = null)
        {
            MemoryStream ms = new MemoryStream();
            // The using block disposes table when the method ends, so the caller must not use the
            // DataTable afterwards.
            using (table)
            {
                // The saved copy goes to path + tableName + ".xls", mapped by the server;
                // FileMode.Create below overwrites any earlier copy of that name.
                String opFile = Request.Server.MapPath(path + tableName + ".xls");
                FileStream tempFile = new FileStream(tempPath, FileMode.Open, FileAccess.Read);
                if (!Directory.Exists(Request.Server.MapPath(path)))   //判断文件夹是否存在，如果不存在创建
                {
                    Directory.CreateDirectory(Request.Server.MapPath(path));
                }
                FileStream outFile = new FileStream(opFile, FileMode.Create, FileAccess.ReadWrite);
                try
                {
                    //创建Excel文件的对象
                    HSSFWorkbook book = new HSSFWorkbook(tempFile);
                    //添加一个sheet
                    NPOI.SS.UserModel.ISheet sheet1 = book.GetSheet("Sheet1");
                    // Data cells get only a bottom border, centred vertically and left-aligned;
                    // numberStyle differs only in right alignment.
                    ICellStyle style = book.CreateCellStyle();
                    style.BorderBottom = BorderStyle.Thin;
                    style.VerticalAlignment = VerticalAlignment.Center;
                    style.Alignment = HorizontalAlignment.Left;
                    ICellStyle numberStyle = book.CreateCellStyle();
                    numberStyle.CloneStyleFrom(style);
                    numberStyle.Alignment = HorizontalAlignment.Right;
                    // The title goes into the first cell of the template's row 0, so the template
                    // must already contain that row and cell.
                    sheet1.GetRow(0).Cells[0].SetCellValue(tableName);
                    int rowStartIndex = startRow;
                    IRow uprow = sheet1.GetRow(rowStartIndex);
                    var list = new List<string>();
                    // The template row at startRow names the columns. Each cell holds a DataTable
                    // column name or "no", read left to right until the first empty cell; the
                    // count of names read sets how many cells each output row gets.
                    for (int i = 0; i < uprow.Cells.Count; i++)
                    {
                        if (string.IsNullOrEmpty(uprow.Cells[i].StringCellValue))
                        {
                            break;
                        }
                        else
                        {
                            list.Add(uprow.Cells[i].StringCellValue);
                        }
                    }
                    if (table.Rows.Count > 0)
                    {
                        int n = 1;
                        foreach (DataRow data in table.Rows)
                        {

                            int ColIndex = 0;            // 单元格位置
                            // Data starts at startRow itself, so the first record's row replaces
                            // the template's header row.
                            IRow row = sheet1.CreateRow(rowStartIndex++);   // excel创建行
                            row.HeightInPoints = 18;
                            foreach (string item in list)
                            {
                                // "no" writes a running number, 1 for the first record, instead of
                                // a column value.
                                if (item == "no")  // 判断序号
                                {
                                    var cell2 = row.CreateCell(ColIndex++);
                                    cell2.CellStyle = style;
                                    cell2.SetCellType(CellType.String);
                                    cell2.SetCellValue(n++);
                                    continue;
                                }
                                // A name with no matching column gives an empty text cell, so
                                // later cells stay aligned with the template's columns.
                                var col = table.Columns[item];
                                string type = "string";         // 记录excel创建类型
                                string value = "";              // 写入内容
                                if (col != null)
                                {
                                    // The type comes from the column's CLR type name. byte, int16,
                                    // int32, int64, decimal and double become numeric cells;
                                    // everything else, single and unsigned types included, stays
                                    // text.
                                    type = col.DataType.Name.ToLower();
                                    value = data[item].ToString();
                                    // Boolean columns print as a check mark or a cross.
                                    value = value == "True" ? "√" : (value == "False" ? "×" : value);
                                }
                                var cell = row.CreateCell(ColIndex++);
                                cell.SetCellType((type == "byte" || type.StartsWith("int") || type.StartsWith("decimal") || type.StartsWith("double")) ? CellType.Numeric : CellType.String);
                                if (cell.CellType == CellType.Numeric && value != "")
                                {
                                    cell.SetCellValue(Convert.ToDouble(value));
                                }
                                else
                                {
                                    cell.SetCellValue(value);
                                }
                                cell.CellStyle = cell.CellType == CellType.Numeric ? numberStyle : style;
                            }
                        }
                    }
                    else
                    {
                        // With no records, the header row at startRow is overwritten by blank
                        // cells, one per name in list.
                        IRow row = sheet1.CreateRow(rowStartIndex);   // excel创建行
                        for (int i = 0; i < list.Count; i++)    // 根据标头创建内容
                        {
                            row.CreateCell(i).SetCellValue(String.Empty);
                        }
                    }
                    // After the data loop the index is already one past the last record, so this
                    // step leaves one blank row. With startRow 2 and 3 records, data fills rows 2
                    // to 4, row 5 stays empty and the print time goes in row 6. With no records
                    // the time goes in row 3, with no gap.
                    rowStartIndex++;
                    IRow row2 = sheet1.CreateRow(rowStartIndex);
                    var strP = "打印时间：" + DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
                    var cell3 = row2.CreateCell(0);
                    cell3.SetCellValue(strP);
                    // The workbook is serialised once into ms, copied to the output file, then
                    // rewound so the caller reads the returned stream from the start; the caller
                    // owns ms.
                    book.Write(ms);
                    ms.WriteTo(outFile);
                    outFile.Close();
                    ms.Flush();
                    ms.Position = 0;
                }
                catch (System.Exception)
                {
                    // On failure the file streams and ms are closed before the exception is
                    // rethrown, so no stream is returned.
                    tempFile.Close();
                    outFile.Close();
                    ms.Flush();
                    ms.Position = 0;
                    ms.Close();
                    throw;
                }
            }
            return ms;
        }

        /// <summary>
        /// 删除.xls文件
        /// </summary>
        /// <param name="obj"></param>
        public static void DeleteXls(object obj)
        {
            // Every error ends the sweep silently; since this runs on a worker thread, an
            // exception that escaped would be unhandled and would end the process.
            try
            {
                // obj is the folder to sweep; JQExeportExcel passes the mapped ~/http/ path.
                string url = obj.ToString();
                if (Directory.Exists(url))
                {
                    DirectoryInfo ObjDirector = new DirectoryInfo(url);
                    DirectoryInfo[] arrPrivate = ObjDirector.GetDirectories(); //获取目录包括的子文件夹
                    foreach (DirectoryInfo dirPrivate in arrPrivate)
                    {    // 获取当前文件夹名称
                        string websiteName = dirPrivate.Name;
                        // Only the ExportFile folder of each direct subfolder is checked, and url
                        // is joined as is, so it must end with a path separator.
                        string TextUrl = url + websiteName + @"\ExportFile\";
                        if (Directory.Exists(TextUrl))
                        {
                            DirectoryInfo obj2 = new DirectoryInfo(TextUrl);
                            FileInfo[] files = obj2.GetFiles("*.xls");
                            foreach (FileInfo file in files)
                            {
                                /// 文件创建时间和当前时间比较  大于10分钟 就删除文件
                                if (DateTime.Compare(DateTime.Now, file.CreationTime.AddMinutes(10)) > 0)
                                {
                                    File.Delete(TextUrl + @"\" + file.Name);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
