/*
 * Keeps a device list in one database table and runs each query on SQL Server or SQLite, depending
 * on the mode in the shared connection settings. InitTable must run before the other static
 * queries and before Save, because it builds the table description they read. It creates the table
 * and fills it from a JSON set file, or adds the file's missing rows to a table that already
 * exists. InitDeviceInfoList and InitPCTagList call InitTable themselves, then read the rows back
 * as objects or as distinct tags. The connection settings and the table description are static, so
 * every instance and every call shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Data;
using QUASARA_00_DataAccessLib;

namespace SynoLix
{
    /// <summary>
    /// 设备信息 
    /// /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// These paths are fixed once, when the type is first used, from the process's current
        /// directory at that moment.
        /// </summary>
        public static readonly string SettingDirectory = Environment.CurrentDirectory + "\\Setting";
        public static readonly string Setting_DeviceList_File = SettingDirectory + "\\SettingDeviceList.set";
        public static readonly string SqlitePWD = "YOUR_SQLITE_PASSWORD";

        //初始化数据库使用的文件
        public static string mSetFileName = Environment.CurrentDirectory + "\\set\\AllDevice.txt";

        /// <summary>
        /// Shared by all instances and static methods. It is replaced by the setter, the
        /// three-argument constructor or InitDataBasePara, and is created from the set file and
        /// password when still null.
        /// </summary>
        private static DataBasePara mDataBasePara = null;
        public static DataBasePara DataBasePara
        {
            get
            {
                return mDataBasePara;
            }
            set
            {
                mDataBasePara = value;
            }
        }
        /// <summary>
        /// Stays null until InitTable builds it. GetDeviceSetFromCSV, ReInitDeviceInfoSetFromCSV
        /// and Save dereference it, so they must not run before InitTable.
        /// </summary>
        private static TableStruct mTb_DeviceList = null;
        public static TableStruct Tb_DeviceList
        {
            get
            {
                return mTb_DeviceList;
            }
        }


        public string DeviceTypeName;
        public string DeviceCode;
        public int DeviceIndex;
        public string PCTag;
        public int DeviceGroupFlag;
        public int DeviceChannelMode;
        /// <summary>
        /// Only creates the shared connection settings when none exist yet. The fields keep their
        /// defaults (null strings, zero ints) until the caller sets them.
        /// </summary>
        public DeviceInfo()
        {
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(Setting_DeviceList_File, SqlitePWD);
            }
        }


        /// <summary>
        /// Overwrites the shared connection settings for every DeviceInfo and every static method,
        /// not just this object. DeviceIndex, PCTag and the two flags stay at their defaults.
        /// </summary>
        public DeviceInfo(DataBasePara databasepara, string devicetypename, string devicename)
        {
            mDataBasePara = databasepara;
            this.DeviceTypeName = devicetypename;
            this.DeviceCode = devicename;

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b. Null stays null, and string concatenation then treats it
            // as empty.
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        ///  
        /// 
        /// 从文件初始化的结果
        /// </summary>
        /// <returns></returns>
        private static string[] GetDeviceSetFromCSV()
        {
            // Builds one insert statement per JSON element, to seed a freshly created table. If
            // the file is missing, or any step of reading or converting throws, control falls
            // through to a single built-in default row.
            if (FileHelp.FileExist(mSetFileName))
            {
                string myContent = FileHelp.ReadTxtFile(mSetFileName);
                try
                {
                    // Carriage-return/line-feed pairs are removed before parsing. The text must be
                    // a JSON array, or deserializing to JArray throws.
                    Newtonsoft.Json.Linq.JArray j_array = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JArray>(myContent.Replace("\r\n", ""));
                    string[] sqltext = new string[j_array.Count];
                    for (int i = 0; i < j_array.Count; i++)
                    {
                        // Example: an element with devicetypename "A", pctag "PC1", deviceindex 3,
                        // devicename "D", devicegroupflag 0 and devicechannelmode 1 yields
                        // values('A','PC1',3,'D',0,1). The numeric keys are cast to int, so a
                        // non-numeric value throws and leads to the default row.
                        sqltext[i] = "insert into " + mTb_DeviceList.TableName +
                            "(DeviceTypeName,PCTag,DeviceIndex,DeviceName,DeviceGroupFlag,DeviceChannelMode)" +
                            "values('" + EscapeSql(j_array[i]["devicetypename"].ToString()) + "','" + EscapeSql(j_array[i]["pctag"].ToString()) + "'," + (int)j_array[i]["deviceindex"] +
                            ",'" + EscapeSql(j_array[i]["devicename"].ToString()) + "'," + (int)j_array[i]["devicegroupflag"] + "," + (int)j_array[i]["devicechannelmode"] + ")";
                    }
                    return sqltext;
                }
                catch (Exception)
                { }
            }
            // Used when the file is absent or could not be converted, so a newly created table
            // still starts with one row.
            string[] sqltxt = new string[1];
            sqltxt[0] = "insert into " + mTb_DeviceList.TableName +
                "(DeviceTypeName,PCTag,DeviceIndex,DeviceName,DeviceGroupFlag,DeviceChannelMode)" +
                "values('EHP-60CD-20A','PC1',1,'KT-11-G01-L1',0,0)";


            return sqltxt;
        }

        /// <summary>
        /// 重新以文件内容覆盖数据库
        /// </summary>
        private static void ReInitDeviceInfoSetFromCSV()
        {
            // Adds file entries that have no stored row with the same PCTag and DeviceIndex, the
            // pair passed as the table's primary key. Rows already present are left unchanged, and
            // nothing happens when the file is missing. The inserts run only after the loop, so an
            // exception in the loop ends the method with none of them executed.
            if (FileHelp.FileExist(mSetFileName))
            {
                string myContent = FileHelp.ReadTxtFile(mSetFileName);
                try
                {
                    SQLiteEngine mSqliteEngine = mDataBasePara.SQLiteEngine;
                    Newtonsoft.Json.Linq.JArray j_array = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JArray>(myContent.Replace("\r\n", ""));
                    List<string> sqltxt = new List<string>();
                    for (int i = 0; i < j_array.Count; i++)
                    {
                        // The SQLite engine is fetched up front, but each lookup still goes
                        // through whichever engine SqlMode selects.
                        string strsql = "select * from " + mTb_DeviceList.TableName + " where  PCTag = '" + EscapeSql(j_array[i]["pctag"].ToString()) + "' and DeviceIndex = " + (int)j_array[i]["deviceindex"] ;
                        DataTable mDataTable = null;
                        if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                        {
                            mDataTable = mDataBasePara.SQLServerEngine.ExecuteDataTable(strsql);
                        }
                        else
                        {
                            mDataTable = mSqliteEngine.ExecuteDataTable(strsql);
                        }
                        // A match on both key columns means the entry is already stored, so no
                        // insert is queued for it.
                        if (mDataTable != null && mDataTable.Rows.Count > 0)
                        {
                        }
                        else
                        {
                            strsql = "insert into " + mTb_DeviceList.TableName +
                              "(DeviceTypeName,PCTag,DeviceIndex,DeviceName,DeviceGroupFlag,DeviceChannelMode)" +
                              "values('" + EscapeSql(j_array[i]["devicetypename"].ToString()) + "','" + EscapeSql(j_array[i]["pctag"].ToString()) + "'," + (int)j_array[i]["deviceindex"] +
                              ",'" + EscapeSql(j_array[i]["devicename"].ToString()) + "'," + (int)j_array[i]["devicegroupflag"] + "," + (int)j_array[i]["devicechannelmode"] + ")";

                            sqltxt.Add(strsql);
                        }
                        

                    }
                    // All queued inserts run together in one call, after every entry has been
                    // checked.
                    if (sqltxt.Count > 0)
                    {
                        if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                        {
                            mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqltxt.ToArray());
                        }
                        else
                        {
                            mSqliteEngine.ExecuteNoQuery(sqltxt.ToArray(), 0);
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Takes a deep copy so that later changes to the caller's object do not reach this class.
        /// It then forces SQLite mode on the copy, whatever mode the caller passed.
        /// </summary>
        public static void InitDataBasePara(DataBasePara para)
        {
            mDataBasePara = para.DeepClone();
            mDataBasePara.SqlMode = (int)DataBasePara.DataBaseMode.Sqlite;
        }
        /// <summary>
        /// 初始化device表格
        /// </summary>
        public static void InitTable()
        {
            // Falls back to the set file and password when no settings were supplied beforehand.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(Setting_DeviceList_File, SqlitePWD);
            }
            
            // The table description is built once and then reused. Later calls only repeat the
            // existence check and the seeding below.
            if (mTb_DeviceList == null)
            {
                ColumnStruct[] mColumnStruct = new ColumnStruct[6];
                for (int i = 0; i < mColumnStruct.Length; i++)
                {
                    mColumnStruct[i] = new ColumnStruct();
                }

                mColumnStruct[0].columnName = "DeviceTypeName";
                mColumnStruct[0].columnType = ColumnType.Text; 

                mColumnStruct[1].columnName = "PCTag";
                mColumnStruct[1].columnType = ColumnType.Text;

                mColumnStruct[2].columnName = "DeviceIndex";
                mColumnStruct[2].columnType = ColumnType.Int;

                mColumnStruct[3].columnName = "DeviceName";
                mColumnStruct[3].columnType = ColumnType.Text;

                mColumnStruct[4].columnName = "DeviceGroupFlag";
                mColumnStruct[4].columnType = ColumnType.Int;


                mColumnStruct[5].columnName = "DeviceChannelMode";
                mColumnStruct[5].columnType = ColumnType.Int;

                  
                // PCTag and DeviceIndex are passed together as the composite primary key.
                List<string> primaryKey = new List<string>()
                {
                    mColumnStruct[1].columnName,
                    mColumnStruct[2].columnName
                };

                mTb_DeviceList = new TableStruct(TableStruct.Pre_TableName + "DeviceList", mColumnStruct, primaryKey);

            }
            // A missing table is created and seeded from GetDeviceSetFromCSV. An existing table
            // only receives the file's entries that are not yet stored, so repeated calls do not
            // insert those entries again.
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                if (!mDataBasePara.SQLServerEngine.TableExist(mTb_DeviceList.TableName))
                {
                    mDataBasePara.SQLServerEngine.CreateTable(mTb_DeviceList);
                    string[] sql_command = GetDeviceSetFromCSV();
                    mDataBasePara.SQLServerEngine.ExecuteNoQuery(sql_command);
                }
                else
                {
                    ReInitDeviceInfoSetFromCSV();
                }
            }
            else
            {
                if (!mDataBasePara.SQLiteEngine.TableExist(mTb_DeviceList.TableName))
                {
                    mDataBasePara.SQLiteEngine.CreateTable(mTb_DeviceList);
                    string[] sql_command = GetDeviceSetFromCSV();
                    mDataBasePara.SQLiteEngine.ExecuteNoQuery(sql_command, 0);
                }
                else
                {
                    ReInitDeviceInfoSetFromCSV();
                }
            }

        }


        /// <summary>
        /// 初始化所有DeviceInfo
        /// </summary>
        /// <returns></returns>
        public static List<DeviceInfo> InitDeviceInfoList()
        {
            // Runs InitTable first, so the table description exists and the file's rows are
            // present before reading.
            InitTable();
            // Rows come back sorted by PC tag, then by device index.
            string strsql = "Select * from " + mTb_DeviceList.TableName + " order by pctag,deviceindex";

            DataTable mDataTable = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                mDataTable = mDataBasePara.SQLServerEngine.ExecuteDataTable(strsql);
            }
            else
            {
                mDataTable = mDataBasePara.SQLiteEngine.ExecuteDataTable(strsql);
            }
             

            List<DeviceInfo> mlist = new List<DeviceInfo>();

            // A null or empty result yields an empty list, never null.
            if (mDataTable == null || mDataTable.Rows.Count <= 0)
            {
                return mlist;
            }
            if (mDataTable != null && mDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < mDataTable.Rows.Count; i++)
                {
                    DeviceInfo m = new DeviceInfo();
                    m.DeviceTypeName = mDataTable.Rows[i]["devicetypename"].ToString();
                    m.DeviceCode = mDataTable.Rows[i]["devicename"].ToString();
                    // TryParse leaves the field at 0 when the column is null or not a number.
                    int.TryParse(mDataTable.Rows[i]["deviceindex"].ToString(), out m.DeviceIndex);
                    m.PCTag = mDataTable.Rows[i]["pctag"].ToString();
                    int.TryParse(mDataTable.Rows[i]["devicegroupflag"].ToString(), out m.DeviceGroupFlag);
                    int.TryParse(mDataTable.Rows[i]["devicechannelmode"].ToString(),out m.DeviceChannelMode);

                    mlist.Add(m);
                }
            }
            return mlist;

        }

        /// <summary>
        /// 初始化所有PC标签List
        /// </summary>
        /// <returns></returns>
        public static List<string> InitPCTagList()
        {
            InitTable();
            // Returns each tag once, in ascending order. The list is empty when the table has no
            // rows.
            string strsql = "Select distinct pctag from " + mTb_DeviceList.TableName + " order by pctag";

            DataTable mDataTable = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                mDataTable = mDataBasePara.SQLServerEngine.ExecuteDataTable(strsql);
            }
            else
            {
                mDataTable = mDataBasePara.SQLiteEngine.ExecuteDataTable(strsql);
            }


            List<string> mlist = new List<string>();

            if (mDataTable == null || mDataTable.Rows.Count <= 0)
            {
                return mlist;
            }
            if (mDataTable != null && mDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < mDataTable.Rows.Count; i++)
                {
                    string m =   mDataTable.Rows[i]["pctag"].ToString();
                    mlist.Add(m);
                }
            }
            return mlist;

        }

        public void Save()
        {
            // Matches the device by DeviceName, not by the PCTag and DeviceIndex key. InitTable
            // must have run first, since the table description is read here.
            string strsql = "select * from " + mTb_DeviceList.TableName + " where devicename = '" + EscapeSql(DeviceCode) + "'";
            DataTable dt = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                dt = mDataBasePara.SQLServerEngine.ExecuteDataTable(strsql);
            }
            else
            {
                dt = mDataBasePara.SQLiteEngine.ExecuteDataTable(strsql);
            }
            // With no match, a row is inserted with type, name, index and tag only. With a match,
            // type, index and tag are updated on every row with that name. DeviceGroupFlag and
            // DeviceChannelMode are written on neither path.
            if (dt == null || dt.Rows.Count == 0)
            {
                strsql = "Insert into " + mTb_DeviceList.TableName + "(devicetypename,devicename,deviceindex,pctag) values ('"
                    + EscapeSql(DeviceTypeName) + "','" + EscapeSql(DeviceCode) + "'," + DeviceIndex + ",'" + EscapeSql(PCTag) + "')";
            }
            else
            {
                strsql = " Update " + mTb_DeviceList.TableName + " set devicetypename = '" + EscapeSql(DeviceTypeName) + "' ,DeviceIndex = " + DeviceIndex + " ,PCTag = '" + EscapeSql(PCTag)
                    + "' where devicename = '" + EscapeSql(DeviceCode) + "'";
            }

            string result = "";
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                result = mDataBasePara.SQLServerEngine.ExecuteNoQuery(strsql);
            }
            else
            {
                result = mDataBasePara.SQLiteEngine.ExecuteNoQuery(strsql);
            }

            if (result == "ok")
            {

            }



        }


    }
}
