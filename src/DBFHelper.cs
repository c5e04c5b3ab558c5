/*
 * Writes a list of JSON rows to a dBASE (.dbf) file on disk and returns the file's path relative
 * to the application root. The export method first prepares a per-unit folder. It then describes a
 * fixed set of 43 text columns as small JSON objects and turns those descriptions into the DBF
 * header. Finally it copies each row's properties into one reusable record by column position. The
 * column list, the record indexes and the nested data-contract class all follow the same order of
 * 43 names, so any column change has to be made in all three places.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
namespace EvveNix
{
    /// <summary>
    /// Holds only static members and keeps no state between calls, so each export builds its own
    /// file object, header and record from scratch.
    /// </summary>
    public class DBFHelper
    {
        #region 定候不定侯DBF导出
        /// <summary>
        /// Builds the file named dbfName under a folder named after dwid and writes one DBF row per
        /// element of arrData. It returns a forward-slash path, such as "ExportDBF/A1/report.dbf"
        /// for dwid "A1" and dbfName "report". Each element of arrData must be a JObject that
        /// carries every one of the 43 column keys used below.
        /// </summary>
        public static string FmjlDBFCreat(string dwid,string dbfName, JArray arrData,HttpRequest res)
        {
            // The physical folder is the application's base directory plus ExportDBF and the unit
            // id, joined with backslashes and ending in one, so concatenating dir + dbfName +
            // ".dbf" forms a full file path directly.
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"ExportDBF\" + dwid+@"\";
            // CreateDirectory also creates the ExportDBF parent when neither folder exists yet, so
            // the first export for a unit does not depend on any folder being prepared beforehand.
            if (!Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
            // An earlier export with the same name is removed first, so the file opened below
            // starts without rows from a previous call.
            if (File.Exists(dir + dbfName + ".dbf"))
            {
                File.Delete(dir + dbfName + ".dbf");
            }
            // Text in the file is encoded with Windows code page 936, the Simplified Chinese code
            // page, so programs reading this DBF need the same code page to get the characters
            // back.
            DbfFile file = new DbfFile(Encoding.GetEncoding(936));
            // Path.Combine yields the same path as the string concatenation used in the checks
            // above, because dir already ends with a separator.
            file.Open(Path.Combine(dir, dbfName + ".dbf"), FileMode.Create);
            //构建数据表格头
            JArray arrTable = new JArray();//导出表格的格式
            JObject objtable = new JObject();
            // First column, record index 0, 70 characters wide; like every other entry here it is
            // a Character column with zero decimals.
            objtable.Add("ColumnName", "USERNAME");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "JG_ZC");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_XM");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 50);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_BH");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 64);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            // Fifth column, record index 4, only 8 characters wide, so longer values for this key
            // do not fit its width.
            objtable.Add("ColumnName", "CF_JDSJ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 8);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_BAH");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 64);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_ZJLX");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_ZJHM");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 20);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_CSRQ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 12);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_GJ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 6);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_MZ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_HJ_S");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_HJ_SD");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_HJ_XQ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_HJ_QHDM");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 6);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_JZD_S");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_JZD_SD");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_JZD_XQ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 70);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_JZ_QHDM");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 6);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_YC");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_CC");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_YFZC");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_GWYS");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_FMDD");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_FMFS");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "CF_FMRQ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 12);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FMTS");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 24);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            // The columns FM_XB, FM_RSJJ and FM_PF repeat with suffixes 1 to 4, giving twelve
            // columns that occupy record indexes 27 to 38.
            objtable.Add("ColumnName", "FM_XB1");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_RSJJ1");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_PF1");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_XB2");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_RSJJ2");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_PF2");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_XB3");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_RSJJ3");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_PF3");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_XB4");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_RSJJ4");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 1);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "FM_PF4");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 2);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            // The four JG_ columns that close the list sit at record indexes 39 to 42, with
            // JG_BCRQ as the 43rd and final column.
            objtable.Add("ColumnName", "JG_DWFZR");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 50);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "JG_TBR");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 50);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "JG_LXDH");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 20);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            objtable = new JObject();
            objtable.Add("ColumnName", "JG_BCRQ");
            objtable.Add("DbfColumnType", "Character");
            objtable.Add("nlength", 12);
            objtable.Add("ndeclength", 0);
            arrTable.Add(objtable);
            //构建DBF导出实体
            foreach (JObject item in arrTable)
            {
                // Width and decimals are read for every entry, though only the Number branch
                // passes the decimals on.
                int nlength = Convert.ToInt32(item["nlength"]);
                int ndeclength = Convert.ToInt32(item["ndeclength"]);
                // The type string is compared exactly. An entry whose type matches none of the
                // three strings adds no column, and every later column would then land at a lower
                // index than the row-writing code expects. All 43 entries here are "Character", so
                // only this first branch runs.
                if (item["DbfColumnType"].ToString() == "Character")
                {
                    file.Header.AddColumn(new DbfColumn(item["ColumnName"].ToString(), DbfColumn.DbfColumnType.Character, nlength, 0));
                }
                else if (item["DbfColumnType"].ToString() == "Date")
                {
                    // Date columns take no width or decimals from the entry; the constructor
                    // without lengths is used.
                    file.Header.AddColumn(new DbfColumn(item["ColumnName"].ToString(), DbfColumn.DbfColumnType.Date));
                }
                else if (item["DbfColumnType"].ToString() == "Number")
                {
                    // Only this branch forwards ndeclength; the Character branch above passes a
                    // literal 0 instead.
                    file.Header.AddColumn(new DbfColumn(item["ColumnName"].ToString(), DbfColumn.DbfColumnType.Number, nlength, ndeclength));
                }
            }
            // One record object, shaped by the finished header, is reused for every row. Each pass
            // of the loop below overwrites all 43 fields before writing, so no value from an
            // earlier row carries into the next.
            DbfRecord record = new DbfRecord(file.Header);
            // Both truncate switches are turned on once here and stay on for every row written
            // through this shared record.
            record.AllowDecimalTruncate = true;
            record.AllowStringTruncate = true;
            List<FmjlDBF> defhouList =JsonHelper.DeserializeJsonToList<FmjlDBF>(JsonHelper.SerializeObject(arrData));

            // The foreach casts each element to JObject, so an element of any other token type,
            // such as a bare string or number, throws InvalidCastException. A missing key makes
            // the indexer return null, and the ToString call that follows throws
            // NullReferenceException.
            foreach (JObject item in arrData)
            {
                // Indexes run 0 to 42 in the same order the columns were added above. A value
                // written to the wrong index lands under another column's name without any error.
                // Non-string JSON values are stored as their ToString text, so a number 5 becomes
                // "5".
                record[0] = item["USERNAME"].ToString();
                record[1] = item["JG_ZC"].ToString();
                record[2] = item["CF_XM"].ToString();
                record[3] = item["CF_BH"].ToString();
                record[4] = item["CF_JDSJ"].ToString();
                record[5] = item["CF_BAH"].ToString();
                record[6] = item["CF_ZJLX"].ToString();
                record[7] = item["CF_ZJHM"].ToString();
                record[8] = item["CF_CSRQ"].ToString();
                record[9] = item["CF_GJ"].ToString();
                record[10] = item["CF_MZ"].ToString();
                record[11] = item["CF_HJ_S"].ToString();
                record[12] = item["CF_HJ_SD"].ToString();
                record[13] = item["CF_HJ_XQ"].ToString();
                record[14] = item["CF_HJ_QHDM"].ToString();
                record[15] = item["CF_JZD_S"].ToString();
                record[16] = item["CF_JZD_SD"].ToString();
                record[17] = item["CF_JZD_XQ"].ToString();
                record[18] = item["CF_JZ_QHDM"].ToString();
                record[19] = item["CF_YC"].ToString();
                record[20] = item["CF_CC"].ToString();
                record[21] = item["CF_YFZC"].ToString();
                record[22] = item["CF_GWYS"].ToString();
                record[23] = item["CF_FMDD"].ToString();
                record[24] = item["CF_FMFS"].ToString();
                record[25] = item["CF_FMRQ"].ToString();
                record[26] = item["FMTS"].ToString();
                record[27] = item["FM_XB1"].ToString();
                record[28] = item["FM_RSJJ1"].ToString();
                record[29] = item["FM_PF1"].ToString();
                record[30] = item["FM_XB2"].ToString();
                record[31] = item["FM_RSJJ2"].ToString();
                record[32] = item["FM_PF2"].ToString();
                record[33] = item["FM_XB3"].ToString();
                record[34] = item["FM_RSJJ3"].ToString();
                record[35] = item["FM_PF3"].ToString();
                record[36] = item["FM_XB4"].ToString();
                record[37] = item["FM_RSJJ4"].ToString();
                record[38] = item["FM_PF4"].ToString();
                record[39] = item["JG_DWFZR"].ToString();
                record[40] = item["JG_TBR"].ToString();
                record[41] = item["JG_LXDH"].ToString();
                record[42] = item["JG_BCRQ"].ToString();
                // Called once per element, so the file gets exactly as many rows as arrData has
                // elements. An empty arrData still creates the file with its columns defined and
                // writes no rows.
                file.Write(record, true);
            }
            // Closing comes only after the last row has been written; nothing else in this method
            // touches the file afterwards.
            file.Close();
            // The returned path uses forward slashes and no leading slash, unlike the backslash
            // physical path above, and names the same file relative to the application root. For
            // example, dwid "A1" and dbfName "r" give "ExportDBF/A1/r.dbf".
            var result = "ExportDBF/" + dwid + "/" + dbfName + ".dbf";
            return result;
        }
        #region 导出DBF定义实体
        /// <summary>
        /// Data-contract shape of one export row, private to DBFHelper. It has one string property
        /// per DBF column, with names equal to the JSON keys and column names and in the same order
        /// as the header. It is the target type of the JsonHelper conversion made just before the
        /// row loop.
        /// </summary>
        [DataContract]
        class FmjlDBF
        {
            /// <summary>
            /// DataMember with no Name set keeps the property name, here USERNAME, as the
            /// serialized member name, which is what lets the JSON keys line up with these
            /// properties.
            /// </summary>
            [DataMember]
            public string USERNAME{ get; set; }
            [DataMember]
            public string JG_ZC{ get; set; }
            [DataMember]
            public string CF_XM{ get; set; }
            [DataMember]
            public string CF_BH{ get; set; }
            [DataMember]
            public string CF_JDSJ{ get; set; }
            [DataMember]
            public string CF_BAH{ get; set; }
            [DataMember]
            public string CF_ZJLX{ get; set; }
            [DataMember]
            public string CF_ZJHM{ get; set; }
            [DataMember]
            public string CF_CSRQ{ get; set; }
            [DataMember]
            public string CF_GJ{ get; set; }
            [DataMember]
            public string CF_MZ{ get; set; }
            [DataMember]
            public string CF_HJ_S{ get; set; }
            [DataMember]
            public string CF_HJ_SD{ get; set; }
            [DataMember]
            public string CF_HJ_XQ{ get; set; }
            [DataMember]
            public string CF_HJ_QHDM{ get; set; }
            [DataMember]
            public string CF_JZD_S{ get; set; }
            [DataMember]
            public string CF_JZD_SD{ get; set; }
            [DataMember]
            public string CF_JZD_XQ{ get; set; }
            [DataMember]
            public string CF_JZ_QHDM{ get; set; }
            [DataMember]
            public string CF_YC{ get; set; }
            [DataMember]
            public string CF_CC{ get; set; }
            [DataMember]
            public string CF_YFZC{ get; set; }
            [DataMember]
            public string CF_GWYS{ get; set; }
            [DataMember]
            public string CF_FMDD{ get; set; }
            [DataMember]
            public string CF_FMFS{ get; set; }
            [DataMember]
            public string CF_FMRQ{ get; set; }
            [DataMember]
            public string FMTS{ get; set; }
            /// <summary>
            /// Four repeated groups of three members start here, suffixed 1 to 4, matching the
            /// twelve header columns at record indexes 27 to 38.
            /// </summary>
            [DataMember]
            public string FM_XB1{ get; set; }
            [DataMember]
            public string FM_RSJJ1{ get; set; }
            [DataMember]
            public string FM_PF1{ get; set; }
            [DataMember]
            public string FM_XB2{ get; set; }
            [DataMember]
            public string FM_RSJJ2{ get; set; }
            [DataMember]
            public string FM_PF2{ get; set; }
            [DataMember]
            public string FM_XB3{ get; set; }
            [DataMember]
            public string FM_RSJJ3{ get; set; }
            [DataMember]
            public string FM_PF3{ get; set; }
            [DataMember]
            public string FM_XB4{ get; set; }
            [DataMember]
            public string FM_RSJJ4{ get; set; }
            [DataMember]
            public string FM_PF4{ get; set; }
            [DataMember]
            public string JG_DWFZR{ get; set; }
            [DataMember]
            public string JG_TBR{ get; set; }
            [DataMember]
            public string JG_LXDH{ get; set; }
            /// <summary>
            /// Last member, matching record index 42 and the final header column.
            /// </summary>
            [DataMember]
            public string JG_BCRQ{ get; set; }
        }
        #endregion
        #endregion
    }
}
