/*
 * Keeps tray and device layout definitions in a database, either SQL Server or SQLite depending on
 * DataBasePara.SqlMode, and works out where each channel sits on screen. InitTraySpecList first
 * calls InitTable, which builds the two table descriptions once, creates any missing table and
 * seeds it, or adds rows for device types that have none. It then turns each stored layout row
 * into a TraySpec. Each instance calls InitChannelAndChannelMapping, which fills per-channel
 * number, enable, mapping and position arrays from the channel table, using GetSelectedIndex and
 * GetSelectedPosition. Save writes the layout row back and replaces that name's channel rows. All
 * instances share the static database parameters, the table descriptions and the cached list; any
 * method that builds SQL from a table name needs InitTable to have run first.
 */
using QUASARA_00_DataAccessLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;

namespace SynoLix
{
    //注意：
    //添加箱型为拷贝原来的箱型且容量增加时，未拷贝原来箱型空位映射数据和通道使能数据根据位置不同分两种情况处理：
    //1、增加后新的箱型容量包含了拷贝的箱型内的这些空位，空位按照列在最前端插入新的通道，同时对映射和使能数据按照空位插入-1和0
    //2、增加后新的箱型容量在新箱型最后几个容量内，未拷贝原来箱型空位使用新箱型相应位置的数据(即索引比新箱型原来容量大的都是新箱型相应位置的默认数据)
    //另外此时对新箱型的多余通道，保证新箱型初始附加箱型空位和修改箱型空位相同，替换未拷贝箱型空位且不超出修改箱型空位的通道
    //以保证后面再修改到该值时，索引与另两个索引同时有效
    //篮体布局类
    [Serializable]
    public class TraySpec
    {
        /// <summary>
        /// 设置篮体参数文件所在的目录
        /// </summary>
        public static readonly string SettingDirectory = System.Environment.CurrentDirectory + @"\Setting";
        /// <summary>
        /// 设置篮体参数文件
        /// </summary>
        public static readonly string Setting_DeviceSpec_File = SettingDirectory + @"\SettingDeviceSpec.set";
        /// <summary>
        /// sqlite密码
        /// </summary>
        public static readonly string SqlitePWD = "<SQLITE_PASSWORD>";

        /// <summary>
        /// Shared by every instance. The constructor or InitTable creates it on first use from the
        /// settings file and password, and InitDataBasePara replaces it.
        /// </summary>
        static DataBasePara mDataBasePara ;
        /// <summary>
        /// 数据库参数
        /// </summary>
        public static DataBasePara DataBasePara
        {
            // No check is made here; a null value is stored as given.
            get { return TraySpec.mDataBasePara; }
            set { TraySpec.mDataBasePara = value; }
        }

        /// <summary>
        /// Stays null until InitTable builds it. Seeding, Save and InitChannelAndChannelMapping
        /// read its TableName, so they depend on InitTable having run.
        /// </summary>
        static TableStruct mTb_TraySpec;
        /// <summary>
        /// 版本表格
        /// </summary>
        public static TableStruct Tb_TraySpec
        {
            get { return TraySpec.mTb_TraySpec; }
        }

        /// <summary>
        /// Channel rows are stored per layout name, one row per channel number. InitTable builds
        /// this once, like mTb_TraySpec.
        /// </summary>
        static TableStruct mTb_ChannelSet;
        /// <summary>
        /// 附加映射关系表
        /// </summary>
        public static TableStruct Tb_ChannelSet
        {
            get { return TraySpec.mTb_ChannelSet; }
        }

        /// <summary>
        /// 篮体布局集合类属性
        /// </summary>
        static List<TraySpec> mDeviceSpecList;
        /// <summary>
        /// Set only by InitTraySpecList when the table returned rows. Until then it is null, and
        /// once set it is returned as is, whatever type name is asked for later.
        /// </summary>
        public static List<TraySpec> DeviceSpecList
        {
            get
            {
                return TraySpec.mDeviceSpecList;
            }
        }

        /// <summary>
        /// Copies the object by a binary serialization round trip through memory. Every instance
        /// field's type must itself be serializable for this to work. Static fields such as the
        /// database parameters are not part of the copy and remain shared.
        /// </summary>
        public TraySpec DeepClone()
        {
            //创建一个临时内存用来存储流
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                //创建序列化对象
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                //把对象序序列化到流里
                bFormatter.Serialize(stream, this);
                //把流里的数据反序列化到新的对象中
                stream.Position = 0;
                // The stream is rewound before this call because deserializing from the end of the
                // stream would read nothing.
                return (bFormatter.Deserialize(stream)) as TraySpec;
            }
        }

        /// <summary>
        /// Instances made with the constructor alone keep these defaults. The no-rows branch of
        /// InitTraySpecList returns such an instance.
        /// </summary>
        public string mTypeName = "Device";
        public string mName = "GYE-8024-120A";
        public int mGroupCount = 1;         //篮体组数                      
        public int mChannelCountInGroup = 24;//每组通道数
        /// <summary>
        /// Kept equal to mGroupCount * mChannelCountInGroup (1 * 24 here). SetTraySpec recomputes
        /// it, and InitChannelAndChannelMapping sizes every per-channel array from it.
        /// </summary>
        public int mTotalCount = 24;         //总通道数
        /// <summary>
        /// Default group grid is 1 row by 1 column in LRTB order, which GetSelectedIndex fills row
        /// by row.
        /// </summary>
        public ShowModeCls mGroupMode = new ShowModeCls("GroupMode",
                                                            ChannelShowMode.LRTB,
                                                             1,
                                                            1);                 //组排布模式
        /// <summary>
        /// Default in-group grid is 4 rows by 6 columns, holding the 24 default channels.
        /// </summary>
        public ShowModeCls mChannelMode = new ShowModeCls("ChannelMode",
                                                            ChannelShowMode.LRTB,
                                                            4,
                                                            6);                 //组内通道排布模式
        /// <summary>
        /// The whole-tray grid. Elsewhere it is set to group rows times channel rows by group
        /// columns times channel columns.
        /// </summary>
        public ShowModeCls mDisplayMode = new ShowModeCls("DisplayMode",
                                                            ChannelShowMode.LRTB,
                                                            4,
                                                            6);                 //篮体整体显示模式(决定了显示时的选择框排序)

        /// <summary>
        /// Upper bound that SetCellMapping accepts for a mapping value. It is loaded from and saved
        /// to the powerChannelCount column.
        /// </summary>
        public int mPowerChannelCount = 24;  //实际对应的电源通道数量

        /// <summary>
        /// One-based channel number for each slot, taken from the stored ChannelIndex or defaulted
        /// to slot + 1. Save writes it back as ChannelIndex.
        /// </summary>
        public int[] mSetCellIndex;
        /// <summary>
        /// Stored ChannelMappingIndex for each slot, or 0 when the value is absent or unparsable.
        /// SetCellMapping writes it, GetMappingChannelIndex and GetChannelIndex read it, and Save
        /// persists it.
        /// </summary>
        public int[] mSetCellMappingIndex;
        /// <summary>
        /// Column-major display index of each slot's channel, computed by GetSelectedIndex. It is
        /// -1 when the stored ChannelIndex is null.
        /// </summary>
        public int[] mCellIndex;
        /// <summary>
        /// [row, col] pair for each slot from GetSelectedPosition. It can hold fewer entries than
        /// mTotalCount when a stored ChannelIndex is present but cannot be parsed.
        /// </summary>
        public List<int[]> mCellIndexList;
        /// <summary>
        /// Enable flag for each slot, with 1 for enabled. It takes the stored value as is, and 0
        /// when that value is null or unparsable.
        /// </summary>
        public int[] mCellEnable;
        /// <summary>
        /// Filled with the same value as mCellIndex in every branch of
        /// InitChannelAndChannelMapping.
        /// </summary>
        public int[] mCellMappingIndex;
        /// <summary>
        /// Receives the very same array objects as mCellIndexList, so changing an element through
        /// one list changes the other.
        /// </summary>
        public List<int[]> mCellMappingIndexList;

        /// <summary>
        /// 设置事件
        /// </summary>
        public delegate void delTraySpecChange();
        /// <summary>
        /// Raised by EnumChangedTraySpec, so subscribers must be attached before that call to be
        /// notified.
        /// </summary>
        public static event delTraySpecChange eventTraySpecChanged;    //顺序更改事件(改变位置编号时发出,用于通知刷新其他窗口)
        public static void EnumChangedTraySpec()
        {
            // Nothing happens when no handler is attached.
            if (eventTraySpecChanged != null)
            {
                eventTraySpecChanged();
            }
        }

        public delegate string delCheckAllowTraySpecChange();
        /// <summary>
        /// Asked by AllowTraySpecChange. A handler returns the text it wants shown to the caller.
        /// </summary>
        public static event delCheckAllowTraySpecChange eventAllowTraySpecChange;    //检测是否允许改变设置事件
        public static string AllowTraySpecChange()
        {
            if (eventAllowTraySpecChange != null)
            {
                // With several handlers attached, every handler runs, but only the last one's
                // return value comes back, as with any multicast delegate that returns a value.
                return eventAllowTraySpecChange();
            }
            // An empty result means no handler was attached, or the last handler returned empty.
            return string.Empty;
        }

        public TraySpec()
        {
            // Only the shared database parameters are created here. The table descriptions still
            // need InitTable.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(TraySpec.Setting_DeviceSpec_File, SqlitePWD);
            }
        }

        //转义sql文本中的单引号
        static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        //从csv文件中获取初始值
        static string[] GetDeviceSetFromCSV()
        {
            // Despite the name, the file at mSetFileName is read as a JSON array of objects with
            // lower-case keys. If the file is missing, or any step throws (bad JSON, a missing
            // key), the two fixed rows at the end are returned instead.
            if (QUASARA_00_DataAccessLib.FileHelp.FileExist(mSetFileName))
            {
                // The text is passed to the parser only after CR LF pairs are removed.
                var strJson = QUASARA_00_DataAccessLib.FileHelp.ReadTxtFile(mSetFileName);
                try
                {
                    var j_array = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JArray>(strJson.Replace("\r\n", ""));
                    // Builds one insert per array element. Only typename and name are quoted and
                    // escaped; numeric fields go into the statement as their raw JSON text. The
                    // column list has no powerChannelCount.
                    string[] strsqlArr = new string[j_array.Count];
                    for (int i = 0; i < j_array.Count; i++)
                    {
                        strsqlArr[i] = "insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols)" +
                             "values('" + EscapeSql(j_array[i]["typename"].ToString()) + "','" + EscapeSql(j_array[i]["name"].ToString()) + "'," + j_array[i]["totalcount"].ToString() + "," + j_array[i]["groupmode"].ToString() + "," + j_array[i]["groupcount"].ToString() + "," +
                                                                                      j_array[i]["grouprows"].ToString() + "," + j_array[i]["groupcols"].ToString() + "," + j_array[i]["channelmode"].ToString() + "," + j_array[i]["channelcountingroup"].ToString() + "," +
                                                                                      j_array[i]["channelrows"].ToString() + "," + j_array[i]["channelcols"].ToString() + ")";

                    }
                    return strsqlArr;
                }
                catch (Exception)
                {

                }
            }

            // Fallback rows, one with typename Device and one with Tray, holding the same layout
            // values.
            return new string[]{
                        "insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols)" +
                           "values('Device','GYE-8024-120A',24,0,4,4,1,0,6,1,6)",
                            "insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols)" +
                             "values('Tray','GYE-8024-120A',24,0,4,4,1,0,6,1,6)"
                    };
        }
        //从DeviceSetType获取初始值
        static string[] GetDeviceSetFromDeviceTypeList()
        {
            // Builds one Device row per DeviceTypeCls entry. The board count becomes both
            // groupCount and groupRows, with one group column. TotalBatCount / BoardCount, using
            // integer division, becomes both channelCountInGroup and channelCols, with one channel
            // row. Example: 24 channels on 4 boards gives 4 groups stacked in 4 rows, each holding
            // 1 row of 6 channels. A BoardCount of 0 throws DivideByZeroException, which is not
            // caught here.
            if (DeviceTypeCls.DeviceTypeList != null)
            {
                List<string> DeviceMutableList = new List<string>();
                //使用新得方法
                for (int i = 0; i < DeviceTypeCls.DeviceTypeList.Count; i++)
                {
                    DeviceTypeCls mDevice = DeviceTypeCls.DeviceTypeList[i];

                    DeviceMutableList.Add("insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols,powerChannelCount)" +
                                      "values('Device','" + EscapeSql(mDevice.Name) + "'," + mDevice.TotalBatCount + ",0" + "," + mDevice.BoardCount + "," + mDevice.BoardCount + "," + 1 + ",0" + "," + (mDevice.TotalBatCount / mDevice.BoardCount) + "," + 1 + "," + (mDevice.TotalBatCount / mDevice.BoardCount) + "," + mDevice.TotalBatCount + ")");
                }
                return DeviceMutableList.ToArray();
            }
            else
            {
                // Used when DeviceTypeList is null; gives a single default Device row.
                return new string[]{
                        "insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols,powerChannelCount)" +
                           "values('Device','GYE-8024-120A',24,0,4,4,1,0,6,1,6,24)"};
            }
        }
        /// <summary>
        /// 当有新的设备类型添加时，重新赋初值，質受添加了新设备
        /// </summary>
        static void ReInitDeviceSetFromDeviceTypeList()
        {
            // Adds a Device row for each device type whose name has no Device row yet, and leaves
            // existing rows as they are. Unlike the first seeding, channels per group come from
            // BatPerBoard instead of a division. Any exception, including a null DeviceTypeList,
            // ends the method quietly, and nothing is inserted because the batch runs last.
            var sq = TraySpec.mDataBasePara.SQLiteEngine;
            try
            {
                List<string> DeviceMutableList = new List<string>();
                //使用新得方法
                for (int i = 0; i < DeviceTypeCls.DeviceTypeList.Count; i++)
                {
                    DeviceTypeCls mDevice = DeviceTypeCls.DeviceTypeList[i];
                    string sqlstring = "select * from " + mTb_TraySpec.TableName + " where  typename = 'Device' and name = '" + EscapeSql(mDevice.Name) + "'";
                    // Each existence check goes to whichever engine SqlMode selects. The SQLite
                    // engine fetched above is used only in the non-Sql branch.
                    var dt = mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql ? mDataBasePara.SQLServerEngine.ExecuteDataTable(sqlstring) : sq.ExecuteDataTable(sqlstring);

                    if (dt == null || dt.Rows.Count == 0)
                    {
                        DeviceMutableList.Add("insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols,powerChannelCount)" +
                                          "values('Device','" + EscapeSql(mDevice.Name) + "'," + mDevice.TotalBatCount + ",0" + "," + mDevice.BoardCount + "," + mDevice.BoardCount + "," + 1 + ",0" + "," + mDevice.BatPerBoard + "," + 1 + "," + mDevice.BatPerBoard + "," + mDevice.TotalBatCount + ")");
                    }
                }
                // Runs the inserts as one batch, and only when at least one device type was
                // missing.
                if (DeviceMutableList.Count > 0)
                {
                    if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                        mDataBasePara.SQLServerEngine.ExecuteNoQuery(DeviceMutableList.ToArray());
                    else
                        sq.ExecuteNoQuery(DeviceMutableList.ToArray(), 0);
                }
            }
            catch (Exception)
            {

            }
        }
        //从DeviceSetType获取初始值
        static string[] GetChannelSetFromDeviceTypeList()
        {

            //使用新得方法
            if (DeviceTypeCls.DeviceTypeList != null)
            {
                // Seeds one channel row per channel for each device type, enabled and mapped to
                // its own number. Example: 24 channels gives rows (name,1,1,1) through
                // (name,24,1,24).
                List<string> DeviceChannelMutableList = new List<string>();
                for (int i = 0; i < DeviceTypeCls.DeviceTypeList.Count; i++)
                {
                    DeviceTypeCls mDevice = DeviceTypeCls.DeviceTypeList[i];

                    for (int j = 0; j < mDevice.TotalBatCount; j++)
                    {
                        DeviceChannelMutableList.Add("insert into " + mTb_ChannelSet.TableName + "(name,ChannelIndex,Enabled,ChannelMappingIndex)" +
                        "values('" + EscapeSql(mDevice.Name) + "'," + (j + 1) + ",1," + (j + 1) + ")");
                    }
                }
                return DeviceChannelMutableList.ToArray();
            }
            else
            {
                // Used when DeviceTypeList is null; gives 24 default channel rows under the fixed
                // default name.
                List<string> DeviceChannelMutableList = new List<string>();
                for (int j = 0; j < 24; j++)
                {
                    DeviceChannelMutableList.Add("insert into " + mTb_ChannelSet.TableName + "(name,ChannelIndex,Enabled,ChannelMappingIndex)" +
                    "values('GYE-8024-120A'," + (j + 1) + ",1," + (j + 1) + ")");
                }
                return DeviceChannelMutableList.ToArray();
            }
        }
        //当有新的设备类型添加时，重新赋初值，質受添加了新设备
        static void ReInitChannelSetFromDeviceTypeList()
        {
            // Seeds channel rows only for device names that have no channel rows at all. A name
            // with only some of its rows is not filled in here. InitChannelAndChannelMapping pads
            // the missing slots in memory instead. Exceptions are swallowed as in the device-row
            // version.
            var sq = TraySpec.mDataBasePara.SQLiteEngine;
            try
            {
                //使用新得方法
                List<string> DeviceChannelMutableList = new List<string>();
                for (int i = 0; i < DeviceTypeCls.DeviceTypeList.Count; i++)
                {
                    DeviceTypeCls mDevice = DeviceTypeCls.DeviceTypeList[i];
                    string sqlstring = "select * from " + mTb_ChannelSet.TableName + " where name = '" + EscapeSql(mDevice.Name) + "'";
                    var dt = mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql ? mDataBasePara.SQLServerEngine.ExecuteDataTable(sqlstring) : sq.ExecuteDataTable(sqlstring);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        for (int j = 0; j < mDevice.TotalBatCount; j++)
                        {
                            DeviceChannelMutableList.Add("insert into " + mTb_ChannelSet.TableName + "(name,ChannelIndex,Enabled,ChannelMappingIndex)" +
                            "values('" + EscapeSql(mDevice.Name) + "'," + (j + 1) + ",1," + (j + 1) + ")");
                        }
                    }
                }
                if (DeviceChannelMutableList.Count > 0)
                {
                    if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                        mDataBasePara.SQLServerEngine.ExecuteNoQuery(DeviceChannelMutableList.ToArray());
                    else
                        sq.ExecuteNoQuery(DeviceChannelMutableList.ToArray(), 0);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 设置篮体参数 ,需要设置篮体为Sqlite模式
        /// </summary>
        /// <param name="para">数据库参数</param>
        public static void InitDataBasePara(DataBasePara para)
        {
            // Stores para.DeepClone() and then sets SQLite mode on the stored value, whatever mode
            // the argument carried. The table descriptions and the cached list are not reset.
            mDataBasePara = para.DeepClone();
            mDataBasePara.SqlMode = (int)DataBasePara.DataBaseMode.Sqlite;
        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        public static void InitTable()
        {
            // Safe to call repeatedly: table descriptions are built only once, and existing tables
            // only get rows for new device types.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(TraySpec.Setting_DeviceSpec_File, TraySpec.SqlitePWD);
            }

            if (mTb_TraySpec == null)
            {
                // Column order here matches the column lists in every insert this class builds for
                // the layout table.
                ColumnStruct[] tableColumnStruct = new ColumnStruct[12];
                for (int i = 0; i < tableColumnStruct.Length; i++)
                {
                    tableColumnStruct[i] = new ColumnStruct();
                }
                tableColumnStruct[0].columnName = "typename";                                       //类型名
                tableColumnStruct[0].columnType = ColumnType.TEXT;
                tableColumnStruct[1].columnName = "name";                                       //型号
                tableColumnStruct[1].columnType = ColumnType.TEXT;                               //型号
                tableColumnStruct[2].columnName = "totalCount";                                 //总通道数
                tableColumnStruct[2].columnType = ColumnType.INTEGER;
                tableColumnStruct[3].columnName = "groupMode";                                   //组模式
                tableColumnStruct[3].columnType = ColumnType.INTEGER;
                tableColumnStruct[4].columnName = "groupCount";                                   //组数 
                tableColumnStruct[4].columnType = ColumnType.INTEGER;
                tableColumnStruct[5].columnName = "groupRows";                                   //组行数
                tableColumnStruct[5].columnType = ColumnType.INTEGER;
                tableColumnStruct[6].columnName = "groupCols";                                   //组列数 
                tableColumnStruct[6].columnType = ColumnType.INTEGER;
                tableColumnStruct[7].columnName = "channelMode";                                   //组内模式
                tableColumnStruct[7].columnType = ColumnType.INTEGER;
                tableColumnStruct[8].columnName = "channelCountInGroup";                                   //组内通道数
                tableColumnStruct[8].columnType = ColumnType.INTEGER;
                tableColumnStruct[9].columnName = "channelRows";                                   //组内行数
                tableColumnStruct[9].columnType = ColumnType.INTEGER;
                tableColumnStruct[10].columnName = "channelCols";                                   //组内列数 
                tableColumnStruct[10].columnType = ColumnType.INTEGER;
                tableColumnStruct[11].columnName = "powerChannelCount";                                   //电源通道数
                tableColumnStruct[11].columnType = ColumnType.INTEGER;

                // The physical table name is TableStruct.Pre_TableName followed by TraySpec.
                mTb_TraySpec = new TableStruct(TableStruct.Pre_TableName + "TraySpec",
                                          tableColumnStruct
                                          );
            }

            // The two engines are driven the same way. Only the ExecuteNoQuery overload differs,
            // with the SQLite one taking an extra argument.
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                SQLServerEngine sq = mDataBasePara.SQLServerEngine;
                if (!sq.TableExist(mTb_TraySpec.TableName))
                {
                    sq.CreateTable(mTb_TraySpec);//创建表格
                    // A newly created table is seeded from DeviceTypeList and not from the JSON
                    // settings file.
                    string[] sqlArray = GetDeviceSetFromDeviceTypeList();
                    sq.ExecuteNoQuery(sqlArray);
                }
                else
                {
                    //更新
                    ReInitDeviceSetFromDeviceTypeList();
                }
            }
            else
            {
                SQLiteEngine sq = mDataBasePara.SQLiteEngine;
                if (!sq.TableExist(mTb_TraySpec.TableName))
                {
                    sq.CreateTable(mTb_TraySpec);//创建表格
                    string[] sqlArray = GetDeviceSetFromDeviceTypeList();
                    sq.ExecuteNoQuery(sqlArray, 0);
                }
                else
                {
                    //更新
                    ReInitDeviceSetFromDeviceTypeList();
                }
            }
            //通道表格
            if (mTb_ChannelSet == null)
            {
                // One row per channel, holding its one-based number, enable flag and mapping
                // number.
                ColumnStruct[] tableColumnStruct = new ColumnStruct[4];
                for (int i = 0; i < tableColumnStruct.Length; i++)
                {
                    tableColumnStruct[i] = new ColumnStruct();
                }
                tableColumnStruct[0].columnName = "name";                                       //名称
                tableColumnStruct[0].columnType = ColumnType.TEXT;
                tableColumnStruct[1].columnName = "ChannelIndex";                                       //通道号
                tableColumnStruct[1].columnType = ColumnType.INTEGER;
                tableColumnStruct[2].columnName = "Enabled";                                       //是否可用
                tableColumnStruct[2].columnType = ColumnType.INTEGER;
                tableColumnStruct[3].columnName = "ChannelMappingIndex";                                       //通道映射号
                tableColumnStruct[3].columnType = ColumnType.INTEGER;

                // name and ChannelIndex are passed to TableStruct as an extra column list, the
                // pair by which channel rows are looked up elsewhere.
                mTb_ChannelSet = new TableStruct(TableStruct.Pre_TableName + "ChannelSet",
                                          tableColumnStruct, new List<string> { "name", "ChannelIndex" }
                                          );
            }
            //创建表格
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                SQLServerEngine sq = mDataBasePara.SQLServerEngine;
                if (!sq.TableExist(mTb_ChannelSet.TableName))
                {
                    sq.CreateTable(mTb_ChannelSet);//创建表格
                    // The layout table is handled before the channel table, so both are seeded
                    // from the same DeviceTypeList state.
                    string[] sqlArray = GetChannelSetFromDeviceTypeList();
                    sq.ExecuteNoQuery(sqlArray);
                }
                else
                {
                    //更新
                    ReInitChannelSetFromDeviceTypeList();
                }
            }
            else
            {
                SQLiteEngine sq = mDataBasePara.SQLiteEngine;

                if (!sq.TableExist(mTb_ChannelSet.TableName))
                {
                    sq.CreateTable(mTb_ChannelSet);//创建表格
                    string[] sqlArray = GetChannelSetFromDeviceTypeList();
                    sq.ExecuteNoQuery(sqlArray, 0);
                }
                else
                {
                    //更新
                    ReInitChannelSetFromDeviceTypeList();
                }
            }
        }
        /// <summary>
        /// 初始化篮体类型表格，并读取内容
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public static List<TraySpec> InitTraySpecList(string typename)
        {
            // After the first successful load the cached list is returned, and the typename
            // argument is ignored.
            if (mDeviceSpecList != null) return mDeviceSpecList;

            // Must come first because the query below uses mTb_TraySpec and the chosen engine.
            InitTable();
            List<TraySpec> specList = new List<TraySpec>();
            string sqlString = "select * from " + mTb_TraySpec.TableName + " where typename = '" + EscapeSql(typename) + "'";
            DataTable dt = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                dt = mDataBasePara.SQLServerEngine.ExecuteDataTable(sqlString);
            }
            else
            {
                dt = mDataBasePara.SQLiteEngine.ExecuteDataTable(sqlString);
            }

            // With no matching rows, a single default spec is returned without being cached, so
            // the next call queries the database again.
            if (dt == null || dt.Rows.Count <= 0)
            {
                TraySpec newspec = new TraySpec();
                newspec.InitChannelAndChannelMapping();
                specList.Add(newspec);
                return specList;
            }

            // Each row becomes one TraySpec. A row whose parsing throws is dropped without notice.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //添加到指定类型的篮子布局列表中
                TraySpec spec = new TraySpec();
                try
                {
                    // Fallback values for the layout fields. A DataRow returns DBNull.Value rather
                    // than null for an empty field, so the checks below pass. In that case
                    // TryParse fails and leaves 0 in its target.
                    int groupRows = 1;    //临时变量
                    int groupCols = 16;
                    int groupCount = 16;

                    int channelrows = 16;
                    int channelcols = 1;
                    int channelcountingroup = 16;
                    int iPowerChannelCount = 24;

                    if (dt.Rows[i]["name"] != null)
                        spec.mName = dt.Rows[i]["name"].ToString();
                    if (dt.Rows[i]["typename"] != null)
                        spec.mTypeName = dt.Rows[i]["typename"].ToString();

                    // A failed parse leaves mTotalCount at 0, which gives empty per-channel arrays
                    // later.
                    if (dt.Rows[i]["totalCount"] != null)
                        int.TryParse(dt.Rows[i]["totalCount"].ToString(), out spec.mTotalCount);

                    ChannelShowMode tempGroupMode = ChannelShowMode.LRTB;
                    ChannelShowMode tempChannelMode = ChannelShowMode.LRTB;
                    if (dt.Rows[i]["groupMode"] != null)
                        Enum.TryParse<ChannelShowMode>(dt.Rows[i]["groupMode"].ToString(), out tempGroupMode);

                    if (dt.Rows[i]["groupCount"] != null)
                        int.TryParse(dt.Rows[i]["groupCount"].ToString(), out groupCount);
                    if (dt.Rows[i]["groupRows"] != null)
                        int.TryParse(dt.Rows[i]["groupRows"].ToString(), out groupRows);
                    if (dt.Rows[i]["groupCols"] != null)
                        int.TryParse(dt.Rows[i]["groupCols"].ToString(), out groupCols);

                    // The five-argument ShowModeCls takes the group count explicitly, and
                    // mGroupCount is read back from its mCount.
                    spec.mGroupMode = new ShowModeCls("GroupMode", tempGroupMode, groupRows, groupCols, groupCount);
                    spec.mGroupCount = spec.mGroupMode.mCount;

                    if (dt.Rows[i]["channelMode"] != null)
                        Enum.TryParse<ChannelShowMode>(dt.Rows[i]["channelMode"].ToString(), out tempChannelMode);

                    if (dt.Rows[i]["channelCountInGroup"] != null)
                        int.TryParse(dt.Rows[i]["channelCountInGroup"].ToString(), out channelcountingroup);
                    if (dt.Rows[i]["channelRows"] != null)
                        int.TryParse(dt.Rows[i]["channelRows"].ToString(), out channelrows);
                    if (dt.Rows[i]["channelCols"] != null)
                        int.TryParse(dt.Rows[i]["channelCols"].ToString(), out channelcols);

                    // Reading a column the DataTable lacks throws. This inner try keeps
                    // iPowerChannelCount at 24 in that case instead of dropping the whole row.
                    try
                    {
                        if (dt.Rows[i]["powerChannelCount"] != null)
                            int.TryParse(dt.Rows[i]["powerChannelCount"].ToString(), out iPowerChannelCount);
                    }
                    catch (Exception)
                    {
                    }
                    // Built the same way as the group layout, and mChannelCountInGroup is read
                    // back from it.
                    spec.mChannelMode = new ShowModeCls("ChannelMode", tempChannelMode, channelrows, channelcols, channelcountingroup);
                    spec.mChannelCountInGroup = spec.mChannelMode.mCount;

                    // Whole-tray grid is the product of the two grids. Example: 4 x 1 groups of 1
                    // x 6 channels gives 4 rows by 6 columns. Its order is always LRTB, whatever
                    // the stored modes are.
                    spec.mDisplayMode = new ShowModeCls("TrayMode", ChannelShowMode.LRTB,
                                                             spec.mGroupMode.mRows * spec.mChannelMode.mRows,
                                                             spec.mGroupMode.mCols * spec.mChannelMode.mCols);
                    spec.mPowerChannelCount = iPowerChannelCount;
                    // Must run after the counts and modes above are set, because the arrays are
                    // sized by mTotalCount and positions come from the two modes.
                    spec.InitChannelAndChannelMapping();
                    specList.Add(spec);
                }
                catch (Exception)
                {
                }
            }

            // Cached only on this path, so a table that returned rows which all failed to parse
            // still caches an empty list.
            mDeviceSpecList = specList;

            return mDeviceSpecList;
        }


        //正常的排序
        int GetSelectedIndex(int channelindex)
        {
            // Turns a zero-based channel index into a column-major index over the whole display
            // grid. The channel is split into its group and its place in the group; each is placed
            // on its own grid by its mode; then the two are combined. Example with 4 x 1 LRTB
            // groups of 1 x 6 LRTB channels, channel 8: group 1, place 2, group cell (1,0),
            // channel cell (0,2), absolute row 1 and column 2, result 2 * 1 * 4 + 1 = 9. A zero
            // mChannelCountInGroup throws DivideByZeroException.
            int groupindex = channelindex / mChannelCountInGroup;
            int indexInGroup = channelindex % mChannelCountInGroup;

            int tempGrouprow = 0;
            int tempGroupCol = 0;
            //组排序位置计算
            switch (mGroupMode.mShowMode)
            {
                // The first four modes fill the grid row by row, with mCols items per row. RL
                // mirrors the column and BT mirrors the row.
                case ChannelShowMode.LRTB:
                    tempGrouprow = groupindex / mGroupMode.mCols;
                    tempGroupCol = groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.RLTB:
                    tempGrouprow = groupindex / mGroupMode.mCols;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.LRBT:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex / mGroupMode.mCols;
                    tempGroupCol = groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.RLBT:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex / mGroupMode.mCols;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex % mGroupMode.mCols;
                    break;
                // The last four modes fill the grid column by column, with mRows items per column,
                // mirrored in the same way.
                case ChannelShowMode.TBLR:
                    tempGrouprow = groupindex % mGroupMode.mRows;
                    tempGroupCol = groupindex / mGroupMode.mRows;
                    break;
                case ChannelShowMode.TBRL:
                    tempGrouprow = groupindex % mGroupMode.mRows;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex / mGroupMode.mRows;
                    break;
                case ChannelShowMode.BTLR:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex % mGroupMode.mRows;
                    tempGroupCol = groupindex / mGroupMode.mRows;
                    break;
                case ChannelShowMode.BTRL:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex % mGroupMode.mRows;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex / mGroupMode.mRows;
                    break;
            }

            //组内通道顺序位置计算
            int tempChannelRow = 0;
            int tempChannelCol = 0;
            // Same eight placements as for groups, applied to the channel's place inside its group
            // using the in-group grid size.
            switch (mChannelMode.mShowMode)
            {
                case ChannelShowMode.LRTB:
                    tempChannelRow = indexInGroup / mChannelMode.mCols;
                    tempChannelCol = indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.RLTB:
                    tempChannelRow = indexInGroup / mChannelMode.mCols;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.LRBT:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup / mChannelMode.mCols;
                    tempChannelCol = indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.RLBT:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup / mChannelMode.mCols;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.TBLR:
                    tempChannelRow = indexInGroup % mChannelMode.mRows;
                    tempChannelCol = indexInGroup / mChannelMode.mRows;
                    break;
                case ChannelShowMode.TBRL:
                    tempChannelRow = indexInGroup % mChannelMode.mRows;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup / mChannelMode.mRows;
                    break;
                case ChannelShowMode.BTLR:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup % mChannelMode.mRows;
                    tempChannelCol = indexInGroup / mChannelMode.mRows;
                    break;
                case ChannelShowMode.BTRL:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup % mChannelMode.mRows;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup / mChannelMode.mRows;
                    break;
            }

            //各维数计算
            int col = tempGroupCol * mChannelMode.mCols + tempChannelCol;
            // Absolute cell is the group's cell times the in-group grid size plus the channel's
            // cell inside the group.
            int row = tempGrouprow * mChannelMode.mRows + tempChannelRow;

            // Linearizes by column: all rows of column 0 come first, then column 1, and so on.
            // mCellIndex therefore holds this column-major order.
            return col * mChannelMode.mRows * mGroupMode.mRows + row;
        }

        int[] GetSelectedPosition(int channelindex)
        {
            // Same placement as GetSelectedIndex but returns the absolute cell as {row, col}
            // without linearizing. For the example there, channel 8 gives {1, 2}. Both methods
            // must be changed together to stay consistent.
            int groupindex = channelindex / mChannelCountInGroup;
            int indexInGroup = channelindex % mChannelCountInGroup;

            int tempGrouprow = 0;
            int tempGroupCol = 0;
            //组排序位置计算
            switch (mGroupMode.mShowMode)
            {
                case ChannelShowMode.LRTB:
                    tempGrouprow = groupindex / mGroupMode.mCols;
                    tempGroupCol = groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.RLTB:
                    tempGrouprow = groupindex / mGroupMode.mCols;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.LRBT:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex / mGroupMode.mCols;
                    tempGroupCol = groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.RLBT:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex / mGroupMode.mCols;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex % mGroupMode.mCols;
                    break;
                case ChannelShowMode.TBLR:
                    tempGrouprow = groupindex % mGroupMode.mRows;
                    tempGroupCol = groupindex / mGroupMode.mRows;
                    break;
                case ChannelShowMode.TBRL:
                    tempGrouprow = groupindex % mGroupMode.mRows;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex / mGroupMode.mRows;
                    break;
                case ChannelShowMode.BTLR:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex % mGroupMode.mRows;
                    tempGroupCol = groupindex / mGroupMode.mRows;
                    break;
                case ChannelShowMode.BTRL:
                    tempGrouprow = mGroupMode.mRows - 1 - groupindex % mGroupMode.mRows;
                    tempGroupCol = mGroupMode.mCols - 1 - groupindex / mGroupMode.mRows;
                    break;
            }

            //组内通道顺序位置计算
            int tempChannelRow = 0;
            int tempChannelCol = 0;
            switch (mChannelMode.mShowMode)
            {
                case ChannelShowMode.LRTB:
                    tempChannelRow = indexInGroup / mChannelMode.mCols;
                    tempChannelCol = indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.RLTB:
                    tempChannelRow = indexInGroup / mChannelMode.mCols;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.LRBT:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup / mChannelMode.mCols;
                    tempChannelCol = indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.RLBT:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup / mChannelMode.mCols;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup % mChannelMode.mCols;
                    break;
                case ChannelShowMode.TBLR:
                    tempChannelRow = indexInGroup % mChannelMode.mRows;
                    tempChannelCol = indexInGroup / mChannelMode.mRows;
                    break;
                case ChannelShowMode.TBRL:
                    tempChannelRow = indexInGroup % mChannelMode.mRows;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup / mChannelMode.mRows;
                    break;
                case ChannelShowMode.BTLR:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup % mChannelMode.mRows;
                    tempChannelCol = indexInGroup / mChannelMode.mRows;
                    break;
                case ChannelShowMode.BTRL:
                    tempChannelRow = mChannelMode.mRows - 1 - indexInGroup % mChannelMode.mRows;
                    tempChannelCol = mChannelMode.mCols - 1 - indexInGroup / mChannelMode.mRows;
                    break;
            }

            //各维数计算
            int col = tempGroupCol * mChannelMode.mCols + tempChannelCol;
            int row = tempGrouprow * mChannelMode.mRows + tempChannelRow;

            // Row first, then column, and this order is what mCellIndexList stores.
            return new int[] { row, col };
        }

        void InitChannelAndChannelMapping()
        {
            // Loads this layout's channel rows by name. Rows are matched to slots by their
            // position in the result, in whatever order the engine returns them.
            string sqlString = "select * from " + mTb_ChannelSet.TableName + " where name = '" + EscapeSql(mName) + "'";
            DataTable dt = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                dt = mDataBasePara.SQLServerEngine.ExecuteDataTable(sqlString);
            }
            else
            {
                dt = mDataBasePara.SQLiteEngine.ExecuteDataTable(sqlString);
            }

            // Every array and list is recreated at mTotalCount length, so in-memory changes not
            // yet saved, such as from SetCellMapping, are discarded.
            mSetCellIndex = new int[mTotalCount];
            mSetCellMappingIndex = new int[mTotalCount];
            mCellIndex = new int[mTotalCount];
            mCellMappingIndex = new int[mTotalCount];
            mCellEnable = new int[mTotalCount];
            mCellIndexList = new List<int[]>();
            mCellMappingIndexList = new List<int[]>();
            // When no rows are stored, every channel is enabled, numbered one-based and mapped to
            // its own display index. mSetCellMappingIndex is left at 0 in this case.
            if (dt == null || dt.Rows.Count == 0)
            {
                //对应的设置附加内容不存在 附加通道都使用默认值
                for (int i = 0; i < mTotalCount; i++)
                {
                    // Default numbering is one-based, e.g. slot 0 is channel 1. Display index and
                    // position come from the zero-based slot itself.
                    mSetCellIndex[i] = i + 1;
                    mCellIndex[i] = GetSelectedIndex(i);
                    mCellMappingIndex[i] = mCellIndex[i];
                    // In this branch mSetCellMappingIndex stays at 0 for every slot.
                    mCellEnable[i] = 1; //1 有效
                    int[] pt = GetSelectedPosition(i);
                    mCellIndexList.Add(pt);
                    mCellMappingIndexList.Add(pt);
                }
            }
            else
            {
                //此时需要基于修改的箱型的附加通道来赋值
                //并补齐比修改箱型通道数少的附加通道
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Stored rows beyond mTotalCount are ignored, for example after the layout
                    // shrank.
                    if (i >= mTotalCount)
                    {
                        break;
                    }
                    // Enabled is taken as stored; a null or unparsable value disables the slot.
                    if (dt.Rows[i]["Enabled"] != System.DBNull.Value)
                    {
                        int useFlagTemp = 0;
                        if (int.TryParse(dt.Rows[i]["Enabled"].ToString(), out useFlagTemp))
                        {
                            mCellEnable[i] = useFlagTemp;
                        }
                        else
                        {
                            mCellEnable[i] = 0;
                        }
                    }
                    else
                    {
                        mCellEnable[i] = 0;
                    }

                    // The stored one-based number, not the row position, decides the display cell.
                    // Example: a stored ChannelIndex of 9 is placed by GetSelectedIndex(8).
                    if (dt.Rows[i]["ChannelIndex"] != System.DBNull.Value)
                    {
                        int setindextemp = 0;
                        if (int.TryParse(dt.Rows[i]["ChannelIndex"].ToString(), out setindextemp))
                        {
                            mSetCellIndex[i] = setindextemp;
                            // A stored number outside 1..mTotalCount is still passed on, giving a
                            // cell outside the layout.
                            mCellIndex[i] = GetSelectedIndex(mSetCellIndex[i] - 1);
                            mCellMappingIndex[i] = mCellIndex[i];
                            int[] pt = GetSelectedPosition(mSetCellIndex[i] - 1);
                            mCellIndexList.Add(pt);
                            mCellMappingIndexList.Add(pt);
                        }
                    }
                    else
                    {
                        // A null ChannelIndex marks the slot as having no channel: number 0, index
                        // -1 and position {-1, -1}.
                        mSetCellIndex[i] = 0;
                        mCellIndex[i] = -1;
                        mCellMappingIndex[i] = -1;
                        int[] pt = { -1, -1 };
                        mCellIndexList.Add(pt);
                        mCellMappingIndexList.Add(pt);
                    }
                    // The mapping is kept as stored, or 0 when null or unparsable.
                    if (dt.Rows[i]["ChannelMappingIndex"] != System.DBNull.Value)
                    {
                        int channelMappingIndextemp = 0;
                        if (int.TryParse(dt.Rows[i]["ChannelMappingIndex"].ToString(), out channelMappingIndextemp))
                        {
                            mSetCellMappingIndex[i] = channelMappingIndextemp;
                        }
                        else
                        {
                            mSetCellMappingIndex[i] = 0;
                        }
                    }
                    else
                    {
                        mSetCellMappingIndex[i] = 0;
                    }
                }
                //补齐
                for (int i = dt.Rows.Count; i < mTotalCount; i++)
                {
                    // Pads slots past the stored rows with defaults. Example: with 20 stored rows
                    // and 24 channels, slots 20 to 23 become channels 21 to 24, enabled, with
                    // mapping 0.
                    mSetCellIndex[i] = i + 1;
                    mCellIndex[i] = GetSelectedIndex(i);
                    mCellMappingIndex[i] = mCellIndex[i];
                    mCellEnable[i] = 1; //1 有效
                    mSetCellMappingIndex[i] = 0;
                    int[] pt = GetSelectedPosition(i);
                    mCellIndexList.Add(pt);
                    mCellMappingIndexList.Add(pt);
                }
            }
        }
        /// <summary>
        /// 写篮体布局信息至Sqlite数据库
        /// </summary>
        public void Save()
        {
            //根据传进来的名称判断需要修改还是插入
            string sqlString = "select * from " + mTb_TraySpec.TableName + " where name = '" + EscapeSql(mName) + "' and typename = '" + EscapeSql(mTypeName) + "'";
            // Decides between insert and update by name and typename. The channel table, however,
            // is keyed by name alone, so a Device and a Tray spec with the same name share one set
            // of channel rows.
            DataTable dt = null;

            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                dt = mDataBasePara.SQLServerEngine.ExecuteDataTable(sqlString);
            }
            else
            {
                dt = mDataBasePara.SQLiteEngine.ExecuteDataTable(sqlString);
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                //此时无该记录直接插入
                sqlString = "Insert into " + mTb_TraySpec.TableName + "(typename,name,totalCount,groupMode,groupCount,groupRows,groupCols,channelMode,channelCountInGroup,channelRows,channelCols,powerChannelCount) " +
                                            "values ('" + EscapeSql(mTypeName) + "','"
                                                        + EscapeSql(mName) + "',"
                                                        + mTotalCount + ","
                                                        + (int)mGroupMode.mShowMode + ","
                                                        + mGroupCount + ","
                                                        + mGroupMode.mRows + ","
                                                        + mGroupMode.mCols + ","
                                                        + (int)mChannelMode.mShowMode + ","
                                                        + mChannelCountInGroup + ","
                                                        + mChannelMode.mRows + ","
                                                        + mChannelMode.mCols + ","
                                                        + mPowerChannelCount + ")";
            }
            else
            {
                //该条记录 更新
                sqlString = " Update " + mTb_TraySpec.TableName + " set totalcount = " + mTotalCount + ",groupmode =" + (int)mGroupMode.mShowMode + ",groupcount =" + mGroupCount + ",grouprows =" + mGroupMode.mRows + ",groupcols =" + mGroupMode.mCols +
                                    ",channelmode =" + (int)mChannelMode.mShowMode + ",channelCountInGroup = " + mChannelCountInGroup + ",channelrows =" + mChannelMode.mRows + ",channelcols =" + mChannelMode.mCols + ",powerChannelCount =" + mPowerChannelCount +
                                    " where name = '" + EscapeSql(mName) + "' and typename = '" + EscapeSql(mTypeName) + "'";

            }

            // Holds the engine's status text; the code below treats only "ok" as success.
            string temp = "";
            //执行sql语句
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                temp = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqlString);
            }
            else
            {
                temp = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqlString);

            }
            // Channel rows are rewritten only when the layout row was written successfully.
            if (temp == "ok")
            {
                //先删除再插入
                sqlString = "delete from " + mTb_ChannelSet.TableName + " where name = '" + EscapeSql(mName) + "'";
                // All of this name's channel rows are deleted first, then one row per slot is
                // inserted from the in-memory arrays, so rows beyond mTotalCount do not survive.
                List<string> mutablestring = new List<string>();
                for (int i = 0; i < mTotalCount; i++)
                {
                    // Mapping values come from mSetCellMappingIndex, so padded slots are saved
                    // with mapping 0, unlike the self-mapping used when seeding.
                    mutablestring.Add("insert into " + mTb_ChannelSet.TableName + "(name,ChannelIndex,Enabled,ChannelMappingIndex)" +
                                                                               "values('" + EscapeSql(mName) + "'," + mSetCellIndex[i] + "," + mCellEnable[i] + "," + mSetCellMappingIndex[i] + ")");

                }
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    temp = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqlString);
                    temp = mDataBasePara.SQLServerEngine.ExecuteNoQuery(mutablestring.ToArray());
                }
                else
                {
                    temp = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqlString);
                    temp = mDataBasePara.SQLiteEngine.ExecuteNoQuery(mutablestring.ToArray(), 0);
                }
            }
        }
        /// <summary>
        /// 给两个布局信息组合赋值
        /// </summary>
        /// <param name="groupmode"></param>
        /// <param name="channdlmode"></param>
        public void SetTraySpec(ShowModeCls groupmode, ShowModeCls channdlmode)
        {
            // The group and channel ShowModeCls objects are shared with the caller, not copied.
            // mDisplayMode is changed in place, and its display order is left as it was.
            this.mGroupMode = groupmode;
            this.mChannelMode = channdlmode;
            this.mDisplayMode.mRows = groupmode.mRows * channdlmode.mRows;
            this.mDisplayMode.mCols = groupmode.mCols * channdlmode.mCols;
            this.mDisplayMode.mCount = groupmode.mCount * channdlmode.mCount;

            this.mGroupCount = groupmode.mCount;
            this.mChannelCountInGroup = channdlmode.mCount;

            // Total channels is the product of the two counts, e.g. 4 groups of 6 gives 24. The
            // channel arrays are then rebuilt from the stored rows for the current name.
            this.mTotalCount = this.mDisplayMode.mCount;
            InitChannelAndChannelMapping();
        }
        /// <summary>
        /// 重新给参数属性赋值
        /// </summary>
        /// <param name="sepc"></param>
        public void SetTraySpec(TraySpec sepc)
        {
            // Takes only the layout from sepc and shares its mode objects. The name, type name and
            // mPowerChannelCount of this instance are kept.
            this.mGroupMode = sepc.mGroupMode;
            this.mChannelMode = sepc.mChannelMode;
            this.mDisplayMode.mRows = sepc.mGroupMode.mRows * sepc.mChannelMode.mRows;
            this.mDisplayMode.mCols = sepc.mGroupMode.mCols * sepc.mChannelMode.mCols;
            this.mDisplayMode.mCount = sepc.mGroupMode.mCount * sepc.mChannelMode.mCount;

            this.mGroupCount = sepc.mGroupMode.mCount;
            this.mChannelCountInGroup = sepc.mChannelMode.mCount;

            this.mTotalCount = this.mDisplayMode.mCount;
            InitChannelAndChannelMapping();
        }

        /// <summary>
        /// 设置工站通道映射索引
        /// </summary>
        /// <param name="index"></param>
        /// <param name="mappingindex"></param>
        public string SetCellMapping(int index, int mappingindex)
        {
            //判断index参数是否超过范围
            if (index < 1 || index > mSetCellMappingIndex.Length)
            {
                // index is one-based, from 1 to the slot count. An error text is returned instead
                // of throwing.
                string mes = "第[" + index.ToString() + "]通道不存在！";

                return mes;
            }
            // The mapping value must lie between 1 and mPowerChannelCount inclusive.
            if (mappingindex < 1 || mappingindex > mPowerChannelCount)
            {
                string mes = "设定的映射通道[" + mappingindex.ToString() + "]不存在！";

                return mes;
            }
            // Changes memory only. Save is needed to store it, and it is lost if the arrays are
            // rebuilt first.
            mSetCellMappingIndex[index - 1] = mappingindex;
            return String.Empty;
        }
        public void SetCellEnable(int index, int enable)
        {
            // Unlike SetCellMapping, index here is zero-based. Out-of-range values and missing
            // arrays are ignored without any message.
            if (mCellEnable == null) return;
            if (index < 0 || index >= mCellEnable.Length) return;
            // The flag is written to memory and to the database at once, without waiting for Save.
            mCellEnable[index] = enable;

            //写入数据库
            string sqlString = "select * from " + mTb_ChannelSet.TableName + " where name = '" + EscapeSql(mName) + "' and ChannelIndex = " + (index + 1);
            DataTable dt = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                dt = mDataBasePara.SQLServerEngine.ExecuteDataTable(sqlString);
                if (dt == null || dt.Rows.Count == 0)
                {
                    // A row inserted here has no ChannelMappingIndex, which
                    // InitChannelAndChannelMapping later reads as mapping 0.
                    sqlString = "Insert into " + mTb_ChannelSet.TableName + "(name,ChannelIndex,Enabled) values('" + EscapeSql(mName) + "'," + (index + 1) + "," + enable + ")";
                }
                else
                {
                    sqlString = "Update " + mTb_ChannelSet.TableName + " set Enabled = " + enable + " where name = '" + EscapeSql(mName) + "' and ChannelIndex = " + (index + 1);
                }
                mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqlString);
            }
            else
            {
                dt = mDataBasePara.SQLiteEngine.ExecuteDataTable(sqlString);
                if (dt == null || dt.Rows.Count == 0)
                {
                    sqlString = "Insert into " + mTb_ChannelSet.TableName + "(name,ChannelIndex,Enabled) values('" + EscapeSql(mName) + "'," + (index + 1) + "," + enable + ")";
                }
                else
                {
                    sqlString = "Update " + mTb_ChannelSet.TableName + " set Enabled = " + enable + " where name = '" + EscapeSql(mName) + "' and ChannelIndex = " + (index + 1);
                }
                mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqlString);
            }
        }
        /// <summary>
        /// 获取通道对应映射通道号
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        public int GetMappingChannelIndex(int channelIndex)
        {
            // Takes a one-based slot number. Values outside 1..slot count throw
            // IndexOutOfRangeException.
            return mSetCellMappingIndex[channelIndex - 1];
        }
        /// <summary>
        /// 获取映射对应通道号索引
        /// </summary>
        /// <param name="mappingIndex"></param>
        /// <returns></returns>
        public int GetChannelIndex(int mappingIndex)
        {
            // Returns the zero-based slot of the first slot holding that mapping value, or -1 when
            // none does. Searching for 0 finds the first slot whose mapping was never set.
            return mSetCellMappingIndex.ToList().FindIndex(obj => obj == mappingIndex);
        }

        /// <summary>
        /// The JSON settings file read by GetDeviceSetFromCSV, in a set folder under the current
        /// working directory.
        /// </summary>
        public static string mSetFileName = System.Environment.CurrentDirectory+"\\set\\TraySpec.txt";
    }
}
