/*
 * These tests drive the jobs of the example's page through Site, each job and its arguments chosen
 * by the query string, and check both the reply and the files left under Site.Root. Job dbf writes
 * a DBF per unit, and job excel sends a workbook as a download. Job json saves a workbook beside
 * the page and answers with a link. Job render fills a template into Print, and job speech saves
 * audio under Audio. DeleteXls is called directly on a temporary folder.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace EvveNix.Tests
{
    /// <summary>The jobs that take a Page, HttpRequest or HttpContext, run through the example's page.</summary>
    public class RequestJobTests
    {
        /// <summary>
        /// Opens reply or file bytes as an .xls workbook and takes its Sheet1.
        /// </summary>
        static ISheet Sheet(byte[] xls)
        {
            return new HSSFWorkbook(new MemoryStream(xls)).GetSheet("Sheet1");
        }

        /// <summary>
        /// Gives a cell's text as NPOI formats it, so a boolean cell reads "False" and a number
        /// "1".
        /// </summary>
        static string Cell(ISheet sheet, int row, int column)
        {
            return sheet.GetRow(row).GetCell(column).ToString();
        }

        [Fact]
        public void DbfExportWritesRecordsInCodePage936()
        {
            // 1 + 25 * 2 = 51 GBK bytes, one more than the 50-byte CF_XM column, so the test
            // expects the value to be cut rather than refused.
            string longName = "a" + new string('测', 25);
            Reply reply = Site.Instance.Get("Default.aspx", "job=dbf&dwid=u1&file=births&name=张三," + longName);

            Assert.Equal("ExportDBF/u1/births.dbf", reply.Text);
            byte[] dbf = File.ReadAllBytes(Site.Root + "ExportDBF/u1/births.dbf");
            // In a dBASE III header the record count sits at byte 4, the header length at 8 and
            // the record length at 10.
            int headerLength = BitConverter.ToInt16(dbf, 8), recordLength = BitConverter.ToInt16(dbf, 10);
            Assert.Equal(2, BitConverter.ToInt32(dbf, 4));
            // A header is 32 bytes, 32 per column and a closing 0x0D, so 43 columns give a header
            // length of 1409.
            Assert.Equal(43, (headerLength - 33) / 32);
            // The file ends in 0x1A, the marker DbfFile.Close writes after the header is written
            // again.
            Assert.Equal(0x1A, dbf[dbf.Length - 1]);
            Encoding gbk = Encoding.GetEncoding(936);
            // CF_XM, 50 bytes wide, follows USERNAME (70) and JG_ZC (2) after the deletion flag.
            Assert.Equal("张三", gbk.GetString(dbf, headerLength + 73, 50).TrimEnd());
            // Cut to 50 bytes without splitting a two-byte character: 1 + 24 * 2 bytes and a space.
            Assert.Equal("a" + new string('测', 24) + " ", gbk.GetString(dbf, headerLength + recordLength + 73, 50));
        }

        [Fact]
        public void ExcelDownloadSendsTheWorkbookAndRemovesItsFile()
        {
            Reply reply = Site.Instance.Get("Default.aspx", "job=excel&file=list.xls&name=张三,李四&ok=true,false");

            // Headers holds one "Name: value" line per header, so this finds the
            // Content-Disposition value with its three spaces exactly as sent.
            Assert.Contains("attachment;   filename=list.xls", reply.Headers);
            ISheet sheet = Sheet(reply.Body);
            Assert.Equal("姓名", Cell(sheet, 0, 0));
            // Row 0 holds the headings, so the second name lands in row 2, beside its ok value
            // false.
            Assert.Equal("李四", Cell(sheet, 2, 0));
            Assert.Equal("False", Cell(sheet, 2, 1));
            // The workbook is sent and then removed from the site root.
            Assert.False(File.Exists(Site.Root + "list.xls"));

            // Without names the page answers with a script alert instead of a workbook.
            reply = Site.Instance.Get("Default.aspx", "job=excel&file=list.xls");
            Assert.Contains("alert('还没有需要导出的数据')", reply.Text);
        }

        [Fact]
        public void ExcelLinkSavesTheWorkbookBesideThePageAndAnswersJson()
        {
            string file = "j" + Guid.NewGuid().ToString("N") + ".xls";
            Reply reply = Site.Instance.Get("http/Default.aspx", "job=json&file=" + file + "&name=张三");

            // The folder is ExportFile beside the page, and the link what follows "http" in its path.
            Assert.Equal("{\"statusCode\":\"200\",\"message\":\"Excel生成成功!\",\"url\":\"http/ExportFile/" + file + "\"}", reply.Text);
            // Row 0 holds the headings and row 1 the only name.
            Assert.Equal("张三", Cell(Sheet(File.ReadAllBytes(Site.Root + "http/ExportFile/" + file)), 1, 0));
            // At the site root the path holds no "http", so the link step fails: no success.
            Assert.StartsWith("{\"statusCode\":\"400\"", Site.Instance.Get("Default.aspx", "job=json&file=" + file + "&name=张三").Text);

            // Without names the answer is a 400 with an empty url, even where the page folder
            // holds "http".
            Assert.Equal("{\"statusCode\":\"400\",\"message\":\"没有需要导出的数据\",\"url\":\"\"}", Site.Instance.Get("http/Default.aspx", "job=json&file=" + file).Text);
        }

        /// <summary>
        /// Writes a one-sheet workbook to a temporary file: a cell in row 0 and the three keys no,
        /// name and ok in row 1. The render test expects row 0's cell to become the title and rows
        /// from 1 on to become the numbered data rows.
        /// </summary>
        static string Template(string sheetName)
        {
            string template = Path.Combine(Path.GetTempPath(), "template-" + Guid.NewGuid().ToString("N") + ".xls");
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet(sheetName);
            sheet.CreateRow(0).CreateCell(0).SetCellValue("title");
            IRow keys = sheet.CreateRow(1);
            keys.CreateCell(0).SetCellValue("no");
            keys.CreateCell(1).SetCellValue("name");
            keys.CreateCell(2).SetCellValue("ok");
            using (FileStream stream = File.Create(template))
            {
                book.Write(stream);
            }
            return template;
        }

        [Fact]
        public void TemplateFillWritesTitleNumberedRowsAndPrintTime()
        {
            string template = Template("Sheet1");
            // Site.Root is set only when Site.Instance is first built, so the instance is taken
            // before Root is read below.
            Site site = Site.Instance;
            // An older, longer export of the same name.
            Directory.CreateDirectory(Site.Root + "Print");
            // A 100000-byte file of the same name is left there first, so the saved file must be
            // written whole and not leave old bytes at its end.
            File.WriteAllBytes(Site.Root + "Print/名单.xls", new byte[100000]);

            Reply reply = site.Get("Default.aspx", "job=render&title=名单&template=" + HttpUtility.UrlEncode(template) + "&name=张三,李四&ok=true,false");

            // The download and the file saved under Print must be byte for byte the same.
            Assert.Equal(reply.Body, File.ReadAllBytes(Site.Root + "Print/名单.xls"));

            foreach (byte[] xls in new[] { reply.Body, File.ReadAllBytes(Site.Root + "Print/名单.xls") })
            {
                ISheet filled = Sheet(xls);
                Assert.Equal("名单", Cell(filled, 0, 0));
                // Rows are numbered from 1; ok true is shown as √ and false as ×.
                Assert.Equal(new[] { "1", "张三", "√" }, new[] { Cell(filled, 1, 0), Cell(filled, 1, 1), Cell(filled, 1, 2) });
                Assert.Equal(new[] { "2", "李四", "×" }, new[] { Cell(filled, 2, 0), Cell(filled, 2, 1), Cell(filled, 2, 2) });
                // With two data rows in rows 1 and 2, the print time line is expected in row 4.
                Assert.StartsWith("打印时间：", Cell(filled, 4, 0));
            }

            // A template with no Sheet1: the failure comes out of the fill, not an empty workbook.
            reply = site.Get("Default.aspx", "job=render&title=名单&template=" + HttpUtility.UrlEncode(Template("Other")));
            Assert.Equal(500, reply.Status);
            Assert.Contains("EvveNix.JExcel.RenderToExcel", reply.Text);
        }

        [Fact]
        public void SpeechFileIsSavedUnderAudioOnly()
        {
            // The file is named .mp3, but its content starts with RIFF, the WAV header that
            // espeak-ng writes.
            Reply reply = Site.Instance.Get("Default.aspx", "job=speech&czyid=op1&text=你好");

            Assert.Equal("Audio/op1/op1.mp3", reply.Text);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(Site.Root + "Audio/op1/op1.mp3"), 0, 4));

            // An operator id of ../x must fail with ArgumentException, and no x folder may appear
            // at the site root.
            reply = Site.Instance.Get("Default.aspx", "job=speech&czyid=../x&text=hi");
            Assert.Equal(500, reply.Status);
            Assert.Contains("System.ArgumentException", reply.Text);
            Assert.False(Directory.Exists(Site.Root + "x"));
        }

        [Fact]
        public void DeleteXlsRemovesOnlyExportsOlderThanTenMinutes()
        {
            // DeleteXls gets a folder with a site1/ExportFile folder inside. The file last written
            // 20 minutes ago must go, and the one just written must stay.
            string folder = Path.Combine(Path.GetTempPath(), "evvenix-http-" + Guid.NewGuid().ToString("N")) + "/";
            string exports = folder + "site1/ExportFile/";
            Directory.CreateDirectory(exports);
            File.WriteAllText(exports + "old.xls", "");
            File.WriteAllText(exports + "new.xls", "");
            File.SetLastWriteTime(exports + "old.xls", DateTime.Now.AddMinutes(-20));

            JExcel.DeleteXls(folder);

            Assert.False(File.Exists(exports + "old.xls"));
            Assert.True(File.Exists(exports + "new.xls"));
        }
    }
}
