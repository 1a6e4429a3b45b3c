// Stand-in for the maker's data-access library (QUASARA_00_DataAccessLib), which can't be had.
// A small working replacement on SQLite through Debian's Mono.Data.Sqlite, with only the members
// that the program calls. Debian's SQLite has no encryption: the password is taken and not applied.
// No SQL Server runs here: SQLServerEngine is a plain stand-in that fails cleanly.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace QUASARA_00_DataAccessLib
{
    public enum ColumnType
    {
        Text,
        TEXT,
        Int,
        INT,
        INTEGER,
        Byte,
        SmallInt,
        Float,
        Decimal,
        Char,
        VarChar,
        DateTime
    }

    public class ColumnStruct
    {
        public string columnName;
        public ColumnType columnType;
        public string columnCaption;
        public string columnSearchName;
    }

    public class TableStruct
    {
        public static readonly string Pre_TableName = "ALA_";

        public string TableName { get; set; }
        public ColumnStruct[] Columns { get; private set; }
        internal List<string> KeyColumns { get; private set; }
        internal List<List<string>> IndexColumns { get; private set; }

        public TableStruct(string tablename, ColumnStruct[] columns)
            : this(tablename, columns, new List<string>(), new List<List<string>>())
        {
        }

        public TableStruct(string tablename, ColumnStruct[] columns, List<string> keycolumns)
            : this(tablename, columns, keycolumns, new List<List<string>>())
        {
        }

        public TableStruct(string tablename, ColumnStruct[] columns, List<string> keycolumns, List<List<string>> indexcolumns)
        {
            TableName = tablename;
            Columns = columns;
            KeyColumns = keycolumns;
            IndexColumns = indexcolumns;
        }
    }

    public class DataBasePara
    {
        public enum DataBaseMode
        {
            Sqlite = 0,
            Sql = 1
        }

        private string mFileName;
        private string mPassword;
        public int SqlMode = (int)DataBaseMode.Sqlite;

        private SQLiteEngine mSQLiteEngine;
        private SQLServerEngine mSQLServerEngine;

        public DataBasePara(string filename, string password)
        {
            mFileName = filename;
            mPassword = password;
        }

        public DataBasePara DeepClone()
        {
            DataBasePara t_Para = new DataBasePara(mFileName, mPassword);
            t_Para.SqlMode = SqlMode;
            return t_Para;
        }

        public SQLiteEngine SQLiteEngine
        {
            get
            {
                if (mSQLiteEngine == null)
                {
                    mSQLiteEngine = new SQLiteEngine(mFileName, mPassword);
                }
                return mSQLiteEngine;
            }
        }

        public SQLServerEngine SQLServerEngine
        {
            get
            {
                if (mSQLServerEngine == null)
                {
                    mSQLServerEngine = new SQLServerEngine();
                }
                return mSQLServerEngine;
            }
        }
    }

    public class SQLiteEngine
    {
        private readonly string mFileName;

        /// <summary>
        /// The password is taken and not applied: Debian's SQLite has no encryption.
        /// </summary>
        public SQLiteEngine(string filename, string password)
        {
            mFileName = FileHelp.LocalPath(filename);
        }

        private SqliteConnection Open()
        {
            FileHelp.DirectoryExist(Path.GetDirectoryName(Path.GetFullPath(mFileName)), true);
            SqliteConnection t_Conn = new SqliteConnection("Data Source=" + mFileName + ";Version=3;");
            t_Conn.Open();
            return t_Conn;
        }

        public bool TableExist(string tablename)
        {
            using (SqliteConnection t_Conn = Open())
            using (SqliteCommand t_Cmd = new SqliteCommand("select count(*) from sqlite_master where type = 'table' and name = @name", t_Conn))
            {
                t_Cmd.Parameters.AddWithValue("@name", tablename);
                return Convert.ToInt64(t_Cmd.ExecuteScalar()) > 0;
            }
        }

        private static string SqliteType(ColumnType type)
        {
            switch (type)
            {
                case ColumnType.Int:
                case ColumnType.INT:
                case ColumnType.INTEGER:
                case ColumnType.Byte:
                case ColumnType.SmallInt:
                    return "INTEGER";
                case ColumnType.Float:
                case ColumnType.Decimal:
                    return "REAL";
                default:
                    // Dates are kept as text, so they read back exactly as written.
                    return "TEXT";
            }
        }

        public void CreateTable(TableStruct table)
        {
            List<string> t_Parts = table.Columns.Select(obj => obj.columnName + " " + SqliteType(obj.columnType)).ToList();
            if (table.KeyColumns != null && table.KeyColumns.Count > 0)
            {
                t_Parts.Add("PRIMARY KEY (" + string.Join(",", table.KeyColumns) + ")");
            }
            List<string> t_Sqls = new List<string>();
            t_Sqls.Add("create table " + table.TableName + " (" + string.Join(",", t_Parts) + ")");
            if (table.IndexColumns != null)
            {
                for (int i = 0; i < table.IndexColumns.Count; i++)
                {
                    t_Sqls.Add("create index IX_" + table.TableName + "_" + i + " on " + table.TableName + " (" + string.Join(",", table.IndexColumns[i]) + ")");
                }
            }
            ExecuteNoQuery(t_Sqls.ToArray(), 0);
        }

        /// <summary>
        /// The rows, or null when the statement fails (for example, when the table is missing).
        /// </summary>
        public DataTable ExecuteDataTable(string sql)
        {
            try
            {
                using (SqliteConnection t_Conn = Open())
                using (SqliteDataAdapter t_Adapter = new SqliteDataAdapter(sql, t_Conn))
                {
                    DataTable t_Table = new DataTable();
                    t_Adapter.Fill(t_Table);
                    return t_Table;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// "ok" on success, else the error's text.
        /// </summary>
        public string ExecuteNoQuery(string sql)
        {
            return ExecuteNoQuery(new string[] { sql }, 0);
        }

        /// <summary>
        /// Runs the statements in order in one transaction, rolled back on failure; "ok" on
        /// success, else the error's text. The number is taken as the callers pass it.
        /// </summary>
        public string ExecuteNoQuery(string[] sqls, int flag)
        {
            try
            {
                using (SqliteConnection t_Conn = Open())
                using (SqliteTransaction t_Trans = t_Conn.BeginTransaction())
                {
                    try
                    {
                        foreach (string t_Sql in sqls)
                        {
                            using (SqliteCommand t_Cmd = new SqliteCommand(t_Sql, t_Conn, t_Trans))
                            {
                                t_Cmd.ExecuteNonQuery();
                            }
                        }
                        t_Trans.Commit();
                        return "ok";
                    }
                    catch (Exception)
                    {
                        t_Trans.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The first value, or null on failure.
        /// </summary>
        public object ExecuteScalar(CommandType type, string sql)
        {
            try
            {
                using (SqliteConnection t_Conn = Open())
                using (SqliteCommand t_Cmd = new SqliteCommand(sql, t_Conn))
                {
                    t_Cmd.CommandType = type;
                    return t_Cmd.ExecuteScalar();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Plain stand-in: no SQL Server can run here, so nothing is reachable and every call fails
    /// cleanly.
    /// </summary>
    public class SQLServerEngine
    {
        private const string mNoServer = "no SQL Server is reachable";

        public bool TableExist(string tablename)
        {
            return false;
        }

        public void CreateTable(TableStruct table)
        {
        }

        public string ExecuteNoQuery(string sql)
        {
            return mNoServer;
        }

        public string ExecuteNoQuery(string[] sqls)
        {
            return mNoServer;
        }

        public DataTable ExecuteDataTable(string sql)
        {
            return null;
        }

        public object ExecuteScalar(string sql)
        {
            return null;
        }
    }

    /// <summary>
    /// Files and plain INI text. Paths come in Windows form and are mapped to this platform.
    /// </summary>
    public class FileHelp
    {
        internal static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        public static bool FileExist(string filename)
        {
            return File.Exists(LocalPath(filename));
        }

        public static string ReadTxtFile(string filename)
        {
            return File.ReadAllText(LocalPath(filename), Encoding.UTF8);
        }

        public static bool DirectoryExist(string directory, bool create)
        {
            string t_Dir = LocalPath(directory);
            if (create && !Directory.Exists(t_Dir))
            {
                Directory.CreateDirectory(t_Dir);
            }
            return Directory.Exists(t_Dir);
        }

        public static void WriteCSV(string filename, string[] lines, FileMode mode)
        {
            using (FileStream t_Stream = new FileStream(LocalPath(filename), mode, FileAccess.Write))
            using (StreamWriter t_Writer = new StreamWriter(t_Stream, Encoding.UTF8))
            {
                foreach (string t_Line in lines)
                {
                    t_Writer.WriteLine(t_Line);
                }
            }
        }

        /// <summary>
        /// Finds the key's line in the section: its index, or -1. sectionEnd is where a new key of
        /// the section goes (after its last line), or -1 when the section is absent.
        /// </summary>
        private static int FindIniKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            string t_Section = null;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string t_Line = lines[i].Trim();
                if (t_Line.StartsWith("[") && t_Line.EndsWith("]"))
                {
                    t_Section = t_Line.Substring(1, t_Line.Length - 2).Trim();
                    if (string.Equals(t_Section, section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionEnd = i + 1;
                    }
                    continue;
                }
                if (!string.Equals(t_Section, section, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                int t_Pos = t_Line.IndexOf('=');
                if (t_Pos > 0 && string.Equals(t_Line.Substring(0, t_Pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
                if (t_Line.Length > 0)
                {
                    sectionEnd = i + 1;
                }
            }
            return -1;
        }

        private static List<string> ReadIniLines(string file)
        {
            return File.Exists(file) ? File.ReadAllLines(file, Encoding.UTF8).ToList() : new List<string>();
        }

        /// <summary>
        /// The key's value in the section, or "" when the file, section or key is absent.
        /// </summary>
        public static string ReadIniFile(string section, string key, string filename)
        {
            List<string> t_Lines = ReadIniLines(LocalPath(filename));
            int t_SectionEnd;
            int t_Index = FindIniKey(t_Lines, section, key, out t_SectionEnd);
            return t_Index < 0 ? "" : t_Lines[t_Index].Substring(t_Lines[t_Index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Creates the file and its folder when missing, replaces the key when it is there, or
        /// adds it to its section (and the section to the file).
        /// </summary>
        public static void WriteIniFile(string section, string key, string value, string filename)
        {
            string t_File = LocalPath(filename);
            DirectoryExist(Path.GetDirectoryName(Path.GetFullPath(t_File)), true);
            List<string> t_Lines = ReadIniLines(t_File);
            int t_SectionEnd;
            int t_Index = FindIniKey(t_Lines, section, key, out t_SectionEnd);
            if (t_Index >= 0)
            {
                t_Lines[t_Index] = key + "=" + value;
            }
            else
            {
                if (t_SectionEnd < 0)
                {
                    t_Lines.Add("[" + section + "]");
                    t_SectionEnd = t_Lines.Count;
                }
                t_Lines.Insert(t_SectionEnd, key + "=" + value);
            }
            File.WriteAllLines(t_File, t_Lines, Encoding.UTF8);
        }
    }
}
