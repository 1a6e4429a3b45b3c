/*
 * Keeps one tray of battery cells in memory and saves, reloads and edits their rows in a
 * battery-history table held in SQL Server or SQLite. The engine is chosen on each call by the
 * shared DataBasePara's SqlMode. Connection settings, the 56-column layout and three table structs
 * are static and shared by every tray. InitTables must run before any query, because queries read
 * the main struct's TableName. Every write goes to the main table plus the backup table or a
 * per-year table, chosen by UsingYearTable, and loaders place each row in the slot at its 1-based
 * BatteryPos minus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;

using QUASARA_00_DataAccessLib;

namespace SynoLix
{
    /// <summary>
    /// Static members hold the database settings and table layout shared across all trays. Instance
    /// members hold one tray's header fields and its cell arrays. The arrays are indexed from 0,
    /// while BatteryPos values stored in the table start at 1.
    /// </summary>
    public class TrayInfo
    {
        /// <summary>
        /// Built from the process working directory when the type is initialized, so the history
        /// file path depends on the directory the program was started from, not on where the
        /// executable lives.
        /// </summary>
        public static readonly string DataHistoryDirectory = System.Environment.CurrentDirectory + @"\DataHistory";
        /// <summary>
        /// Path handed, together with SqlitePWD, to every DataBasePara this class creates on its
        /// own when none has been supplied through InitDataBasePara or the DataBasePara setter.
        /// </summary>
        public static readonly string DataHisory_BatInfo_File = DataHistoryDirectory + @"\BatInfo.set";

        public static readonly string SqlitePWD = "<sqlite-password>";

        /// <summary>
        /// Shared by every TrayInfo and every static query. Whichever path first finds it null
        /// creates the default: the constructor, InitTables, InitTableYear or one of the static
        /// queries. Later calls reuse that instance.
        /// </summary>
        private static DataBasePara mDataBasePara = null;
        public static DataBasePara DataBasePara
        {
            get { return TrayInfo.mDataBasePara; }
            set { TrayInfo.mDataBasePara = value; }
        }

        /// <summary>
        /// Filled once by InitColumns with 56 entries. The same array object is passed to all three
        /// TableStruct instances, so the main, backup and year tables share one column list.
        /// </summary>
        public static ColumnStruct[] mColumns = null;

        /// <summary>
        /// Offsets into mColumns. Positions from CellInfoStartPos up to CellDataStartPos minus one
        /// (0 to 11) are the per-cell identity and grading columns, and positions from
        /// CellDataStartPos (12) on are measurement columns. InitColumns assigns these same values
        /// again.
        /// </summary>
        public static int CellInfoStartPos = 0;
        public static int CellDataStartPos = 12;

        /// <summary>
        /// The main table struct. Every query and update reads its TableName, so InitTables
        /// (through InitTable) must build it before any of them runs.
        /// </summary>
        private static TableStruct mTb_BatInfoN = null;
        /// <summary>
        /// Secondary table that receives a copy of each write while UsingYearTable is false.
        /// </summary>
        private static TableStruct mTb_BatInfoN_Backup = null;
        /// <summary>
        /// Secondary table used while UsingYearTable is true. A single struct object is renamed
        /// whenever another year is needed, so it names only one year's table at a time.
        /// </summary>
        private static TableStruct mTb_BatInfoN_Year = null;

        public static TableStruct Tb_BatInfoN
        {
            get { return TrayInfo.mTb_BatInfoN; }
        }

        public static TableStruct Tb_BatInfoN_Backup
        {
            get { return TrayInfo.mTb_BatInfoN_Backup; }
        }

        public static TableStruct Tb_BatInfoN_Year
        {
            get { return TrayInfo.mTb_BatInfoN_Year; }
        }

        /// <summary>
        /// Chooses which secondary table receives copies of writes and serves the backup reads. Set
        /// it before InitTables, which creates only the table that matches its value at that
        /// moment.
        /// </summary>
        public static bool UsingYearTable = false;

        /// <summary>
        /// The tray code is stored in rows as DeviceCode. The loaders, SaveTrayInfo, ClearTrayInfo
        /// and DeleteTrayInfo all filter on it.
        /// </summary>
        private string mTrayCode = null;
        public string TrayCode
        {
            get { return this.mTrayCode; }
            set { this.mTrayCode = value; }
        }

        private DateTime mLoginTime;
        public DateTime LoginTime
        {
            get { return this.mLoginTime; }
            set { this.mLoginTime = value; }
        }

        /// <summary>
        /// The spec's mTotalCount sets the number of slots and is the upper bound for positions
        /// accepted from stored rows.
        /// </summary>
        private TraySpec mTraySpec;
        public TraySpec TraySpec
        {
            get { return this.mTraySpec; }
            set { this.mTraySpec = value; }
        }

        private CellInfo[] mCellInfoArray;
        public CellInfo[] CellInfoArray
        {
            get { return this.mCellInfoArray; }
            set { this.mCellInfoArray = value; }
        }

        /// <summary>
        /// Bounds-checked access by 0-based slot. An index outside 0 to Length-1 reads as null, and
        /// a write to it is dropped without an error. A stored position p lives in slot p-1.
        /// </summary>
        public CellInfo this[int index]
        {
            get
            {
                if (index >= 0 && index < this.mCellInfoArray.Length)
                {
                    return this.mCellInfoArray[index];
                }
                return null;
            }
            set
            {
                if (index >= 0 && index < this.mCellInfoArray.Length)
                {
                    this.mCellInfoArray[index] = value;
                }
            }
        }

        /// <summary>
        /// Parallel to mCellInfoArray: the constructor allocates both with spec.mTotalCount
        /// entries. GetCellEndData and SetCellEndData check bounds against mCellInfoArray, so a
        /// replacement array set through either property should keep the same length.
        /// </summary>
        private CellEndData[] mCellEndDataArray;
        public CellEndData[] CellEndDataArray
        {
            get { return this.mCellEndDataArray; }
            set { this.mCellEndDataArray = value; }
        }

        /// <summary>
        /// Returns null for an out-of-range index instead of throwing; a 4-slot tray gives null for
        /// -1 or for 4.
        /// </summary>
        public CellEndData GetCellEndData(int index)
        {
            if (index >= 0 && index < this.mCellInfoArray.Length)
            {
                return this.CellEndDataArray[index];
            }
            return null;
        }

        /// <summary>
        /// Writes outside the slot range are ignored without an error.
        /// </summary>
        public void SetCellEndData(int index, CellEndData value)
        {
            if (index >= 0 && index < this.mCellInfoArray.Length)
            {
                this.CellEndDataArray[index] = value;
            }
        }

        /// <summary>
        /// Counts filled slots from the front. Loaders set it to the highest 1-based position read,
        /// and CancelOneCellInfo decrements it before clearing that slot. A value of n therefore
        /// means slot n-1 holds the last added cell.
        /// </summary>
        private int mSelectedCellIndex;
        public int SelectedCellIndex
        {
            get { return this.mSelectedCellIndex; }
            set { this.mSelectedCellIndex = value; }
        }

        /// <summary>
        /// The header fields below are copied into every cell by InitAllCellInfos and the Init
        /// methods. SaveTrayInfo reads the per-cell copies of lot, process and flow, but takes the
        /// tray code and DevAddr directly from these fields.
        /// </summary>
        private String mDevAddr = null;
        public String DevAddr
        {
            get { return this.mDevAddr; }
            set { this.mDevAddr = value; }
        }

        private String mLotID = null;
        public String LotID
        {
            get { return this.mLotID; }
            set { this.mLotID = value; }
        }

        private string mProcessName = null;
        public string ProcessName
        {
            get { return this.mProcessName; }
            set { this.mProcessName = value; }
        }

        private string mFlowName = null;
        public string FlowName
        {
            get { return this.mFlowName; }
            set { this.mFlowName = value; }
        }

        /// <summary>
        /// True while the tray has no stored rows. The constructor sets it, and each loader sets it
        /// before querying; it is cleared only when the query returns at least one row.
        /// </summary>
        public bool mNullTrayFlag = false;

        /// <summary>
        /// Allocates one fresh CellInfo and one CellEndData per position in spec.mTotalCount, and
        /// creates the shared DataBasePara if none exists yet. It does not build the table structs
        /// or read the database.
        /// </summary>
        public TrayInfo(TraySpec spec)
        {
            if(mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            this.mTraySpec = spec;
            this.mSelectedCellIndex = 0;
            this.mCellInfoArray = new CellInfo[spec.mTotalCount];
            this.mCellEndDataArray = new CellEndData[spec.mTotalCount];
            for (int i = 0; i < spec.mTotalCount; i++)
            {
                this.mCellInfoArray[i] = new CellInfo();
                this.mCellEndDataArray[i] = new CellEndData();
            }

            mNullTrayFlag = true;
        }

        /// <summary>
        /// Replaces the shared settings outright. Calling it before InitTables lets the caller
        /// choose the engine; after that the lazy default is never created, because the field is no
        /// longer null.
        /// </summary>
        public static void InitDataBasePara(DataBasePara para)
        {
            mDataBasePara = para;
        }

        /// <summary>
        /// Builds the column list once; while mColumns is non-null, later calls do nothing. The
        /// order of the layout matters, because CellInfoStartPos, CellDataStartPos and InitTable
        /// use fixed indices into it.
        /// </summary>
        public static void InitColumns()
        {
            if(mColumns == null)
            {
                // The groups below fill all 56 slots: 12 identity columns, 6 capacities, 6
                // voltages, 2 currents, 4 OCV/InR/time triples (12), 2 voltage deltas, 2 K values,
                // 1 rate, 2 temperatures, 2 compensated capacities, 1 selection time and 8
                // weighing columns. Adding a column means enlarging this size.
                mColumns = new ColumnStruct[56];
                for (int i = 0; i < mColumns.Length; i++)
                {
                    mColumns[i] = new ColumnStruct();
                }

                int startPos = 0;
                CellInfoStartPos = 0;
                mColumns[startPos + 0] = new ColumnStruct() { columnName = "BatCode", columnType = ColumnType.Text, columnCaption = "电芯条码" };
                mColumns[startPos + 1] = new ColumnStruct() { columnName = "LoginTime", columnType = ColumnType.DateTime, columnCaption = "登录时间" };
                mColumns[startPos + 2] = new ColumnStruct() { columnName = "DeviceCode", columnType = ColumnType.Text, columnCaption = "托盘条码" };
                mColumns[startPos + 3] = new ColumnStruct() { columnName = "ProcessName", columnType = ColumnType.Text, columnCaption = "工程名" };
                mColumns[startPos + 4] = new ColumnStruct() { columnName = "FlowName", columnType = ColumnType.Text, columnCaption = "流程名" };
                mColumns[startPos + 5] = new ColumnStruct() { columnName = "LotID", columnType = ColumnType.Text, columnCaption = "批次号" };
                mColumns[startPos + 6] = new ColumnStruct() { columnName = "DevAddr", columnType = ColumnType.Text, columnCaption = "设备地址" };
                mColumns[startPos + 7] = new ColumnStruct() { columnName = "BatteryPos", columnType = ColumnType.Int, columnCaption = "电芯位置" };
                mColumns[startPos + 8] = new ColumnStruct() { columnName = "GradeIndex", columnType = ColumnType.Int, columnCaption = "等级序号" };
                mColumns[startPos + 9] = new ColumnStruct() { columnName = "GradeName", columnType = ColumnType.Text, columnCaption = "等级名" };
                mColumns[startPos + 10] = new ColumnStruct() { columnName = "MatchName", columnType = ColumnType.VarChar, columnCaption = "配组等级名" };
                mColumns[startPos + 11] = new ColumnStruct() { columnName = "MatchFlag", columnType = ColumnType.Int, columnCaption = "配组序号" };


                // startPos now points at slot 12, where the measurement columns begin.
                startPos += 12;

                CellDataStartPos = 12;
                for (int i = 0; i < 6; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "Capacity" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "容量" + (i + 1).ToString() };
                }
                startPos += 6;

                for (int i = 0; i < 6; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "Voltage" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "电压" + (i + 1).ToString() };
                }
                startPos += 6;
                for (int i = 0; i < 2; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "Current" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "电流" + (i + 1).ToString() };
                }
                startPos += 2;
                // Each pass fills three adjacent slots and moves startPos by 3. The four passes
                // cover slots 26 to 37 in the order OCV1, InR1, OCV1Time, OCV2 and so on.
                for (int i = 0; i < 4; i++)
                {
                    mColumns[startPos] = new ColumnStruct() { columnName = "OCV" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "OCV" + (i + 1).ToString() };
                    mColumns[startPos + 1] = new ColumnStruct() { columnName = "InR" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "InR" + (i + 1).ToString() };
                    mColumns[startPos + 2] = new ColumnStruct() { columnName = "OCV" + (i + 1).ToString() + "Time", columnType = ColumnType.DateTime, columnCaption = "OCV" + (i + 1).ToString() + "测试时间" };
                    startPos += 3;
                }
                for (int i = 0; i < 2; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "Delta_V" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "自放电压差" + (i + 1).ToString() };
                }
                startPos += 2;


                for (int i = 0; i < 2; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "K_Value" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "K值" + (i + 1).ToString() };
                }
                startPos += 2;
                // CRate sits alone at slot 42, so startPos advances by one.
                mColumns[startPos] = new ColumnStruct() { columnName = "CRate", columnType = ColumnType.Float, columnCaption = "恒流比" };
                startPos++;
                for (int i = 0; i < 2; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "Temperature" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "温度" + (i + 1).ToString() };
                }
                startPos += 2;
                for (int i = 0; i < 2; i++)
                {
                    mColumns[startPos + i] = new ColumnStruct() { columnName = "CapOnTem" + (i + 1).ToString(), columnType = ColumnType.Float, columnCaption = "温度补偿容量" + (i + 1).ToString() };
                }
                startPos += 2;

                // SelectionTime is slot 47; GetMatchCellList orders by this column to pick the
                // most recently selected cells.
                mColumns[startPos] = new ColumnStruct() { columnName = "SelectionTime", columnType = ColumnType.DateTime, columnCaption = "分选配组时间" };
                startPos++;

                // The eight weighing columns fill slots 48 to 55, the last in the array, so
                // startPos is not advanced after them.
                mColumns[startPos] = new ColumnStruct() { columnName = "Pre_Weight", columnType = ColumnType.Float, columnCaption = "注液前称重" };
                mColumns[startPos + 1] = new ColumnStruct() { columnName = "Pre_Weight_Time", columnType = ColumnType.DateTime, columnCaption = "注液前称重时间" };
                mColumns[startPos + 2] = new ColumnStruct() { columnName = "Af_Weight", columnType = ColumnType.Float, columnCaption = "注液后称重" };
                mColumns[startPos + 3] = new ColumnStruct() { columnName = "Af_Weight_Time", columnType = ColumnType.DateTime, columnCaption = "注液后称重时间" };
                mColumns[startPos + 4] = new ColumnStruct() { columnName = "Electrolyte_Volumn", columnType = ColumnType.Float, columnCaption = "注液量" };
                mColumns[startPos + 5] = new ColumnStruct() { columnName = "Last_Weight", columnType = ColumnType.Float, columnCaption = "裁边后称重" };
                mColumns[startPos + 6] = new ColumnStruct() { columnName = "Last_Weight_Time", columnType = ColumnType.DateTime, columnCaption = "裁边后称重时间" };
                mColumns[startPos + 7] = new ColumnStruct() { columnName = "Save_Electrolyte_Volumn", columnType = ColumnType.Float, columnCaption = "保液量" };


                // Each column's search name is set equal to its stored column name.
                for (int i = 0; i < mColumns.Length; i++)
                {
                    mColumns[i].columnSearchName = mColumns[i].columnName;
                }

            }
        }

        /// <summary>
        /// Builds the main table struct on first call, then makes sure the table exists in
        /// whichever engine SqlMode selects. Any exception from the existence check or the creation
        /// is caught and discarded, so the method returns normally whether or not the table was
        /// created.
        /// </summary>
        private static void InitTable()
        {
            InitColumns();
            if(mTb_BatInfoN == null)
            {
                // BatCode (slot 0) is the only key column. checkList holds eight one-column lists,
                // taken from slots 1, 2, 3, 5, 6, 9, 10 and 11.
                List<string> keyColumns = new List<string>() { mColumns[0].columnName };
                List<List<string>> checkList = new List<List<string>>();
                checkList.Add(new List<string>() { mColumns[1].columnName });
                checkList.Add(new List<string>() { mColumns[2].columnName });
                checkList.Add(new List<string>() { mColumns[3].columnName });
                checkList.Add(new List<string>() { mColumns[5].columnName });
                checkList.Add(new List<string>() { mColumns[6].columnName });
                checkList.Add(new List<string>() { mColumns[9].columnName });
                checkList.Add(new List<string>() { mColumns[10].columnName });
                checkList.Add(new List<string>() { mColumns[11].columnName });
                // The table name is TableStruct.Pre_TableName followed by BatInfoN, and the
                // queries elsewhere build their SQL from this TableName.
                mTb_BatInfoN = new TableStruct(TableStruct.Pre_TableName + "BatInfoN", mColumns, keyColumns, checkList);
            }

            try
            {
                // SqlMode is compared with the Sql member of DataBasePara.DataBaseMode; any other
                // value takes the SQLite branch.
                if(mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    SQLServerEngine engine = mDataBasePara.SQLServerEngine;
                    if (!engine.TableExist(mTb_BatInfoN.TableName))
                    {
                        engine.CreateTable(mTb_BatInfoN);
                    }
                }
                else
                {
                    SQLiteEngine engine = mDataBasePara.SQLiteEngine;
                    if (!engine.TableExist(mTb_BatInfoN.TableName))
                    {
                        engine.CreateTable(mTb_BatInfoN);
                    }                    
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same layout and key as the main table, under the name suffix BatInfoN_Backup. It uses
        /// the same check-and-create step and discards exceptions in the same way.
        /// </summary>
        private static void InitTableBackup()
        {
            InitColumns();
            if (mTb_BatInfoN_Backup == null)
            {
                List<string> keyColumns = new List<string>() { mColumns[0].columnName };
                List<List<string>> checkList = new List<List<string>>();
                checkList.Add(new List<string>() { mColumns[1].columnName });
                checkList.Add(new List<string>() { mColumns[2].columnName });
                checkList.Add(new List<string>() { mColumns[3].columnName });
                checkList.Add(new List<string>() { mColumns[5].columnName });
                checkList.Add(new List<string>() { mColumns[6].columnName });
                checkList.Add(new List<string>() { mColumns[9].columnName });
                checkList.Add(new List<string>() { mColumns[10].columnName });
                checkList.Add(new List<string>() { mColumns[11].columnName });
                mTb_BatInfoN_Backup = new TableStruct(TableStruct.Pre_TableName + "BatInfoN_Backup", mColumns, keyColumns, checkList);
            }

            try
            {
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    SQLServerEngine engine = mDataBasePara.SQLServerEngine;
                    if (!engine.TableExist(mTb_BatInfoN_Backup.TableName))
                    {
                        engine.CreateTable(mTb_BatInfoN_Backup);
                    }
                }
                else
                {
                    SQLiteEngine engine = mDataBasePara.SQLiteEngine;
                    if (!engine.TableExist(mTb_BatInfoN_Backup.TableName))
                    {
                        engine.CreateTable(mTb_BatInfoN_Backup);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Points the year struct at the given year's table, creating the struct on first use and
        /// only renaming it afterwards, then creates that table if it is absent. Because one struct
        /// is renamed, a call for another year redirects every later year-table read and write.
        /// </summary>
        private static void InitTableYear(int year)
        {
            if(mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }

            InitColumns();
            if(mTb_BatInfoN_Year == null)
            {
                List<string> keyColumns = new List<string>() { mColumns[0].columnName };
                List<List<string>> checkList = new List<List<string>>();
                checkList.Add(new List<string>() { mColumns[1].columnName });
                checkList.Add(new List<string>() { mColumns[2].columnName });
                checkList.Add(new List<string>() { mColumns[3].columnName });
                checkList.Add(new List<string>() { mColumns[5].columnName });
                checkList.Add(new List<string>() { mColumns[6].columnName });
                checkList.Add(new List<string>() { mColumns[9].columnName });
                checkList.Add(new List<string>() { mColumns[10].columnName });
                checkList.Add(new List<string>() { mColumns[11].columnName });
                // The name is Pre_TableName, then BatInfoN_, then the year digits.
                mTb_BatInfoN_Year = new TableStruct(TableStruct.Pre_TableName + "BatInfoN_" + year.ToString(), mColumns, keyColumns, checkList);
            }
            else
            {
                // Renaming instead of rebuilding keeps the same column list and key; only
                // TableName changes.
                mTb_BatInfoN_Year.TableName = TableStruct.Pre_TableName + "BatInfoN_" + year.ToString();
            }

            try
            {
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    SQLServerEngine engine = mDataBasePara.SQLServerEngine;
                    if (!engine.TableExist(mTb_BatInfoN_Year.TableName))
                    {
                        engine.CreateTable(mTb_BatInfoN_Year);
                    }
                }
                else
                {
                    SQLiteEngine engine = mDataBasePara.SQLiteEngine;
                    if (!engine.TableExist(mTb_BatInfoN_Year.TableName))
                    {
                        engine.CreateTable(mTb_BatInfoN_Year);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Entry point for table setup. It creates the default settings if needed, then always the
        /// main table plus one secondary table. That is the year table for the current clock year
        /// when UsingYearTable is set, and the backup table otherwise.
        /// </summary>
        public static void InitTables()
        {
            if(mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }

            if(!UsingYearTable)
            {
                InitTable();
                InitTableBackup();
            }
            else
            {
                InitTable();
                InitTableYear(DateTime.Now.Year);
            }
        }


        /// <summary>
        /// 根据托盘条码获取托盘数据，并且初始化托盘，会从本地数据库获取数据
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="traycode"></param>
        /// <returns></returns>
        public static TrayInfo GetTrayInfo(TraySpec spec,string traycode)
        {
            // Builds a new tray from spec and fills it from every main-table row whose DeviceCode
            // equals traycode, ordered by BatteryPos. The first row supplies the tray header,
            // InitAllCellInfos stamps that header into every slot, and each row then overwrites
            // the slot at its BatteryPos minus one. With no rows, the tray comes back empty with
            // mNullTrayFlag true and only TrayCode set.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            TrayInfo info = new TrayInfo(spec);

            // Reads mTb_BatInfoN.TableName, so InitTables must have run already; the lazy settings
            // creation above does not build the table structs.
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' order by BatteryPos";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            info.mTrayCode = traycode;
            info.mNullTrayFlag = true;

            if (tb != null && tb.Rows.Count > 0)
            {
                info.mNullTrayFlag = false;

                DateTime dt;
                // If LoginTime does not parse, mLoginTime keeps the default DateTime from
                // construction, and InitAllCellInfos writes that default into every cell.
                if(DateTime.TryParse(tb.Rows[0]["LoginTime"].ToString(), out dt))
                {
                    info.mLoginTime =  dt;
                }
                
                info.mProcessName = tb.Rows[0]["ProcessName"].ToString();
                info.mFlowName = tb.Rows[0]["FlowName"].ToString();
                info.mLotID = tb.Rows[0]["LotID"].ToString();
                info.mDevAddr = tb.Rows[0]["DevAddr"].ToString();

                info.InitAllCellInfos();

                for (int j = 0; j < tb.Rows.Count; j++)
                {
                    int pos;
                    // A database NULL arrives as DBNull, which is not null. Its ToString is empty,
                    // so TryParse gives 0 and the range test below skips the row.
                    if (tb.Rows[j]["BatteryPos"] != null)
                    {
                        pos = 0;
                        int.TryParse(tb.Rows[j]["BatteryPos"].ToString(), out pos);

                        // Positions are 1-based. With mTotalCount 24, only 1 to 24 are kept; 0
                        // (also the result of a failed parse), negatives and 25 or more are
                        // ignored.
                        if (pos <= 0 || pos > info.mTraySpec.mTotalCount)
                            continue;
                                    
                        var cell = info.CellInfoArray[pos-1];
                        cell.SetData(tb.Columns, tb.Rows[j]);
                        // Rows arrive in ascending BatteryPos, so the index ends at the highest
                        // valid position; rows at 1, 2 and 5 leave it at 5.
                        info.mSelectedCellIndex = pos;
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// 判断当前条码是否在在数据中存在
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static bool CellExists(string cellcode)
        {
            // Returns true when at least one main-table row has this BatCode. A null or empty
            // query result counts as absent.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }

            string sql = "select * from " + mTb_BatInfoN.TableName + " where BatCode = '" + EscapeSql(cellcode) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }
            if (tb != null && tb.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

       

        /// <summary>
        /// 根据时间判断是否需要新建表
        /// </summary>
        /// <param name="logintime"></param>
        public static void CheckYearTable(DateTime logintime)
        {
            // Returns early only when the year struct's name equals the literal text ALA_BatInfoN_
            // followed by the login year. In every other case, InitTableYear renames the struct to
            // that year and creates the table if needed. The shown callers pass a cell's or the
            // tray's login time, so writes are routed by login year.
            if(mTb_BatInfoN_Year != null && mTb_BatInfoN_Year.TableName == "ALA_BatInfoN_" + logintime.Year.ToString())
            {
                return;
            }
            InitTableYear(logintime.Year);
        }

        /// <summary>
        /// 根据托盘条码和电芯位置获取电芯数据与RAW数据
        /// </summary>
        /// <param name="TrayCode"></param>
        /// <param name="ChannelIndex"></param>
        /// <returns></returns>
        public static CellInfoAndEndData GetCellInfoAndData(string TrayCode, int ChannelIndex)
        {
            // Looks up the row for a tray and a 1-based position and copies it into both halves of
            // a new CellInfoAndEndData. If several rows match, only the first is used; if none
            // match, the result is null.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            CellInfoAndEndData data = new CellInfoAndEndData();
            // ChannelIndex is inserted as a bare number and compared with BatteryPos as stored,
            // which starts at 1, not with a 0-based slot.
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DeviceCode = '" + EscapeSql(TrayCode) + "' and BatteryPos = " + ChannelIndex ;
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                data.mCellInfo.SetData(tb.Columns, tb.Rows[0]);
                data.mCellEndData.SetData(tb.Columns, tb.Rows[0]);
            }
            else
            {
                data = null;
            }

            return data;
        }

        /// <summary>
        /// 根据电芯条码获取电芯数据
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static CellInfo GetCellInfo(string cellcode)
        {
            // Returns the first main-table row for the cell code as a CellInfo, or null when there
            // is none. Callers must test for null rather than for an empty object.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            CellInfo info = new CellInfo();
            string sql = "select * from " + mTb_BatInfoN.TableName + " where BatCode = '" + EscapeSql(cellcode) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                info.SetData(tb.Columns, tb.Rows[0]);
            }
            else
            {
                info = null;
            }

            return info;
        }

        /// <summary>
        /// 根据电芯条码获取电芯RAW数据
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static CellEndData GetCellEndData(string cellcode)
        {
            // Same lookup as GetCellInfo, but copies the row into a CellEndData, which carries the
            // measurement values; an absent code gives null.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            CellEndData data = new CellEndData();
            string sql = "select * from " + mTb_BatInfoN.TableName + " where BatCode = '" + EscapeSql(cellcode) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                data.SetData(tb.Columns, tb.Rows[0]);
            }
            else
            {
                data = null;
            }

            return data;
        }


        /// <summary>
        /// 根据电芯条码获取电芯数据与RAW数据
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static CellInfoAndEndData GetCellInfoAndData(string cellcode)
        {
            // Cell-code counterpart of the tray-and-position overload. The first matching row
            // fills both parts, and no match gives null.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            CellInfoAndEndData data = new CellInfoAndEndData();
            string sql = "select * from " + mTb_BatInfoN.TableName + " where BatCode = '" + EscapeSql(cellcode) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                data.mCellInfo.SetData(tb.Columns, tb.Rows[0]);
                data.mCellEndData.SetData(tb.Columns, tb.Rows[0]);
            }
            else
            {
                data = null;
            }

            return data;
        }

        /// <summary>
        /// 根据批次条码和设备地址以及登录时间获取以此次登录的电芯数据
        /// </summary>
        /// <param name="lotno"></param>
        /// <param name="devaddr"></param>
        /// <param name="logintime"></param>
        /// <returns></returns>
        public static List<CellInfo> GetCellInfoList(string lotno,string devaddr,string logintime)
        {
            // Returns one CellInfo per main-table row matching device address, lot and login time.
            // No match gives an empty list, never null. The login time goes into the query as a
            // quoted literal, so it should be in the yyyy-MM-dd HH:mm:ss form that SaveTrayInfo
            // and InitAllCellInfos write.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            List<CellInfo> infolist = new List<CellInfo>();
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DevAddr = '" + EscapeSql(devaddr) + "' and LotID = '" + EscapeSql(lotno) + "' and LoginTime = '" + EscapeSql(logintime) + "'"  ;
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    CellInfo info = new CellInfo();
                    info.SetData(tb.Columns, tb.Rows[i]);
                    infolist.Add(info);
                }
            }
            return infolist;
        }

        /// <summary>
        /// 根据批次条码和设备地址以及登录时间获取以此次登录的电芯数据的RAW数据
        /// </summary>
        /// <param name="lotno"></param>
        /// <param name="devaddr"></param>
        /// <param name="logintime"></param>
        /// <returns></returns>
        public static List<CellEndData> GetCellEndDataList(string lotno, string devaddr, string logintime)
        {
            // Same filter as GetCellInfoList, but each row becomes a CellEndData; an empty list
            // means no rows matched.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            List<CellEndData> datalist = new List<CellEndData>();
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DevAddr = '" + EscapeSql(devaddr) + "' and LotID = '" + EscapeSql(lotno) + "' and LoginTime = '" + EscapeSql(logintime) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    CellEndData data = new CellEndData();
                    data.SetData(tb.Columns, tb.Rows[i]);
                    datalist.Add(data);
                }
            }
            return datalist;
        }

        /// <summary>
        /// 根据批次条码和设备地址以及登录时间获取以此次登录的电芯和RAW数据
        /// </summary>
        /// <param name="lotno"></param>
        /// <param name="devaddr"></param>
        /// <param name="logintime"></param>
        /// <returns></returns>
        public static List<CellInfoAndEndData> GetCellInfoAndDataList(string lotno, string devaddr, string logintime)
        {
            // Same filter again, with each row copied into both the CellInfo and the CellEndData
            // of one CellInfoAndEndData.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            List<CellInfoAndEndData> list = new List<CellInfoAndEndData>();
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DevAddr = '" + EscapeSql(devaddr) + "' and LotID = '" + EscapeSql(lotno) + "' and LoginTime = '" + EscapeSql(logintime) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    CellInfoAndEndData data = new CellInfoAndEndData();
                    data.mCellInfo.SetData(tb.Columns, tb.Rows[i]);
                    data.mCellEndData.SetData(tb.Columns, tb.Rows[i]);
                    list.Add(data);
                }
            }
            return list;
        }


        public static List<CellInfoAndEndData> GetMatchCellList(string lotno, string matchname, string cellcode,int MatchCount,out int MatchFlag)
        {
            // Collects a cell's match group. First it reads the MatchFlag already used by
            // matchname. If one exists, the result lists the cell itself (when stored with that
            // flag) and the latest rows sharing that flag, and MatchFlag returns that flag. If
            // matchname has no flag yet, the list stays empty and MatchFlag returns the next
            // unused number.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            List<CellInfoAndEndData> list = new List<CellInfoAndEndData>();
            string restr = string.Empty;

            object re = null;
            // "top N" is SQL Server syntax; SQLite gets the same select with "limit N" at its end.
            string sql = "select top 1 matchflag from " + mTb_BatInfoN.TableName + " where MatchName = '" + EscapeSql(matchname) + "'";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                re = mDataBasePara.SQLServerEngine.ExecuteScalar(sql);
            }
            else
            {
                re = mDataBasePara.SQLiteEngine.ExecuteScalar(CommandType.Text,sql.Replace("select top 1 ", "select ") + " limit 1");
            }
            // A missing row leaves restr empty, so the TryParse below fails and control goes to
            // the new-flag branch.
            if (re != null)
            {
                restr = re.ToString();
            }

            // TryParse assigns the out parameter here; on failure it holds 0 until the else branch
            // sets it.
            if (int.TryParse(restr, out MatchFlag))
            {
                // These flag queries use the table name ALA_BatInfoN as written, not
                // mTb_BatInfoN.TableName.
                sql = "select * from ALA_BatInfoN where  BatCode = '" + EscapeSql(cellcode) + "' and MatchFlag = " + MatchFlag.ToString();
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
                }
                else
                {
                    tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
                }

                if (tb != null && tb.Rows.Count > 0)
                {
                    CellInfoAndEndData data = new CellInfoAndEndData();
                    data.mCellInfo.SetData(tb.Columns, tb.Rows[0]);
                    data.mCellEndData.SetData(tb.Columns, tb.Rows[0]);
                    list.Add(data);
                }

                // The cell is not yet stored with this flag. The remainder of the flag's row count
                // divided by MatchCount is the size of the last, partly filled group, and that
                // many of the newest rows by SelectionTime are returned. With MatchCount 4 and 10
                // rows, 10 % 4 = 2, so the two latest come back; with 8 rows the remainder is 0
                // and the list stays empty.
                if (list.Count == 0)
                {

                    sql = "select COUNT(*) % " + MatchCount + "  from ALA_BatInfoN where MatchFlag = " + MatchFlag.ToString();
                    if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                    {
                        re = mDataBasePara.SQLServerEngine.ExecuteScalar(sql);
                    }
                    else
                    {
                        re = mDataBasePara.SQLiteEngine.ExecuteScalar(CommandType.Text,sql);
                    }
                    if (re != null)
                    {
                        int remainder = 0;
                        // A non-numeric scalar leaves remainder at 0.
                        int.TryParse(re.ToString(), out remainder);

                        sql = "select top " + remainder.ToString() + " * from ALA_BatInfoN where MatchFlag = " + MatchFlag.ToString() + " order by SelectionTime desc";
                        if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                        {
                            tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
                        }
                        else
                        {
                            // The Replace pattern is rebuilt from the same remainder, so it
                            // matches the top clause above exactly and leaves a plain select
                            // followed by limit.
                            tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql.Replace("select top " + remainder + " ", "select ") + " limit " + remainder);
                        }
                        if (tb != null && tb.Rows.Count > 0)
                        {
                            for (int i = 0; i < tb.Rows.Count; i++)
                            {
                                CellInfoAndEndData data = new CellInfoAndEndData();
                                data.mCellInfo.SetData(tb.Columns, tb.Rows[i]);
                                data.mCellEndData.SetData(tb.Columns, tb.Rows[i]);
                                list.Add(data);
                            }
                        }
                    }
                }
                else
                {
                    // The cell already carries this flag and is first in the list. If the count is
                    // not a multiple of MatchCount, up to remainder-1 other latest rows are added:
                    // MatchCount 4 with 7 rows gives 7 % 4 = 3, so two others join the cell. When
                    // the count divides evenly, MatchCount-1 others are taken: 8 rows give three
                    // others plus the cell, four in all.
                    sql = "select COUNT(*) % " + MatchCount + "  from ALA_BatInfoN where MatchFlag = " + MatchFlag.ToString();
                    if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                    {
                        re = mDataBasePara.SQLServerEngine.ExecuteScalar(sql);
                    }
                    else
                    {
                        re = mDataBasePara.SQLiteEngine.ExecuteScalar(CommandType.Text,sql);
                    }
                    if (re != null)
                    {
                        int remainder = 0;
                        int.TryParse(re.ToString(), out remainder);

                        if(remainder > 0)
                        {
                            int otherCount = remainder - 1;
                            // The BatCode filter excludes the cell already added first, so it is
                            // not listed twice.
                            sql = "select top " + otherCount.ToString() + " * from ALA_BatInfoN where MatchFlag = " + MatchFlag.ToString()  + " and BatCode != '" + EscapeSql(cellcode) + "' order by SelectionTime desc";
                            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                            {
                                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
                            }
                            else
                            {
                                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql.Replace("select top " + otherCount + " ", "select ") + " limit " + otherCount);
                            }
                            if (tb != null && tb.Rows.Count > 0)
                            {
                                for (int i = 0; i < tb.Rows.Count; i++)
                                {
                                    CellInfoAndEndData data = new CellInfoAndEndData();
                                    data.mCellInfo.SetData(tb.Columns, tb.Rows[i]);
                                    data.mCellEndData.SetData(tb.Columns, tb.Rows[i]);
                                    list.Add(data);
                                }
                            }
                        }
                        else
                        {
                            int otherCount = MatchCount - 1;

                            sql = "select top " + otherCount.ToString() + " * from ALA_BatInfoN where MatchFlag = " + MatchFlag.ToString() + " and BatCode != '" + EscapeSql(cellcode) + "' order by SelectionTime desc";
                            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                            {
                                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
                            }
                            else
                            {
                                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql.Replace("select top " + otherCount + " ", "select ") + " limit " + otherCount);
                            }
                            if (tb != null && tb.Rows.Count > 0)
                            {
                                for (int i = 0; i < tb.Rows.Count; i++)
                                {
                                    CellInfoAndEndData data = new CellInfoAndEndData();
                                    data.mCellInfo.SetData(tb.Columns, tb.Rows[i]);
                                    data.mCellEndData.SetData(tb.Columns, tb.Rows[i]);
                                    list.Add(data);
                                }
                            }
                        }
                        
                    }
                }

                return list;
            }
            else
            {
                // No flag exists for matchname, so the list stays empty and MatchFlag becomes one
                // more than the largest stored flag. On an empty table the maximum comes back as
                // null or as a database NULL, restr ends up empty, the parse fails and MatchFlag
                // is 1. With a largest flag of 6, it is 7.
                sql = "select max(matchflag) from " + mTb_BatInfoN.TableName;

                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    re = mDataBasePara.SQLServerEngine.ExecuteScalar(sql);
                }
                else
                {
                    re = mDataBasePara.SQLiteEngine.ExecuteScalar(CommandType.Text, sql);
                }

                if (re != null)
                {
                    restr = re.ToString();
                }
                else
                {
                    restr = "";
                }
                if (!int.TryParse(restr, out MatchFlag))
                {
                    MatchFlag = 1;
                }
                else
                {
                    MatchFlag = MatchFlag + 1;
                }
                return list;
            }
        }
        /// <summary>
        /// 根据配组序号查询当前配组序号是否达到配组等级
        /// </summary>
        /// <param name="MatchFlag"></param>
        /// <returns></returns>
        public static int GetMatchFlagCount(int MatchFlag)
        {
            // Returns how many rows in ALA_BatInfoN carry the flag, or 0 when the scalar is null
            // or does not parse.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            int num = 0;
            object re = null;
            string sql = "select COUNT(*) from ALA_BatInfoN where MatchFlag = " + MatchFlag.ToString();
           
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                re = mDataBasePara.SQLServerEngine.ExecuteScalar(sql);
            }
            else
            {
                re = mDataBasePara.SQLiteEngine.ExecuteScalar(CommandType.Text,sql);
            }
            if (re != null)
            {
                int.TryParse(re.ToString(), out  num);
            }
            return num;
        }

        /// <summary>
        /// 根据批次号和设备地址获取此设备上登录的所有登录时间
        /// </summary>
        /// <param name="lotno"></param>
        /// <param name="devaddr"></param>
        /// <returns></returns>
        public static List<string> GetDeviceLoginTimeList(string lotno,string devaddr)
        {
            // Lists login times for a lot on one device, newest first as the order clause sets.
            // Selecting DevAddr with LoginTime under distinct still yields one row per login time,
            // because the where clause fixes DevAddr.
            if (mDataBasePara == null)
            {
                mDataBasePara = new DataBasePara(DataHisory_BatInfo_File,SqlitePWD);
            }
            List<string> list = new List<string>();
            string sql = "select distinct DevAddr,LoginTime from " + mTb_BatInfoN.TableName + " where DevAddr = '" + EscapeSql(devaddr) + "' and LotID = '" + EscapeSql(lotno) + "' order by logintime desc";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }
            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    // This test does not catch a database NULL, so such a row adds an empty
                    // string.
                    if (tb.Rows[i]["LoginTime"] != null)
                    {
                        list.Add(tb.Rows[i]["LoginTime"].ToString());
                    } 
                }
            }
            return list;
        }

        /// <summary>
        /// 修改一颗电芯数据
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="columnname"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool UpdateCellData(CellInfo cell,string [] columnname,string[] value)
        {
            // Writes the named columns of one cell to the main table and to the backup or year
            // table. columnname and value are paired by index, so value needs at least as many
            // entries. Names not found in mTb_BatInfoN.Columns are skipped, and a null or empty
            // value is skipped rather than written as empty.
            List<string> sqllist = new List<string>();

            string cellcode = EscapeSql(cell["BatCode"].mValue);
            DateTime dt;
            // If LoginTime does not parse, dt stays the default DateTime, and CheckYearTable below
            // works with that value's year.
            DateTime.TryParse(cell["LoginTime"].mValue, out dt);

            string updatestr = "";
            for (int i = 0; i < columnname.Length; i++)
            {
                // FirstOrDefault gives null when no column has exactly this name; string equality
                // here is case-sensitive and ordinal.
                ColumnStruct column =  mTb_BatInfoN.Columns.FirstOrDefault(obj => obj.columnName == columnname[i]);
                if(column == null)
                {
                    continue;
                }
                if(value[i] != null && value[i] != "")
                {
                    // Numeric types go through SqlNumber, which keeps a parsable number bare and
                    // quotes anything else. All other types are quoted, with embedded quotes
                    // doubled. For names Capacity1 and GradeName with values 2.5 and A, updatestr
                    // becomes Capacity1=2.5,GradeName='A'.
                    switch(column.columnType)
                    {
                        case ColumnType.Byte:
                        case ColumnType.Float:
                        case ColumnType.Int:
                        case ColumnType.SmallInt:
                            if(updatestr == "")
                            {
                                updatestr = updatestr + columnname[i] + "=" + SqlNumber(value[i]);
                            }
                            else
                            {
                                updatestr = updatestr + "," + columnname[i] + "=" + SqlNumber(value[i]);
                            }
                            break;
                        case ColumnType.Text:
                        case ColumnType.VarChar:
                        case ColumnType.Char:
                        case ColumnType.Decimal:
                        case ColumnType.DateTime:
                        default:
                            if (updatestr == "")
                            {
                                updatestr = updatestr + columnname[i]  + "='" + EscapeSql(value[i]) + "'";
                            }
                            else
                            {
                                updatestr = updatestr + "," + columnname[i] + "='" + EscapeSql(value[i]) + "'";
                            }
                            break;
                    }
                }
            }

            // If every value was skipped, there is nothing to write.
            if (updatestr == "")
            {
                return true;
            }
            // The main statement and the secondary one share the same set clause and BatCode
            // filter, and both go to the engine in a single ExecuteNoQuery call.
            string usql = "Update " + Tb_BatInfoN.TableName + " set ";

            usql += updatestr;

            usql = usql + " where BatCode = '" + cellcode + "'";
            sqllist.Add(usql);

            if(!UsingYearTable)
            {
                usql = "Update " + mTb_BatInfoN_Backup.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);
            }
            else
            {
                // Routes the copy to the table for the cell's login year; this may rename the
                // shared year struct.
                CheckYearTable(dt);

                usql = "Update " + mTb_BatInfoN_Year.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);
            }
            

            if (sqllist.Count > 0)
            {
                string re = string.Empty;
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray());
                }
                else
                {
                    re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqllist.ToArray(), 0);
                }
                // Success is signalled only by the engine returning the exact text ok; any other
                // result maps to false.
                if (re == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 根据电芯和RAW数据修改数据
        /// </summary>
        /// <param name="cinfo"></param>
        /// <param name="cdata"></param>
        /// <returns></returns>
        public static bool UpdateCellData(CellInfo cinfo,CellEndData cdata)
        {
            // Writes every non-empty value of cdata into the row with cinfo's BatCode, in both the
            // main and the secondary table. cinfo contributes only the code and the login year;
            // its own field values are not written.
            List<string> sqllist = new List<string>();

            string cellcode = EscapeSql(cinfo["BatCode"].mValue);
            DateTime dt;
            DateTime.TryParse(cinfo["LoginTime"].mValue, out dt);

            string updatestr = "";
            // Column names and types come from each CellMetaData (mName, mType), not from the
            // table struct. A name that is not in the table is therefore still placed in the
            // statement.
            for (int i = 0; i < cdata.mCellMetaDataList.Count; i++)
            {
                CellMetaData data = cdata[i];
                if (data.mValue != null && data.mValue != "")
                {
                    switch (data.mType)
                    {
                        case ColumnType.Byte:
                        case ColumnType.Float:
                        case ColumnType.Int:
                        case ColumnType.SmallInt:
                            if (updatestr == "")
                            {
                                updatestr = updatestr + data.mName + "=" + SqlNumber(data.mValue);
                            }
                            else
                            {
                                updatestr = updatestr + "," + data.mName + "=" + SqlNumber(data.mValue);
                            }
                            break;
                        case ColumnType.Text:
                        case ColumnType.VarChar:
                        case ColumnType.Char:
                        case ColumnType.Decimal:
                        case ColumnType.DateTime:
                        default:
                            if (updatestr == "")
                            {
                                updatestr = updatestr + data.mName + "='" + EscapeSql(data.mValue) + "'";
                            }
                            else
                            {
                                updatestr = updatestr + "," + data.mName + "='" + EscapeSql(data.mValue) + "'";
                            }
                            break;
                    }
                }
            }

            // If cdata holds no non-empty value, no statement is built and the result is true.
            if (updatestr == "")
            {
                return true;
            }
            string usql = "Update " + Tb_BatInfoN.TableName + " set ";

            usql += updatestr;

            usql = usql + " where BatCode = '" + cellcode + "'";
            sqllist.Add(usql);

            if (!UsingYearTable)
            {
                usql  = "Update " + Tb_BatInfoN_Backup.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);
            }
            else
            {
                CheckYearTable(dt);

                usql = "Update " + mTb_BatInfoN_Year.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);
            }

            if (sqllist.Count > 0)
            {
                string re = string.Empty;
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray());
                }
                else
                {
                    re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqllist.ToArray(), 0);
                }
                if (re == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// 根据电芯集合修改电芯和RAW数据
        /// </summary>
        /// <param name="cellinfolst"></param>
        /// <param name="cellenddatalst"></param>
        /// <returns></returns>
        public static bool UpdateCellData(CellInfo[] cellinfolst, CellEndData[] cellenddatalst)
        {
            // Batch form: cellinfolst[k] is paired with cellenddatalst[k], so the second array
            // needs at least as many items. Each cell with a non-empty BatCode and at least one
            // value adds two statements, and all of them go to the engine in one call.
            List<string> sqllist = new List<string>();

            for (int cellIndex = 0; cellIndex < cellinfolst.Length; cellIndex++)
            {
                CellInfo cinfo = cellinfolst[cellIndex];
                CellEndData cdata = cellenddatalst[cellIndex];

                string cellcode = EscapeSql(cinfo["BatCode"].mValue);

                // EscapeSql keeps null as null, so both null and empty codes are skipped here.
                if (cellcode == null || cellcode == "")
                {
                    continue;
                }
                DateTime dt;
                DateTime.TryParse(cinfo["LoginTime"].mValue, out dt);

                string updatestr = "";
                for (int i = 0; i < cdata.mCellMetaDataList.Count; i++)
                {
                    CellMetaData data = cdata[i];
                    if (data.mValue != null && data.mValue != "")
                    {
                        switch (data.mType)
                        {
                            case ColumnType.Byte:
                            case ColumnType.Float:
                            case ColumnType.Int:
                            case ColumnType.SmallInt:
                                if (updatestr == "")
                                {
                                    updatestr = updatestr + data.mName + "=" + SqlNumber(data.mValue);
                                }
                                else
                                {
                                    updatestr = updatestr + "," + data.mName + "=" + SqlNumber(data.mValue);
                                }
                                break;
                            case ColumnType.Text:
                            case ColumnType.VarChar:
                            case ColumnType.Char:
                            case ColumnType.Decimal:
                            case ColumnType.DateTime:
                            default:
                                if (updatestr == "")
                                {
                                    updatestr = updatestr + data.mName + "='" + EscapeSql(data.mValue) + "'";
                                }
                                else
                                {
                                    updatestr = updatestr + "," + data.mName + "='" + EscapeSql(data.mValue) + "'";
                                }
                                break;
                        }
                    }
                }

                // A cell with no values adds nothing but does not stop the loop.
                if (updatestr == "")
                {
                    continue;
                }
                string usql = "Update " + mTb_BatInfoN.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);

                if (!UsingYearTable)
                {
                    usql = "Update " + mTb_BatInfoN_Backup.TableName + " set ";

                    usql += updatestr;

                    usql = usql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(usql);
                }
                else
                {
                    // The year is checked per cell, so cells with login times in different years
                    // go to their own year tables. Each call may rename the shared year struct
                    // before this statement is built.
                    CheckYearTable(dt);
                    usql = "Update " + mTb_BatInfoN_Year.TableName + " set ";

                    usql += updatestr;

                    usql = usql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(usql);
                }
            }
            
            if (sqllist.Count > 0)
            {
                string re = string.Empty;
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray());
                }
                else
                {
                    re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqllist.ToArray(), 0);
                }

                if (re == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 根据电芯和RAW数据集合修改数据
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static bool UpdateCellData(List<CellInfoAndEndData> cell)
        {
            // List form of the batch update, in which each CellInfoAndEndData supplies both the
            // code and the values. Unlike the array overload, there is no check for an empty
            // BatCode, so such an item is written with BatCode = '' as its filter.
            List<string> sqllist = new List<string>();
            for (int i = 0; i < cell.Count; i++)
            {
                CellInfo cinfo = cell[i].mCellInfo;
                CellEndData cdata = cell[i].mCellEndData;
                string cellcode = EscapeSql(cinfo["BatCode"].mValue);
                DateTime dt;
                DateTime.TryParse(cinfo["LoginTime"].mValue, out dt);

                string updatestr = "";
                for (int j = 0; j < cdata.mCellMetaDataList.Count; j++)
                {
                    CellMetaData data = cdata[j];
                    if (data.mValue != null && data.mValue != "")
                    {
                        switch (data.mType)
                        {
                            case ColumnType.Byte:
                            case ColumnType.Float:
                            case ColumnType.Int:
                            case ColumnType.SmallInt:
                                if (updatestr == "")
                                {
                                    updatestr = updatestr + data.mName + "=" + SqlNumber(data.mValue);
                                }
                                else
                                {
                                    updatestr = updatestr + "," + data.mName + "=" + SqlNumber(data.mValue);
                                }
                                break;
                            case ColumnType.Text:
                            case ColumnType.VarChar:
                            case ColumnType.Char:
                            case ColumnType.Decimal:
                            case ColumnType.DateTime:
                            default:
                                if (updatestr == "")
                                {
                                    updatestr = updatestr + data.mName + "='" + EscapeSql(data.mValue) + "'";
                                }
                                else
                                {
                                    updatestr = updatestr + "," + data.mName + "='" + EscapeSql(data.mValue) + "'";
                                }
                                break;
                        }
                    }
                }

                if (updatestr == "")
                {
                    continue;
                }
                string usql = "Update " + Tb_BatInfoN.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);

                if (!UsingYearTable)
                {
                    usql = "Update " + Tb_BatInfoN_Backup.TableName + " set ";

                    usql += updatestr;

                    usql = usql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(usql);
                }
                else
                {
                    CheckYearTable(dt);

                    usql = "Update " + mTb_BatInfoN_Year.TableName + " set ";

                    usql += updatestr;

                    usql = usql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(usql);
                }
            }

            if (sqllist.Count > 0)
            {
                string re = string.Empty;
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray());
                }
                else
                {
                    re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqllist.ToArray(), 0);
                }
                if (re == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 当前条码电芯的备用数据
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static List<CellInfo> GetCellInfoBackup(string cellcode)
        {
            // Returns every row for the cell code from the backup table, or from the year table
            // the struct currently names, newest login first. Other years' tables are not
            // searched. There is no lazy DataBasePara creation here, so the settings must already
            // exist.
            List<CellInfo> list = new List<CellInfo>();
            string sql = string.Empty;
            if(!UsingYearTable)
            {
                sql = "select * from " + mTb_BatInfoN_Backup.TableName + " where BatCode = '" + EscapeSql(cellcode) + "' order by LoginTime desc";
            }
            else
            {
                sql = "select * from " + mTb_BatInfoN_Year.TableName + " where BatCode = '" + EscapeSql(cellcode) + "' order by LoginTime desc";
            }

            DataTable tb = null;

            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    CellInfo cell = new CellInfo();
                    cell.SetData(tb.Columns, tb.Rows[i]);
                    list.Add(cell);
                }
            }

            return list; 
        }

        /// <summary>
        /// 当前电芯的备用数据
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static List<CellEndData> GetCellEndDataBackup(string cellcode)
        {
            // CellEndData counterpart of GetCellInfoBackup, with the same table choice and
            // ordering; an empty list means no history rows.
            List<CellEndData> list = new List<CellEndData>();
            string sql = string.Empty;
            if (!UsingYearTable)
            {
                sql = "select * from " + mTb_BatInfoN_Backup.TableName + " where BatCode = '" + EscapeSql(cellcode) + "' order by LoginTime desc";
            }
            else
            {
                sql = "select * from " + mTb_BatInfoN_Year.TableName + " where BatCode = '" + EscapeSql(cellcode) + "' order by LoginTime desc";
            }
            DataTable tb = null;

            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    CellEndData cell = new CellEndData();
                    cell.SetData(tb.Columns, tb.Rows[i]);
                    list.Add(cell);
                }
            }

            return list; 
        }

        /// <summary>
        /// 根据电芯删除正常数据中的此电芯数据
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static bool DeleteCellData(CellInfo cell)
        {
            // Removes the cell from the main table only; its rows in the backup or year table
            // stay.
            string sql = "Delete from " + mTb_BatInfoN.TableName + " where BatCode =  '" + EscapeSql(cell["BatCode"].mValue) + "'";
            string re = string.Empty;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sql);
            }
            else
            {
                re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sql);
            }
            if (re == "ok")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 根据电芯条码删除正常数据中的此电芯数据
        /// </summary>
        /// <param name="cellcode"></param>
        /// <returns></returns>
        public static bool DeleteCellData(string cellcode)
        {
            // Code-string form of the delete above, with the same main-table-only effect.
            string sql = "Delete from " + mTb_BatInfoN.TableName + " where BatCode =  '" + EscapeSql(cellcode) + "'";
            string re = string.Empty;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sql);
            }
            else
            {
                re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sql);
            }
            if (re == "ok")
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 内存中应该添加但未保存前，取消上次操作
        /// </summary>
        public void CancelOneCellInfo()
        {
            // Undoes the most recent addition: with mSelectedCellIndex at 3, it becomes 2 and slot
            // 2 (position 3) loses its code. At 0 nothing happens. Only the in-memory code is
            // cleared; nothing is written to the database.
            if (this.mSelectedCellIndex > 0)
            {
                this.mSelectedCellIndex--;
                this.mCellInfoArray[this.mSelectedCellIndex]["BatCode"].mValue = null;
            }
        }

        /// <summary>
        /// 内存中应批量添加但未保存前，取消上次操作
        /// </summary>
        /// <param name="celllist"></param>
        public void CancelCellInfoList(List<CellInfo> celllist)
        {
            // Clears the code in each listed cell's slot, found from its BatteryPos. Entries whose
            // position does not parse or lies outside 1 to mTotalCount are ignored, and
            // mSelectedCellIndex is left unchanged.
            for (int i = 0; i < celllist.Count; i++)
            {
                int pos = 0;
                if (int.TryParse(celllist[i]["BatteryPos"].mValue, out pos))
                {
                    if(pos <= 0 || pos > mTraySpec.mTotalCount)
                    {
                        continue;
                    }   
                    this.mCellInfoArray[pos - 1]["BatCode"].mValue = null;
                }
            }
        }

        /// <summary>
        /// 初始化托盘中电芯实体
        /// </summary>
        public void InitAllCellInfos()
        {


            // Stamps the tray header into every slot and numbers the slots 1 to Length as
            // BatteryPos. Loaders call it before applying rows, so slots without a stored row
            // still carry the header and their position. LoginTime is written as yyyy-MM-dd
            // HH:mm:ss, the same text SaveTrayInfo stores.
            for (int i = 0; i < this.mCellInfoArray.Length; i++)
            {
                this.mCellInfoArray[i]["LoginTime"].mValue = this.mLoginTime.ToString("yyyy-MM-dd HH:mm:ss");
                this.mCellInfoArray[i]["DeviceCode"].mValue = this.mTrayCode;
                this.mCellInfoArray[i]["ProcessName"].mValue = this.mProcessName;
                this.mCellInfoArray[i]["FlowName"].mValue = this.mFlowName;
                this.mCellInfoArray[i]["LotID"].mValue = this.mLotID;
                this.mCellInfoArray[i]["DevAddr"].mValue = this.mDevAddr;
                this.mCellInfoArray[i]["BatteryPos"].mValue = (i + 1).ToString();
            }
        }

        /// <summary>
        /// 初始化电芯中的登录时间
        /// </summary>
        /// <param name="dTime"></param>
        public void InitLoginTime(DateTime dTime)
        {
            // Sets the tray login time and copies it into every cell in the text form
            // InitAllCellInfos uses.
            mLoginTime = dTime;
            for (int i = 0; i < mCellInfoArray.Length; i++)
            {
                this.mCellInfoArray[i]["LoginTime"].mValue = this.mLoginTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public void InitTrayCode(DateTime dTime)
        {
            // Sets mLoginTime from the argument, but writes only DeviceCode into the cells. The
            // tray code must already be set through TrayCode, and the cells' LoginTime values are
            // left unchanged.
            mLoginTime = dTime;
            for (int i = 0; i < mCellInfoArray.Length; i++)
            {
                this.mCellInfoArray[i]["DeviceCode"].mValue = this.mTrayCode;
            }
        }

        /// <summary>
        /// 初始化批次号和设备地址
        /// </summary>
        /// <param name="lotid"></param>
        /// <param name="devaddr"></param>
        public void InitLoTAndDevAddr(string lotid, string devaddr)
        {
            // Sets lot and device address on the tray and copies both into every cell, so each
            // saved row carries them.
            mLotID = lotid;
            mDevAddr = devaddr;

            for (int i = 0; i < mCellInfoArray.Length; i++)
            {
                this.mCellInfoArray[i]["LotID"].mValue = this.mLotID;
                this.mCellInfoArray[i]["DevAddr"].mValue = this.mDevAddr;
            }
        }

        public void InitProcessName(string processname)
        {
            // Copies the process name into every cell, where SaveTrayInfo reads it per row.
            mProcessName = processname;

            for(int i=0;i<this.mCellInfoArray.Length;i++)
            {
                this.mCellInfoArray[i]["ProcessName"].mValue = this.mProcessName;
            }
        }

        public void InitFlowName(string flowname)
        {
            // Copies the flow name into every cell for the same reason.
            mFlowName = flowname;

            for (int i = 0; i < this.mCellInfoArray.Length; i++)
            {
                this.mCellInfoArray[i]["FlowName"].mValue = this.mFlowName;
            }
        }

        /// <summary>
        /// 根据当前条码获取托盘中对应电芯数据
        /// </summary>
        /// <param name="traycode"></param>
        public void GetTrayInfo(string traycode)
        {
            // Reloads this tray in place from main-table rows for traycode, in the same steps as
            // the static GetTrayInfo. Slots without a row keep their earlier codes and values,
            // except for the fields InitAllCellInfos rewrites. With no rows, only TrayCode and the
            // null flag change.
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' order by BatteryPos";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            mNullTrayFlag = true;
            mTrayCode = traycode;
            if (tb != null && tb.Rows.Count > 0)
            {
                mNullTrayFlag = false;
                DateTime dt;
                if (DateTime.TryParse(tb.Rows[0]["LoginTime"].ToString(), out dt))
                {
                    mLoginTime = dt;
                }
                mProcessName = tb.Rows[0]["ProcessName"].ToString();
                mFlowName = tb.Rows[0]["FlowName"].ToString();
                mLotID = tb.Rows[0]["LotID"].ToString();
                mDevAddr = tb.Rows[0]["DevAddr"].ToString();

                InitAllCellInfos();

                for (int j = 0; j < tb.Rows.Count; j++)
                {
                    int pos;
                    if (tb.Rows[j]["BatteryPos"] != null)
                    {
                        pos = 0;
                        int.TryParse(tb.Rows[j]["BatteryPos"].ToString(), out pos);

                        if (pos <= 0 || pos > mTraySpec.mTotalCount)
                            continue;

                        var cell = this.CellInfoArray[pos-1];
                        cell.SetData(tb.Columns, tb.Rows[j]);
                        this.mSelectedCellIndex = pos;
                    }
                }
            }
        }

        /// <summary>
        /// 根据托盘条码获取托盘中的电芯数据
        /// </summary>
        /// <param name="traycode"></param>
        public void GetTrayInfoAndData(string traycode)
        {
            // Same as the instance GetTrayInfo, except that each row also fills the CellEndData in
            // the same slot, so measurements load along with the codes.
            string sql = "select * from " + mTb_BatInfoN.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' order by BatteryPos";
            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }

            mNullTrayFlag = true;
            mTrayCode = traycode;
            if (tb != null && tb.Rows.Count > 0)
            {
                mNullTrayFlag = false;

                mTrayCode = traycode;
                DateTime dt;
                if (DateTime.TryParse(tb.Rows[0]["LoginTime"].ToString(), out dt))
                {
                    mLoginTime = dt;
                }

                mProcessName = tb.Rows[0]["ProcessName"].ToString();
                mFlowName = tb.Rows[0]["FlowName"].ToString();
                mLotID = tb.Rows[0]["LotID"].ToString();
                mDevAddr = tb.Rows[0]["DevAddr"].ToString();

                InitAllCellInfos();

                for (int j = 0; j < tb.Rows.Count; j++)
                {
                    int pos;
                    if (tb.Rows[j]["BatteryPos"] != null)
                    {
                        pos = 0;
                        int.TryParse(tb.Rows[j]["BatteryPos"].ToString(), out pos);

                        if (pos <= 0 || pos > mTraySpec.mTotalCount)
                            continue;

                        var cell = this.CellInfoArray[pos-1];
                        var celldata = this.CellEndDataArray[pos-1];
                        cell.SetData(tb.Columns, tb.Rows[j]);
                        celldata.SetData(tb.Columns, tb.Rows[j]);
                        this.mSelectedCellIndex = pos;
                    }
                }
            }
        }

        /// <summary>
        /// 根据托盘条码以及登录时间查找备用数据中对应此次登录的托盘数据
        /// </summary>
        /// <param name="traycode"></param>
        /// <param name="logintime"></param>
        public void GetBackupTrayInfoAndData(string traycode,string logintime)
        {
            // Loads one earlier login of the tray from the backup table, or from the current year
            // table, matched by tray code and the exact login-time text. It does not call
            // InitAllCellInfos or read header fields from the rows, and it leaves
            // mSelectedCellIndex unchanged. Slots without a row keep whatever they held.
            string sql = string.Empty;
            if(!UsingYearTable)
            {
                sql = "select * from " + mTb_BatInfoN_Backup.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' and LoginTime = '" + EscapeSql(logintime) + "' order by BatteryPos";
            }
            else
            {
                sql = "select * from " + mTb_BatInfoN_Year.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' and LoginTime = '" + EscapeSql(logintime) + "' order by BatteryPos";
            }

            DataTable tb = null;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
            }
            else
            {
                tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
            }
            mTrayCode = traycode;
            mNullTrayFlag = true;
            if (tb != null && tb.Rows.Count > 0)
            {
                mNullTrayFlag = false;
                DateTime dt;
                // The argument, not the stored column, becomes the tray login time; an unparsable
                // string leaves the previous value.
                if (DateTime.TryParse(logintime, out dt))
                {
                    mLoginTime = dt;
                }
                for (int j = 0; j < tb.Rows.Count; j++)
                {
                    int pos;
                    if (tb.Rows[j]["BatteryPos"] != null)
                    {
                        pos = 0;
                        int.TryParse(tb.Rows[j]["BatteryPos"].ToString(), out pos);

                        if (pos <= 0 || pos > mTraySpec.mTotalCount)
                            continue;

                        var cell = this.CellInfoArray[pos-1];
                        var celldata = this.CellEndDataArray[pos-1];
                        cell.SetData(tb.Columns, tb.Rows[j]);
                        celldata.SetData(tb.Columns, tb.Rows[j]);
                    }
                }
            }
        }


        public string[] GetBackupTrayInfoLoginTimes(string traycode)
        {
            // Returns the distinct login times stored for this tray in the backup or current year
            // table, newest first. It returns null when there are none or when any exception
            // occurs.
            try
            {
                string sql = string.Empty;
                if (!UsingYearTable)
                {
                    sql = "select distinct(LoginTime) from " + mTb_BatInfoN_Backup.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' order by LoginTime desc";
                }
                else
                {
                    sql = "select distinct(LoginTime) from " + mTb_BatInfoN_Year.TableName + " where DeviceCode = '" + EscapeSql(traycode) + "' order by LoginTime desc";
                }

                DataTable tb = null;
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    tb = mDataBasePara.SQLServerEngine.ExecuteDataTable(sql);
                }
                else
                {
                    tb = mDataBasePara.SQLiteEngine.ExecuteDataTable(sql);
                }
                if (tb != null && tb.Rows.Count > 0)
                {
                    // The array has one slot per row, but the loop stops once j passes 100, so
                    // only slots 0 to 100 are filled. With 150 rows, the last 49 entries stay
                    // null.
                    string[] loginarry = new string[tb.Rows.Count];
                    for (int j = 0; j < tb.Rows.Count; j++)
                    {
                        if(j > 100)
                        {
                            break;
                        }
                        if (tb.Rows[j]["LoginTime"] != null)
                        {
                            loginarry[j] = tb.Rows[j]["LoginTime"].ToString();
                        }
                    }
                    return loginarry;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 修改内存中托盘数据的值已经对应的本地数据
        /// </summary>
        /// <returns></returns>
        public bool UpdateCellData()
        {
            // Writes every non-empty CellEndData value of each slot that has a code into the main
            // and secondary tables, as one batch. The year table is chosen once from the tray
            // login time before the loop, whereas the static overloads check per cell.
            List<string> sqllist = new List<string>();

            if(UsingYearTable)
            {
                CheckYearTable(mLoginTime);
            }
            for (int cellIndex = 0; cellIndex < mCellInfoArray.Length; cellIndex++)
            {
                CellInfo cinfo = mCellInfoArray[cellIndex];
                CellEndData cdata = mCellEndDataArray[cellIndex];

                string cellcode = EscapeSql(cinfo["BatCode"].mValue);

                // Slots without a code are skipped, so empty positions write nothing.
                if (cellcode == null || cellcode == "")
                {
                    continue;
                }
                string updatestr = "";
                for (int i = 0; i < cdata.mCellMetaDataList.Count; i++)
                {
                    CellMetaData data = cdata[i];
                    if (data.mValue != null && data.mValue != "")
                    {
                        switch (data.mType)
                        {
                            case ColumnType.Byte:
                            case ColumnType.Float:
                            case ColumnType.Int:
                            case ColumnType.SmallInt:
                                if (updatestr == "")
                                {
                                    updatestr = updatestr + data.mName + "=" + SqlNumber(data.mValue);
                                }
                                else
                                {
                                    updatestr = updatestr + "," + data.mName + "=" + SqlNumber(data.mValue);
                                }
                                break;
                            case ColumnType.Text:
                            case ColumnType.VarChar:
                            case ColumnType.Char:
                            case ColumnType.Decimal:
                            case ColumnType.DateTime:
                            default:
                                if (updatestr == "")
                                {
                                    updatestr = updatestr + data.mName + "='" + EscapeSql(data.mValue) + "'";
                                }
                                else
                                {
                                    updatestr = updatestr + "," + data.mName + "='" + EscapeSql(data.mValue) + "'";
                                }
                                break;
                        }
                    }
                }

                if (updatestr == "")
                {
                    continue;
                }
                string usql = "Update " + mTb_BatInfoN.TableName + " set ";

                usql += updatestr;

                usql = usql + " where BatCode = '" + cellcode + "'";
                sqllist.Add(usql);

                if (!UsingYearTable)
                {
                    usql = "Update " + mTb_BatInfoN_Backup.TableName + " set ";

                    usql += updatestr;

                    usql = usql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(usql);
                }
                else
                {
                    usql = "Update " + mTb_BatInfoN_Year.TableName + " set ";

                    usql += updatestr;

                    usql = usql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(usql);
                }
            }

            if (sqllist.Count > 0)
            {
                string re = string.Empty;
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray());
                }
                else
                {
                    re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqllist.ToArray(), 0);
                }
                if (re == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 保存内存中的数据到本地数据
        /// </summary>
        /// <returns></returns>
        public bool SaveTrayInfo()
        {
            // Saves the tray. It detaches all main-table rows currently on this tray code, stamps
            // a fresh login time, then inserts or updates each coded slot's row in the main table
            // and in the backup or year table. Only the eight header columns are written, so
            // existing rows keep their measurement values. The result of ClearTrayInfo is not
            // checked.
            ClearTrayInfo();

            // Blocks the calling thread for 200 ms between the detach and the writes.
            System.Threading.Thread.Sleep(200);

            List<string> sqllist = new List<string>();

            List<string> codelist = new List<string>();

            // First CSV line. Each slot then adds one line, so a 24-slot tray gives 25 lines.
            codelist.Add("序号,电芯条码,电芯位置,批次号,工程名,流程名");

            // The new login time replaces any loaded one and is copied into every cell before the
            // statements are built, so all of them carry the same time.
            mLoginTime = DateTime.Now;
            this.InitLoginTime(mLoginTime);

            if(UsingYearTable)
            {
                // Picks the year table from the new login time, which is the current clock year.
                CheckYearTable(mLoginTime);
            }

            string traycode = EscapeSql(mTrayCode);
            string devaddr = EscapeSql(mDevAddr);

            for (int i = 0; i < mCellInfoArray.Length; i++)
            {
                CellInfo info = mCellInfoArray[i];
                string cellcode = EscapeSql(info["BatCode"].mValue);
                string logintime = mLoginTime.ToString("yyyy-MM-dd HH:mm:ss");
                // BatteryPos goes through SqlNumber and is inserted without quotes when it parses
                // as a number.
                string batpos = SqlNumber(info["BatteryPos"].mValue);
                string processname = EscapeSql(info["ProcessName"].mValue);
                string flowname = EscapeSql(info["FlowName"].mValue);
                string lotid = EscapeSql(info["LotID"].mValue);
                // A code of null, or the literal text NULL, marks an empty slot. It gets a line
                // holding only its number and a comma, such as 5, and no statement.
                if (cellcode == "NULL" || cellcode == null)
                {
                    codelist.Add((i + 1).ToString() + ",");
                    continue;
                }

                // On SQL Server each upsert is one statement: if a row with the code exists, its
                // header columns are updated; otherwise a row is inserted.
                if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
                {
                    //最新数据
                    string sql = "if exists (select * from " + mTb_BatInfoN.TableName + " where batcode = '" + cellcode + "')";
                    sql = sql + " update " + mTb_BatInfoN.TableName +" set";
                    sql = sql + " DeviceCode = '" + traycode + "'";
                    sql = sql + " ,LotID = '" + lotid + "'";
                    sql = sql + " ,LoginTime = '" + logintime + "'";
                    sql = sql + " ,ProcessName = '" + processname + "'";
                    sql = sql + " ,FlowName = '" + flowname + "'";
                    sql = sql + " ,DevAddr = '" + devaddr + "'";
                    sql = sql + " ,BatteryPos = " + batpos;
                    sql = sql + " where BatCode = '" + cellcode + "'";

                    sql = sql + " else ";

                    sql = sql + " insert into ALA_BatInfoN(BatCode, LoginTime, DeviceCode, ProcessName, FlowName, LotID, DevAddr, BatteryPos) values";
                    sql = sql + "('" + cellcode + "','" + logintime + "','" + traycode + "','" + processname + "','" + flowname + "','" + lotid + "','" + devaddr + "'," + batpos + ")";

                    sqllist.Add(sql);

                    //备用数据
                    if (!UsingYearTable)
                    {
                        sql = "if exists (select * from " + mTb_BatInfoN_Backup.TableName + " where batcode = '" + cellcode + "')";
                        sql = sql + " update " + mTb_BatInfoN_Backup.TableName + " set ";
                        sql = sql + " DeviceCode = '" + traycode + "'";
                        sql = sql + " ,LotID = '" + lotid + "'";
                        sql = sql + " ,LoginTime = '" + logintime + "'";
                        sql = sql + " ,ProcessName = '" + processname + "'";
                        sql = sql + " ,FlowName = '" + flowname + "'";
                        sql = sql + " ,DevAddr = '" + devaddr + "'";
                        sql = sql + " ,BatteryPos = " + batpos;
                        sql = sql + " where BatCode = '" + cellcode + "'";

                        sql = sql + " else ";

                        sql = sql + " insert into " + mTb_BatInfoN_Backup.TableName + "(BatCode, LoginTime, DeviceCode, ProcessName, FlowName, LotID, DevAddr, BatteryPos) values";
                        sql = sql + "('" + cellcode + "','" + logintime + "','" + traycode + "','" + processname + "','" + flowname + "','" + lotid + "','" + devaddr + "'," + batpos + ")";
                        sqllist.Add(sql);
                    }
                    else
                    {
                        sql = "if exists (select * from " + mTb_BatInfoN_Year.TableName + " where batcode = '" + cellcode + "')";
                        sql = sql + " update " + mTb_BatInfoN_Year.TableName+ " set ";
                        sql = sql + " DeviceCode = '" + traycode + "'";
                        sql = sql + " ,LotID = '" + lotid + "'";
                        sql = sql + " ,LoginTime = '" + logintime + "'";
                        sql = sql + " ,ProcessName = '" + processname + "'";
                        sql = sql + " ,FlowName = '" + flowname + "'";
                        sql = sql + " ,DevAddr = '" + devaddr + "'";
                        sql = sql + " ,BatteryPos = " + batpos;
                        sql = sql + " where BatCode = '" + cellcode + "'";

                        sql = sql + " else ";

                        sql = sql + " insert into " + mTb_BatInfoN_Year.TableName + "(BatCode, LoginTime, DeviceCode, ProcessName, FlowName, LotID, DevAddr, BatteryPos) values";
                        sql = sql + "('" + cellcode + "','" + logintime + "','" + traycode + "','" + processname + "','" + flowname + "','" + lotid + "','" + devaddr + "'," + batpos + ")";
                        sqllist.Add(sql);
                    }
                }
                else
                {
                    //最新数据
                    string sql = "INSERT INTO " + mTb_BatInfoN.TableName + "(BatCode, LoginTime, DeviceCode, ProcessName, FlowName, LotID, DevAddr, BatteryPos)";
                    sql = sql + " Select '" + cellcode + "','" + logintime + "','" + traycode + "','" + processname + "','" + flowname + "','" + lotid + "','" + devaddr + "'," + batpos;
                    sql = sql + " Where not exists( select 1 from " + mTb_BatInfoN.TableName + " where BatCode ='" + cellcode + "')";
                    // Together with the update below, this forms the SQLite upsert. The insert
                    // adds a row only when the code is absent, and the update then sets the header
                    // columns whether or not the row was just inserted.
                    sqllist.Add(sql);

                    sql = "Update " + mTb_BatInfoN.TableName + " set ";
                    sql = sql + " DeviceCode = '" + traycode + "'";
                    sql = sql + " ,LotID = '" + lotid + "'";
                    sql = sql + " ,LoginTime = '" + logintime + "'";
                    sql = sql + " ,ProcessName = '" + processname + "'";
                    sql = sql + " ,FlowName = '" + flowname + "'";
                    sql = sql + " ,DevAddr = '" + devaddr + "'";
                    sql = sql + " ,BatteryPos = " + batpos;
                    sql = sql + " where BatCode = '" + cellcode + "'";
                    sqllist.Add(sql);

                    //备用数据
                    if (!UsingYearTable)
                    {
                        sql = "INSERT INTO " + mTb_BatInfoN_Backup.TableName + "(BatCode, LoginTime, DeviceCode, ProcessName, FlowName, LotID, DevAddr, BatteryPos)";
                        sql = sql + " Select '" + cellcode + "','" + logintime + "','" + traycode + "','" + processname + "','" + flowname + "','" + lotid + "','" + devaddr + "'," + batpos;
                        sql = sql + " Where not exists( select 1 from " + mTb_BatInfoN_Backup.TableName + " where BatCode ='" + cellcode + "')";
                        sqllist.Add(sql);

                        sql = "Update " + mTb_BatInfoN_Backup.TableName + " set ";
                        sql = sql + " DeviceCode = '" + traycode + "'";
                        sql = sql + " ,LotID = '" + lotid + "'";
                        sql = sql + " ,LoginTime = '" + logintime + "'";
                        sql = sql + " ,ProcessName = '" + processname + "'";
                        sql = sql + " ,FlowName = '" + flowname + "'";
                        sql = sql + " ,DevAddr = '" + devaddr + "'";
                        sql = sql + " ,BatteryPos = " + batpos;
                        sql = sql + " where BatCode = '" + cellcode + "'";
                        sqllist.Add(sql);
                    }
                    else
                    {
                        sql = "INSERT INTO " + mTb_BatInfoN_Year.TableName + "(BatCode, LoginTime, DeviceCode, ProcessName, FlowName, LotID, DevAddr, BatteryPos)";
                        sql = sql + " Select '" + cellcode + "','" + logintime + "','" + traycode + "','" + processname + "','" + flowname + "','" + lotid + "','" + devaddr + "'," + batpos;
                        sql = sql + " Where not exists( select 1 from " + mTb_BatInfoN_Year.TableName + " where BatCode ='" + cellcode + "')";
                        sqllist.Add(sql);

                        sql = "Update " + mTb_BatInfoN_Year.TableName + " set ";
                        sql = sql + " DeviceCode = '" + traycode + "'";
                        sql = sql + " ,LotID = '" + lotid + "'";
                        sql = sql + " ,LoginTime = '" + logintime + "'";
                        sql = sql + " ,ProcessName = '" + processname + "'";
                        sql = sql + " ,FlowName = '" + flowname + "'";
                        sql = sql + " ,DevAddr = '" + devaddr + "'";
                        sql = sql + " ,BatteryPos = " + batpos;
                        sql = sql + " where BatCode = '" + cellcode + "'";
                        sqllist.Add(sql);
                    }
                }

                // Uses the raw values rather than the escaped ones, so the CSV shows the codes as
                // entered. For position 3 the line is 3, its code, 3, then lot, process and flow.
                codelist.Add((i + 1).ToString() + "," + info["BatCode"].mValue + "," + info["BatteryPos"].mValue + "," + info["LotID"].mValue + "," + info["ProcessName"].mValue + "," + info["FlowName"].mValue);
            }

            string re = string.Empty;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray());
            }
            else
            {
                re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sqllist.ToArray(), 0);
            }
            // The CSV copy under CellCodeBackup in the working directory is written only after the
            // database batch reports ok. Its name is the tray code plus the login time as
            // yyyyMMddHHmmss, and FileMode.Create overwrites a file with that name.
            if (re == "ok")
            {
                string directory = System.Environment.CurrentDirectory + @"\CellCodeBackup";
                FileHelp.DirectoryExist(directory, true);
                FileHelp.WriteCSV(directory + @"\" + mTrayCode + "_" + mLoginTime.ToString("yyyyMMddHHmmss") + ".csv", codelist.ToArray(), System.IO.FileMode.Create);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 根据内存中的数据删除本地数据库中的数据
        /// </summary>
        /// <returns></returns>
        public bool DeleteTrayInfo()
        {
            // Deletes every main-table row whose DeviceCode is this tray's code. Backup and year
            // tables are not touched, and the in-memory cells stay as they are.
            List<string> sqllist = new List<string>();
            string sql = "Delete from " + mTb_BatInfoN.TableName + " where DeviceCode = '" + EscapeSql(this.mTrayCode) + "'";
            sqllist.Add(sql);

            string re = string.Empty;
            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                re = mDataBasePara.SQLServerEngine.ExecuteNoQuery(sql);
            }
            else
            {
                re = mDataBasePara.SQLiteEngine.ExecuteNoQuery(sql);
            }
            if (re == "ok")
            {
                return true; 
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 根据内存中的数据清除数据库中对应的数据
        /// </summary>
        /// <returns></returns>
        public bool ClearTrayInfo()
        {
            // Detaches rather than deletes: main-table rows for this tray keep their data and only
            // lose DeviceCode. Lookups by cell code still find them, while tray lookups no longer
            // do. SaveTrayInfo calls this first, so cells removed from the tray stop matching its
            // code.
            List<string> sqllist = new List<string>();
            string sql = "Update " + mTb_BatInfoN.TableName + " set DeviceCode = NULL where DeviceCode = '" + EscapeSql(this.mTrayCode) + "'";
            sqllist.Add(sql);

            if (mDataBasePara.SqlMode == (int)DataBasePara.DataBaseMode.Sql)
            {
                if (mDataBasePara.SQLServerEngine.ExecuteNoQuery(sqllist.ToArray()) == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
               if(mDataBasePara.SQLiteEngine.ExecuteNoQuery(sql) == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit between quotes in the built SQL: A'B
            // becomes A''B. Null stays null, and concatenating it into a statement adds empty
            // text.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // Decides whether a value can be written bare in SQL. The parse uses invariant culture
            // with NumberStyles.Float, which allows surrounding white space, a sign, a decimal
            // point and an exponent, but no thousands separator. So " 2.5 " returns 2.5 and 1e3
            // stays 1e3, while 1,5 fails and comes back quoted as '1,5'. Null gives null.
            decimal number;
            if (value == null)
            {
                return null;
            }
            if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value.Trim();
            }
            return "'" + EscapeSql(value) + "'";
        }
    }
}
