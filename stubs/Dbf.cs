// Stand-in for a FastDBF-style DBF writer (DbfFile, DbfHeader, DbfColumn, DbfRecord), which no
// served package has. It writes a plain dBASE III file with only what DBFHelper calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvveNix
{
    public class DbfColumn
    {
        public enum DbfColumnType
        {
            Character,
            Date,
            Number
        }

        public DbfColumn(string name, DbfColumnType type, int length, int decimals)
        {
            Name = name;
            ColumnType = type;
            Length = length;
            Decimals = decimals;
        }

        /// <summary>A Date column is always 8 wide (yyyyMMdd).</summary>
        public DbfColumn(string name, DbfColumnType type)
            : this(name, type, 8, 0)
        {
        }

        internal string Name { get; }
        internal DbfColumnType ColumnType { get; }
        internal int Length { get; }
        internal int Decimals { get; }

        internal byte TypeCode
        {
            get { return (byte)(ColumnType == DbfColumnType.Character ? 'C' : ColumnType == DbfColumnType.Date ? 'D' : 'N'); }
        }
    }

    public class DbfHeader
    {
        internal readonly List<DbfColumn> Columns = new List<DbfColumn>();

        internal DbfHeader(Encoding encoding)
        {
            Encoding = encoding;
        }

        internal Encoding Encoding { get; }
        internal int RecordCount { get; set; }

        /// <summary>Deletion flag plus every column's width.</summary>
        internal int RecordLength
        {
            get
            {
                int length = 1;
                foreach (DbfColumn column in Columns)
                {
                    length += column.Length;
                }
                return length;
            }
        }

        public void AddColumn(DbfColumn column)
        {
            Columns.Add(column);
        }

        internal byte[] ToBytes()
        {
            int headerLength = 32 + 32 * Columns.Count + 1;
            byte[] bytes = new byte[headerLength];
            DateTime now = DateTime.Now;
            bytes[0] = 0x03;
            bytes[1] = (byte)(now.Year - 1900);
            bytes[2] = (byte)now.Month;
            bytes[3] = (byte)now.Day;
            BitConverter.GetBytes(RecordCount).CopyTo(bytes, 4);
            BitConverter.GetBytes((short)headerLength).CopyTo(bytes, 8);
            BitConverter.GetBytes((short)RecordLength).CopyTo(bytes, 10);
            for (int i = 0; i < Columns.Count; i++)
            {
                int offset = 32 + 32 * i;
                byte[] name = Encoding.ASCII.GetBytes(Columns[i].Name);
                Array.Copy(name, 0, bytes, offset, Math.Min(name.Length, 10));
                bytes[offset + 11] = Columns[i].TypeCode;
                bytes[offset + 16] = (byte)Columns[i].Length;
                bytes[offset + 17] = (byte)Columns[i].Decimals;
            }
            bytes[headerLength - 1] = 0x0D;
            return bytes;
        }
    }

    public class DbfRecord
    {
        readonly DbfHeader header;
        readonly byte[] data;

        public DbfRecord(DbfHeader header)
        {
            this.header = header;
            data = new byte[header.RecordLength];
            Clear();
        }

        /// <summary>Lets a Number value longer than its column be cut to the column's width.</summary>
        public bool AllowDecimalTruncate { get; set; }

        /// <summary>Lets any other value longer than its column be cut to the column's width in bytes.</summary>
        public bool AllowStringTruncate { get; set; }

        /// <summary>
        /// This stub only lets a value be set; FastDBF's record indexer also has a getter that
        /// reads a column's value back.
        /// </summary>
        public string this[int index]
        {
            set
            {
                DbfColumn column = header.Columns[index];
                string text = value ?? "";
                // Cut whole characters only, so a two-byte character is never split.
                int chars = text.Length;
                while (header.Encoding.GetByteCount(text.Substring(0, chars)) > column.Length)
                {
                    if (!(column.ColumnType == DbfColumn.DbfColumnType.Number ? AllowDecimalTruncate : AllowStringTruncate))
                    {
                        throw new ArgumentOutOfRangeException("value", "Value is longer than column " + column.Name + ".");
                    }
                    chars--;
                }
                byte[] bytes = header.Encoding.GetBytes(text.Substring(0, chars));
                int offset = 1;
                for (int i = 0; i < index; i++)
                {
                    offset += header.Columns[i].Length;
                }
                // Numbers are right-aligned, everything else left-aligned, padded with spaces.
                int pad = column.ColumnType == DbfColumn.DbfColumnType.Number ? column.Length - bytes.Length : 0;
                for (int i = 0; i < column.Length; i++)
                {
                    data[offset + i] = (byte)' ';
                }
                bytes.CopyTo(data, offset + pad);
            }
        }

        internal byte[] Data
        {
            get { return data; }
        }

        internal void Clear()
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)' ';
            }
        }
    }

    public class DbfFile
    {
        FileStream stream;

        public DbfFile(Encoding encoding)
        {
            Header = new DbfHeader(encoding);
        }

        public DbfHeader Header { get; }

        public void Open(string path, FileMode mode)
        {
            stream = new FileStream(path, mode, FileAccess.ReadWrite);
        }

        public void Write(DbfRecord record, bool clearAfterWrite)
        {
            if (stream.Length == 0)
            {
                WriteHeader();
            }
            stream.Seek(0, SeekOrigin.End);
            stream.Write(record.Data, 0, record.Data.Length);
            Header.RecordCount++;
            if (clearAfterWrite)
            {
                record.Clear();
            }
        }

        /// <summary>Ends the file with 0x1A and writes the header with the final record count.</summary>
        public void Close()
        {
            WriteHeader();
            stream.Seek(0, SeekOrigin.End);
            stream.WriteByte(0x1A);
            stream.Close();
        }

        void WriteHeader()
        {
            byte[] bytes = Header.ToBytes();
            stream.Seek(0, SeekOrigin.Begin);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
