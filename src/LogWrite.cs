/*
 * Writes and reads log files kept in a Logs directory under the application's base directory. The
 * LogCreate overloads replace a file's contents through LogSave, which writes a timestamp banner
 * and the text as GB2312. The LogStreamWrite overloads go through streamWrite to append a titled,
 * timestamped UTF-8 entry. Every writer passes its target path to CheckUnderLogs before creating
 * any folder or file, so a name that resolves outside the root throws ArgumentException first.
 * LogRead decodes a whole file as GB2312.
 */
using System;
using System.Text;
using System.IO;
using System.Web;

namespace EvveNix
{
    /// <summary>
    /// 描 述:日志操作类
    /// </summary>
    public class LogWrite
    {
        #region Private

        #region 私有化字段
        /// <summary>
        /// Set once per process; file paths are built from it by joining parts with backslashes.
        /// </summary>
        private static string _path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Logs";
        #endregion

        /// <summary>
        /// 写日志公共方法
        /// </summary>
        /// <param name="filePath">log文件地址</param>
        /// <param name="fileInfo">log文件信息</param>
        private static void LogSave(string filePath, string fileInfo)
        {
            // append is false, so the file ends up holding only this call's banner and text.
            using (StreamWriter streamWriter = new StreamWriter(filePath, false, Encoding.GetEncoding("GB2312")))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(@"/*********************" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"*************************/");
                sb.AppendLine(fileInfo);
                streamWriter.WriteLine(sb.ToString());
                streamWriter.Close();
                streamWriter.Dispose();
            }
        }

        /// <summary>
        /// 确认路径位于日志根目录之内
        /// </summary>
        private static void CheckUnderLogs(string basePath, string path)
        {
            // A trailing separator is added so that a sibling such as "LogsOld" does not pass the
            // prefix test for "Logs". Example: root C:\app\Logs becomes C:\app\Logs\, while a file
            // name "..\x" resolves to C:\app\x.log and throws. Case is ignored.
            string fullRoot = Path.GetFullPath(basePath);
            if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullRoot += Path.DirectorySeparatorChar;
            }
            if (!Path.GetFullPath(path).StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid log path.");
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// 以一个文件夹存储
        /// </summary>
        /// <param name="strFile">log文件信息</param>
        /// <param name="fileName">log文件名</param>
        public static void LogCreate(string strFile, string fileName)
        {
            // The log text is the first argument and the file name the second.
            try
            {
                CheckUnderLogs(_path, _path + @"\" + fileName + ".log");
                if (!Directory.Exists(_path))
                {
                    Directory.CreateDirectory(_path);
                }

                if (!File.Exists(_path + @"\" + fileName + ".log"))
                {
                    // File.Create returns an open stream, and disposing it at once frees the file
                    // for LogSave's StreamWriter.
                    File.Create(_path + @"\" + fileName + ".log").Dispose();
                }
                LogSave(_path + @"\" + fileName + ".log", strFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 存储到指定文件夹包括字路径
        /// </summary>
        /// <param name="FolderName">文件夹名</param>
        /// <param name="strFile">log文件信息</param>
        /// <param name="fileName">log文件名</param>
        public static void LogCreate(string FolderName, string strFile, string fileName)
        {
            try
            {
                // This local shadows the static field and holds the same value.
                string _path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Logs";
                // The folder is checked as well as the file, so the directory created below also
                // lies inside the root.
                CheckUnderLogs(_path, _path + "\\" + FolderName + "\\");
                CheckUnderLogs(_path, _path + @"\" + FolderName + "\\" + fileName + ".log");
                if (!Directory.Exists(_path))
                {
                    Directory.CreateDirectory(_path);
                }
                if (!Directory.Exists(_path + "\\" + FolderName))
                {
                    Directory.CreateDirectory(_path + "\\" + FolderName);
                }
                if (File.Exists(_path + @"\" + FolderName + "\\" + fileName + ".log"))
                {
                    File.Delete(_path + @"\" + FolderName + "\\" + fileName + ".log");
                }
                LogSave(_path + @"\" + FolderName + "\\" + fileName + ".log", strFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 存储到指定文件夹包括字路径
        /// </summary>
        /// <param name="FolderName">文件夹名</param>
        /// <param name="strFile">log文件信息</param>
        /// <param name="fileName">log文件名</param>
        /// <param name="exa">后缀</param>
        public static void LogCreate(string FolderName, string strFile, string fileName, string exa)
        {
            try
            {
                // A null or empty exa falls back to ".log". Any other value is joined straight to
                // the name, so "txt" gives "nametxt".
                string _exa = string.IsNullOrEmpty(exa) ? @".log" : exa;
                string _path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Logs";
                CheckUnderLogs(_path, _path + "\\" + FolderName + "\\");
                CheckUnderLogs(_path, _path + @"\" + FolderName + "\\" + fileName + _exa);
                if (!Directory.Exists(_path))
                {
                    Directory.CreateDirectory(_path);
                }
                if (!Directory.Exists(_path + "\\" + FolderName))
                {
                    Directory.CreateDirectory(_path + "\\" + FolderName);
                }
                // Nothing is deleted first, but LogSave's overwrite still replaces earlier
                // content.
                LogSave(_path + @"\" + FolderName + "\\" + fileName + _exa, strFile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 追加记录
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        public static void LogStreamWrite(string fileName, string title, string msg)
        {
            try
            {
                // This overload creates no directory, so the Logs directory must already exist for
                // File.Create to succeed.
                CheckUnderLogs(_path, _path + @"\" + fileName + ".log");
                if (!File.Exists(_path + @"\" + fileName + ".log"))
                {
                    File.Create(_path + @"\" + fileName + ".log").Dispose();
                }
                streamWrite(_path + @"\" + fileName + ".log", title, msg);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 流式写文件（循环）
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="fileName"></param>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        public static void LogStreamWrite(string folder, string fileName, string title, string msg)
        {
            try
            {
                CheckUnderLogs(_path, _path + @"\" + folder + @"\");
                CheckUnderLogs(_path, _path + @"\" + folder + @"\" + fileName + ".log");
                if (!Directory.Exists(_path + @"\" + folder))
                {
                    // CreateDirectory also creates missing parents, so Logs itself appears here
                    // when absent.
                    Directory.CreateDirectory(_path + @"\" + folder);
                }
                if (!File.Exists(_path + @"\" + folder + @"\" + fileName + ".log"))
                {
                    File.Create(_path + @"\" + folder + @"\" + fileName + ".log").Dispose();
                }
                streamWrite(_path + @"\" + folder + @"\" + fileName + ".log", title, msg);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Appends one entry: the title, the timestamp in 【】, "\n\r", the message and "\n\r",
        /// encoded as UTF-8. File.OpenWrite starts at offset 0, so Position is moved to Length to
        /// write after the existing content.
        /// </summary>
        private static void streamWrite(string path, string title, string msg)
        {
            UTF8Encoding utf8Encoding = new UTF8Encoding(true);
            FileStream fileStream = null;
            Byte[] bytes = utf8Encoding.GetBytes(title + "【" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "】\n\r" + msg + "\n\r");
            try
            {
                fileStream = File.OpenWrite(path);
                fileStream.Position = fileStream.Length;
                fileStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (fileStream != null)
                {
                    // Runs in finally so the file is released even when Write throws.
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string LogRead(string path)
        {
            try
            {
                // path is used exactly as given, not combined with the Logs root.
                using (StreamReader streamReader = new StreamReader(path, Encoding.GetEncoding("GB2312")))
                {
                    string content = streamReader.ReadToEnd();
                    streamReader.Close();
                    streamReader.Dispose();
                    return content;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }


}
