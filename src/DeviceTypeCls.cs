/*
 * Holds the settings of one device type and loads every configured type from an SQLite settings
 * file into a static list shared by the whole process. InitDeviceTypeList calls InitTable for the
 * schema and opens the file with SqlitePWD. If the table is missing or empty it first writes one
 * default row, then turns each row into an instance. Text columns are parsed as they are assigned:
 * the IO setter fills the display and control name arrays, and the T_R and serialchannel strings
 * fill the T_R grid and the per-channel battery counts. The ChannelCount setter reallocates
 * BatInCH, so it must run before anything writes to that array.
 */
using QUASARA_00_DataAccessLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace SynoLix
{
    [Serializable]
    public class DeviceTypeCls
    {

        /// <summary>
        /// Built once by InitTable and shared by every caller; it stays null until InitTable or
        /// InitDeviceTypeList has run.
        /// </summary>
        private static TableStruct mTb_DeviceType;
        //设备类型头表
        public static TableStruct Tb_DeviceType
        {
            get
            {
                return DeviceTypeCls.mTb_DeviceType;
            }
        }
        /// <summary>
        /// Cached result of InitDeviceTypeList; once set, it is returned as is and the file is not
        /// read again in this process.
        /// </summary>
        private static List<DeviceTypeCls> mDeviceTypeList;

        public static List<DeviceTypeCls> DeviceTypeList
        {
            get { return DeviceTypeCls.mDeviceTypeList; }
        }

        /// <summary>
        /// MemberwiseClone copies the array references, so each non-null array is cloned to keep
        /// the copy's edits off the source. Clone on a string array copies only the references,
        /// which is enough because strings cannot be changed.
        /// </summary>
        public DeviceTypeCls DeepClone()
        {
            //复制数组字段，完成引用对象的复制
            DeviceTypeCls clone = (DeviceTypeCls)this.MemberwiseClone();
            if (IODisplayCount != null) clone.IODisplayCount = (string[])IODisplayCount.Clone();
            if (IOControlCount != null) clone.IOControlCount = (string[])IOControlCount.Clone();
            if (T_R != null) clone.T_R = (string[,])T_R.Clone();
            if (BatInCH != null) clone.BatInCH = (int[])BatInCH.Clone();
            return clone;
        }
        /// <summary>
        /// Taken from the current working directory when the type is first used, not from the
        /// executable's location, so a different start directory points to a different settings
        /// file.
        /// </summary>
        public static readonly string SettingDirectory = Environment.CurrentDirectory + @"\Setting";
        public static readonly string Setting_DeviceType_File = SettingDirectory + @"\SettingDeviceType.set";
        /// <summary>
        /// Passed with the file path to SQLiteEngine each time the settings file is opened.
        /// </summary>
        public static readonly string SqlitePWD = "<sqlite-password>";
        public string Name;
        public int ControlType;
        //通道互联
        public int ChannelConnect;
        //通道数量,由于其他通道数量即控制电流值，由外面赋值。
        private int mChannelCount;
        //一个通道有几个电池，通道互联才有用
        public int BatPerCH;
        //传感器温度数量10
        public int EnvironmentTemperatureCount = 0;
        //板卡温度数量6
        public int BoardTemperatureCount = 0;
        //是否使用电池温度传感器 0不使用
        public int HaveBatTemperature;

        public bool HaveChannelData;
        public bool HaveBatteryData;
        /// <summary>
        /// 托盘数量
        /// </summary>
        public int TrayCount;
        /// <summary>
        /// 0 为显示用
        /// </summary>
        public string[] IODisplayCount;
        /// <summary>
        /// 1 为控制IO
        /// </summary>
        public string[] IOControlCount;
        /// <summary>
        /// 0为T，1为R
        /// </summary>
        public string[,] T_R;

        /// <summary>
        /// 一个板子上有几个温湿度,需要加上:如 2:5:
        /// </summary>
        public int BoardCount;
        public int TempPerBoard;
        public int BatPerBoard;

        /// <summary>
        /// 对应通道连接几组电池
        /// 0:1  1:1 2:2 3:1 
        /// </summary>
        public int[] BatInCH;

        /// <summary>
        /// The setter throws away the old BatInCH and makes a zero-filled array of the new length,
        /// so any battery counts written earlier are lost. A negative value throws when the array
        /// is created.
        /// </summary>
        public int ChannelCount
        {
            get
            {
                return mChannelCount;
            }
            set
            {
                mChannelCount = value;
                BatInCH = new int[mChannelCount];
            }
        }

        /// <summary>
        /// 总的电池数量=通道*每个通道电池数量
        /// </summary>
        public int TotalBatCount
        {
            // For example, with 24 channels and BatPerCH 8, ChannelConnect 1 gives 24 and any
            // other value gives 192.
            get
            {
                if (ChannelConnect == 1)
                {
                    return ChannelCount;
                }
                return ChannelCount * BatPerCH;
            }
        }
        private string mIO = string.Empty;
        public string IO
        {
            get
            {
                return mIO;
            }
            // Expected format is "count|name:name:...}count|name:name:...", with display IO before
            // the brace and control IO after it.
            set
            {
                mIO = value;
                //13～16|N/A:N/A:主电源:N/A:N/A:加热:13～
                string[] AllIO = value.Split(new char[] { '}' });
                // A value with no brace or with more than one ends in the else branch, which
                // leaves both arrays as one empty string. A display or control part without
                // exactly one '|' leaves its array as it was, which is null on a new instance.
                if (AllIO.Length == 2)
                {
                    string[] a = AllIO[0].Split(new char[] { '|' });
                    if (a.Length == 2)
                    {
                        int iDisplayIO = 0;
                        // A numeric count fixes the array size: names past the count are dropped,
                        // and missing names stay null. For example, "3|A:B" gives {"A","B",null},
                        // and "2|X:Y:Z" gives {"X","Y"}. A trailing ':' adds an empty last piece,
                        // which the cap drops when the count equals the number of real names.
                        if (int.TryParse(a[0], out iDisplayIO))
                        {
                            IODisplayCount = new string[iDisplayIO];
                            string[] Names = a[1].Split(new char[] { ':' });
                            for (int i = 0; i < Names.Length; i++)
                            {
                                if (i >= iDisplayIO) break;
                                IODisplayCount[i] = Names[i];
                            }
                        }
                        else
                        {
                            // Without a valid count, every colon-separated piece is kept,
                            // including an empty piece after a trailing ':'.
                            IODisplayCount = a[1].Split(new char[] { ':' });
                        }
                    }
                    string[] b = AllIO[1].Split(new char[] { '|' });
                    if (b.Length == 2)
                    {
                        int iControlIO = 0;
                        if (int.TryParse(b[0], out iControlIO))
                        {
                            IOControlCount = new string[iControlIO];
                            string[] Names = b[1].Split(new char[] { ':' });
                            for (int i = 0; i < Names.Length; i++)
                            {
                                if (i >= iControlIO) break;
                                IOControlCount[i] = Names[i];
                            }
                        }
                        else
                        {
                            IOControlCount = b[1].Split(new char[] { ':' });
                        }
                    }
                }
                else
                {
                    IODisplayCount = new string[] { "" };
                    IOControlCount = new string[] { "" };
                }
            }
        }

        /// <summary>
        /// T_R is always a 4 by 150 grid, the size the T_R column parser in InitDeviceTypeList
        /// fills.
        /// </summary>
        public DeviceTypeCls()
        {
            T_R = new string[4, 150];
            BatPerCH = 1;
        }
        /// <summary>
        /// Builds the 19-column schema only once. The table name gets TableStruct.Pre_TableName as
        /// a prefix, and "name" is the only entry in the key list passed to TableStruct.
        /// </summary>
        public static void InitTable()
        {
            if (mTb_DeviceType == null)
            {
                ColumnStruct[] columnStructArray = new ColumnStruct[19];
                for (int i = 0; i < columnStructArray.Length; i++)
                {
                    columnStructArray[i] = new ColumnStruct();
                }
                columnStructArray[0].columnName = "name";
                columnStructArray[0].columnType = ColumnType.TEXT;
                columnStructArray[1].columnName = "ChannelCount";
                columnStructArray[1].columnType = ColumnType.INT;
                columnStructArray[2].columnName = "BoardTemperatureCount";
                columnStructArray[2].columnType = ColumnType.INT;
                columnStructArray[3].columnName = "EnvironmentTemperatureCount";
                columnStructArray[3].columnType = ColumnType.INT;
                columnStructArray[4].columnName = "HaveBatTemperature";
                columnStructArray[4].columnType = ColumnType.INT;

                columnStructArray[5].columnName = "TrayCount";
                columnStructArray[5].columnType = ColumnType.INT;

                columnStructArray[6].columnName = "IO";
                columnStructArray[6].columnType = ColumnType.TEXT;

                columnStructArray[7].columnName = "T_R";
                columnStructArray[7].columnType = ColumnType.TEXT;
                columnStructArray[8].columnName = "ChannelConnect";
                columnStructArray[8].columnType = ColumnType.INT;
                columnStructArray[9].columnName = "BoardChannelCount";
                columnStructArray[9].columnType = ColumnType.INT;
                columnStructArray[10].columnName = "SerialChannel";
                columnStructArray[10].columnType = ColumnType.TEXT;
                columnStructArray[11].columnName = "ControlType";
                columnStructArray[11].columnType = ColumnType.INT;
                columnStructArray[12].columnName = "BatCountPerCH";
                columnStructArray[12].columnType = ColumnType.INT;
                columnStructArray[13].columnName = "HaveChannelData";
                columnStructArray[13].columnType = ColumnType.INT;
                columnStructArray[14].columnName = "HaveBatteryData";
                columnStructArray[14].columnType = ColumnType.INT;
                columnStructArray[15].columnName = "BoardCount";
                columnStructArray[15].columnType = ColumnType.INT;
                columnStructArray[16].columnName = "TempPerBoard";
                columnStructArray[16].columnType = ColumnType.INT;
                columnStructArray[17].columnName = "ChannelPerBoard";
                columnStructArray[17].columnType = ColumnType.INT;
                columnStructArray[18].columnName = "BatVisible";
                columnStructArray[18].columnType = ColumnType.TEXT;

                mTb_DeviceType = new TableStruct(TableStruct.Pre_TableName + "DeviceTypeList", columnStructArray, new List<string>
                    {
                        "name"
                    });
            }
        }
        /// <summary>
        /// An empty new list is stored before any row is read, so a later call gets it back even if
        /// loading added nothing.
        /// </summary>
        public static List<DeviceTypeCls> InitDeviceTypeList()
        {
            if(mDeviceTypeList!=null)
            {
                return mDeviceTypeList;
            }
            InitTable();
            mDeviceTypeList = new List<DeviceTypeCls>();
            QUASARA_00_DataAccessLib.SQLiteEngine SqlEng = new QUASARA_00_DataAccessLib.SQLiteEngine(DeviceTypeCls.Setting_DeviceType_File, DeviceTypeCls.SqlitePWD);
            System.Data.DataTable Table = SqlEng.ExecuteDataTable("select * from " + DeviceTypeCls.mTb_DeviceType.TableName);
            // A null result is treated as "table missing": the table is created, one default row
            // is inserted and the table is queried again. The empty-table branch below inserts the
            // same row.
            if (Table == null)
            {
                SqlEng.CreateTable(DeviceTypeCls.Tb_DeviceType);

                string IO = "28|N/A:N/A:取电针输出状态:N/A:N/A:托盘气缸控制输出状态:N/A:N/A:托盘气缸上升到位状态:托盘气缸下降到位状态:气压报警状态:托盘到位右行程开关状态:烟雾报警状态:N/A:N/A:N/A:托盘到位左行程开关状态:N/A:N/A:N/A:N/A:N/A:电源部风机开关状态:机械部风机开关状态:N/A:N/A:N/A:N/A:}16|N/A:N/A:取电针电源控制:N/A:N/A:托盘气缸动作:N/A:N/A:N/A:N/A:N/A:N/A:N/A:风机开关:N/A:N/A:";
                string T_R = "";
                string serialchannel = "";
                string sql = " name,ChannelCount,boardtemperaturecount,environmenttemperaturecount,havebattemperature,traycount,IO,T_R,ChannelConnect,BoardChannelCount,serialchannel,ControlType,BatCountPerCH,HaveChannelData,HaveBatteryData";
                // The default row sets 24 channels, ChannelConnect 2, BoardChannelCount 4,
                // ControlType 0 and BatCountPerCH 1, so it loads with TotalBatCount 24 × 1 = 24.
                // Columns not in the list get no value here.
                string sqlstring = "insert into " + DeviceTypeCls.mTb_DeviceType.TableName + " (" + sql + ")" + "values('GYE-8024-120A',24,6,8,1,1,'" + IO + "','" + T_R + "',2,4,'" + serialchannel + "',0,1,0,1)";
                SqlEng.ExecuteNoQuery(sqlstring);
                Table = SqlEng.ExecuteDataTable("select * from " + DeviceTypeCls.mTb_DeviceType.TableName);
            }
            else if (Table.Rows.Count == 0)
            {
                string IO = "28|N/A:N/A:取电针输出状态:N/A:N/A:托盘气缸控制输出状态:N/A:N/A:托盘气缸上升到位状态:托盘气缸下降到位状态:气压报警状态:托盘到位右行程开关状态:烟雾报警状态:N/A:N/A:N/A:托盘到位左行程开关状态:N/A:N/A:N/A:N/A:N/A:电源部风机开关状态:机械部风机开关状态:N/A:N/A:N/A:N/A:}16|N/A:N/A:取电针电源控制:N/A:N/A:托盘气缸动作:N/A:N/A:N/A:N/A:N/A:N/A:N/A:风机开关:N/A:N/A:";
                string T_R = "";
                string serialchannel = "";
                string sql =  " name,ChannelCount,boardtemperaturecount,environmenttemperaturecount,havebattemperature,traycount,IO,T_R,ChannelConnect,BoardChannelCount,serialchannel,ControlType,BatCountPerCH,HaveChannelData,HaveBatteryData";
                string sqlstring = "insert into " + DeviceTypeCls.mTb_DeviceType.TableName + " (" + sql + ")" + "values('GYE-8024-120A',24,6,8,1,1,'" + IO + "','" + T_R + "',2,4,'" + serialchannel + "',0,1,0,1)";
                SqlEng.ExecuteNoQuery(sqlstring);
                Table = SqlEng.ExecuteDataTable("select * from " + DeviceTypeCls.mTb_DeviceType.TableName);
            }
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                // Any parse or index exception skips only the current row, which is then absent
                // from the list. The message goes to debug output only.
                try
                {
                    DeviceTypeCls mDevicetype = new DeviceTypeCls();
                    string ControlType = Table.Rows[i]["controltype"].ToString();
                    // Anything other than the text "1" counts as 0, including an empty or null
                    // column.
                    mDevicetype.ControlType = (ControlType == "1") ? 1 : 0;//编号为0的为全空闲设备
                    // Always true, whatever the HaveBatteryData column holds.
                    mDevicetype.HaveBatteryData = true;
                    mDevicetype.HaveChannelData = Table.Rows[i]["HaveChannelData"].ToString() == "1";

                    mDevicetype.Name = Table.Rows[i]["name"].ToString();
                    // Must come before the BatInCH loop below, because this setter makes that
                    // array.
                    mDevicetype.ChannelCount = int.Parse(Table.Rows[i]["channelcount"].ToString());
                    // byte.Parse takes only 0 to 255, so a larger, negative or empty value throws
                    // and the row is skipped.
                    mDevicetype.EnvironmentTemperatureCount = byte.Parse(Table.Rows[i]["environmenttemperaturecount"].ToString());
                    mDevicetype.BoardTemperatureCount = byte.Parse(Table.Rows[i]["boardtemperaturecount"].ToString());
                    mDevicetype.HaveBatTemperature = byte.Parse(Table.Rows[i]["havebattemperature"].ToString());
                    mDevicetype.TrayCount = byte.Parse(Table.Rows[i]["traycount"].ToString());
                    mDevicetype.IO = Table.Rows[i]["IO"].ToString();
                    mDevicetype.ChannelConnect = byte.Parse(Table.Rows[i]["channelconnect"].ToString());
                    // An empty BoardChannelCount leaves BatPerBoard at 0 and does not throw.
                    string v = Table.Rows[i]["BoardChannelCount"].ToString();
                    if (!string.IsNullOrEmpty(v))
                    {
                        mDevicetype.BatPerBoard = byte.Parse(Table.Rows[i]["BoardChannelCount"].ToString());
                    }
                    // The Contains check runs first so that a file without this column is never
                    // indexed by it. A missing column or text that is not a number sets 8,
                    // overwriting the 0 that a failed TryParse writes.
                    if (!Table.Columns.Contains("BatCountPerCH") || !int.TryParse(Table.Rows[i]["BatCountPerCH"].ToString(), out  mDevicetype.BatPerCH))
                    {
                        mDevicetype.BatPerCH = 8;
                    }
                    // Each channel starts with BatPerCH batteries; the serialchannel string below
                    // may change single entries.
                    for (int b = 0; b < mDevicetype.BatInCH.Length; b++)
                    {
                        mDevicetype.BatInCH[b] = mDevicetype.BatPerCH;
                    }

                    string strTR = Table.Rows[i]["T_R"].ToString();
                    if (!string.IsNullOrWhiteSpace(strTR))
                    {
                        // Expects four comma-separated groups, each with 150 '|'-separated
                        // entries, to fill T_R row by row. Fewer groups or entries throw, which
                        // skips the whole row.
                        string[] trGroups = strTR.Split(new char[] { ',' });

                        for (int j = 0; j < 4; j++)
                        {
                            string[] trEntries = trGroups[j].Split(new char[] { '|' });
                            for (int k = 0; k < 150; k++)
                            {
                                mDevicetype.T_R[j, k] = trEntries[k];
                            }
                        }
                    }

                    string serialchannel = Table.Rows[i]["serialchannel"].ToString();
                    if (!string.IsNullOrWhiteSpace(serialchannel))
                    {
                        // A trailing comma is removed so that it does not add an empty last entry,
                        // which would break the count check.
                        if (serialchannel.EndsWith(","))
                            serialchannel = serialchannel.Remove(serialchannel.Length - 1);
                        string[] channels = serialchannel.Split(new char[] { ',' });
                        // The per-channel counts are used only when there is exactly one entry per
                        // channel; otherwise every channel keeps BatPerCH.
                        if (channels.Length == mDevicetype.ChannelCount)
                        {
                            for (int q = 0; q < channels.Length; q++)
                            {
                                // Entries are matched by position, and the number before the colon
                                // is ignored. For example, "0:1,1:1,2:2" with three channels gives
                                // BatInCH {1,1,2}. An entry without exactly one colon keeps its
                                // default, and a count that is not a number throws.
                                string[] channelAndCount = channels[q].Split(new char[] { ':' });

                                if (channelAndCount.Length != 2) continue;
                                mDevicetype.BatInCH[q] = int.Parse(channelAndCount[1]);
                            }
                        }
                    }

                    // BoardCount is copied from BoardTemperatureCount and not read from the
                    // BoardCount column.
                    mDevicetype.BoardCount = mDevicetype.BoardTemperatureCount;

                    mDeviceTypeList.Add(mDevicetype);
                }
                catch (Exception ex)
                {
                    Debug.Print("exception:" + ex.Message);
                }
            }
            return mDeviceTypeList;
        }


    }
}
