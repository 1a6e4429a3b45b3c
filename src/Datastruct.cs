/*
 * Holds the per-cell data of a tray as lists of named metadata entries and per-step test values,
 * plus the mapping between channel display orders and their text labels. CellInfo, CellEndData and
 * CellInfoAndData each copy a slice of the static TrayInfo.mColumns table into their own list when
 * constructed. They then fill mValue from name/value arrays or from a DataRow. CellStepData parses
 * step-tagged column names into float fields, and CellStepDataList keeps one CellStepData per step
 * number. CellInfoAndEndData only pairs one CellInfo with one CellEndData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SynoLix
{
    public class EnumChannelShowMode
    {
        /// <summary>
        /// Returns the label for a display order. A value outside the listed cases falls to default
        /// and gets the same label as LRTB, so GetChannelShowMode can turn every listed label back
        /// into its mode.
        /// </summary>
        public static string ChannelShowModeStr(ChannelShowMode mode)
        {
            switch (mode)
            {
                case ChannelShowMode.LRTB:
                    return "左->右,上->下";
                case ChannelShowMode.RLTB:
                    return "右->左,上->下";
                case ChannelShowMode.LRBT:
                    return "左->右,下->上";
                case ChannelShowMode.RLBT:
                    return "右->左,下->上";
                case ChannelShowMode.TBLR:
                    return "上->下,左->右";
                case ChannelShowMode.TBRL:
                    return "上->下,右->左";
                case ChannelShowMode.BTLR:
                    return "下->上,左->右";
                case ChannelShowMode.BTRL:
                    return "下->上,右->左";
                default :
                    return "左->右,上->下";

            }
        }

        /// <summary>
        /// Reverses ChannelShowModeStr by trying each enum value in declaration order and comparing
        /// labels exactly, and the first match wins. For example, passing
        /// ChannelShowModeStr(ChannelShowMode.TBRL) returns TBRL. A string that matches no label,
        /// null included, yields LRTB.
        /// </summary>
        public static ChannelShowMode GetChannelShowMode(string str)
        {
            foreach (ChannelShowMode mode in Enum.GetValues(typeof(ChannelShowMode)))
            {
                if (ChannelShowModeStr(mode) == str)
                    return mode;
            }
            return ChannelShowMode.LRTB;
        }
    }
    /// <summary>
    /// One column of cell data. mType, mName and mDescription are copied from a TrayInfo.mColumns
    /// entry, and mValue holds the value text, which stays null until a SetData call finds this
    /// entry.
    /// </summary>
    public class CellMetaData
    {
        public QUASARA_00_DataAccessLib.ColumnType mType;
        public string mName;
        public string mDescription;
        public string mValue;
    }
    public class CellInfo
    {
        /// <summary>
        /// Filled once by the constructor in column order; the indexers and SetData search it
        /// linearly.
        /// </summary>
        public List<CellMetaData> mCellMetaDataList;

        /// <summary>
        /// Positional lookup that returns null for an out-of-range index instead of throwing.
        /// </summary>
        public CellMetaData this[int index]
        {
            get
            {
                if (index >= 0 && index < mCellMetaDataList.Count)
                {
                    return mCellMetaDataList[index];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns the first entry whose mName equals name, or null when none does; an exception
        /// during the search also yields null.
        /// </summary>
        public CellMetaData this[string name]
        {
            get
            {
                try
                {
                    return mCellMetaDataList.FirstOrDefault(obj => obj.mName == name);
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Takes only the columns from CellInfoStartPos up to but not including CellDataStartPos.
        /// For instance, with positions 0 and 10 the list gets columns 0 to 9, while CellEndData
        /// takes the rest from CellDataStartPos on.
        /// </summary>
        public CellInfo()
        {
            mCellMetaDataList = new List<CellMetaData>();
            // InitColumns runs before mColumns is indexed below; each of the list-building
            // constructors in this file calls it first.
            TrayInfo.InitColumns();

            for (int i = TrayInfo.CellInfoStartPos; i < TrayInfo.CellDataStartPos; i++)
            {
                CellMetaData cell = new CellMetaData { mType = TrayInfo.mColumns[i].columnType, mName = TrayInfo.mColumns[i].columnName, mDescription = TrayInfo.mColumns[i].columnCaption };
                mCellMetaDataList.Add(cell);
            }
        }
        /// <summary>
        /// Matches each name against mDescription, the column caption, not against mName, so these
        /// arrays are expected to carry display captions. Null values are skipped and leave the
        /// earlier mValue in place, and names with no matching caption are ignored. When two
        /// entries share a caption, only the first is updated. values must be at least as long as
        /// names, because both are indexed by the same i.
        /// </summary>
        public void SetData(string[] names, string[] values)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (values[i] != null)
                {
                    try
                    {
                        CellMetaData meta = mCellMetaDataList.Find(obj => obj.mDescription == names[i]);
                        if (meta != null)
                        {
                            meta.mValue = values[i];
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Matches each DataTable column by its ColumnName against mName. A database null arrives
        /// as DBNull, whose ToString is empty, so such a cell stores an empty string rather than
        /// being skipped. Columns with no matching entry are ignored.
        /// </summary>
        public void SetData(DataColumnCollection columns, DataRow row)
        {
            foreach (DataColumn column in columns)
            {
                if (row[column.ColumnName] != null)
                {
                    string s = row[column.ColumnName].ToString();
                    try
                    {
                        CellMetaData meta = mCellMetaDataList.Find(obj => obj.mName == column.ColumnName);
                        if (meta != null)
                        {
                            meta.mValue = s;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// 初始化一些信息
        /// </summary>
        public void InitData(TrayInfo trayinfo)
        {
            // The string indexer returns null for a name missing from the list, so each name used
            // here must be among the columns the constructor copied, or the assignment throws.
            // LoginTime is stored through its own ToString, so its text format follows that type.
            this["LoginTime"].mValue = trayinfo.LoginTime.ToString();
            this["DeviceCode"].mValue = trayinfo.TrayCode;
            this["ProcessName"].mValue = trayinfo.ProcessName;
            this["FlowName"].mValue = trayinfo.FlowName;
            this["LotID"].mValue = trayinfo.LotID;
            this["DevAddr"].mValue = trayinfo.DevAddr;
            this["DeviceCode"].mValue = trayinfo.TrayCode;
        }
    }
    /// <summary>
    /// 工序步数据内容
    /// </summary>
    public class CellStepData
    {
        /// <summary>
        /// The step these values belong to. CellStepDataList sets it on creation, and SetData
        /// overwrites it from the parsed column name.
        /// </summary>
        public int StepNo;
        /// <summary>
        /// 开始电压
        /// </summary>
        public float StartVoltage;
        /// <summary>
        /// 结束电压
        /// </summary>
        public float EndVoltage;
        /// <summary>
        /// 开始电流
        /// </summary>
        public float StartCurrent;
        /// <summary>
        /// 结束电流
        /// </summary>
        public float EndCurrent;
        /// <summary>
        /// 恒流容量
        /// </summary>
        public float CCCapacity;
        /// <summary>
        /// 总容量
        /// </summary>
        public float Capacity;

        /// <summary>
        /// 恒流能量
        /// </summary>
        public float CCEnergy;
        /// <summary>
        /// 总能量
        /// </summary>
        public float Energy;

        /// <summary>
        /// 设置测试数据
        /// </summary>
        /// <param name="names">列名</param>
        /// <param name="values">列值</param>
        /// <param name="uploadStepNo">上传工步号</param>
        public void SetData(string[] names, string[] values, int uploadStepNo)
        {
            // Only columns whose name has a '(' after at least one character are read. For
            // example, "开始电压(A-3)" splits on '(' into the label "开始电压" and "A-3)". The piece after
            // the first '-' is "3)", the ')' becomes a space, and int.Parse accepts the trailing
            // space, giving 3. Null or empty values are skipped, and so are columns of any step
            // other than uploadStepNo.
            for (int i = 0; i < names.Length; i++)
            {
                if (values[i] != null && values[i] != "")
                {
                    if (names[i].IndexOf('(') > 0)
                    {
                        string[] str = names[i].Split('(');
                        string stepno = str[1].Split('-')[1].Replace(')', ' ');
                        // int.Parse throws on a piece that is not a number and nothing here
                        // catches it, so a malformed tagged name stops the loop with the earlier
                        // fields already set.
                        int nostepno = int.Parse(stepno);
                        if (uploadStepNo == nostepno)
                        {
                            this.StepNo = nostepno;
                            // float.TryParse writes 0 to the field when the text does not parse,
                            // so a non-numeric value clears the earlier reading. The 结束容量 and 结束能量
                            // labels fill Capacity and Energy. A label outside this list changes
                            // only StepNo.
                            switch (str[0])
                            {
                                case "开始电压":
                                    float.TryParse(values[i], out StartVoltage);
                                    break;
                                case "结束电压":
                                    float.TryParse(values[i], out EndVoltage);
                                    break;
                                case "开始电流":
                                    float.TryParse(values[i], out StartCurrent);
                                    break;
                                case "结束电流":
                                    EndCurrent = 0;
                                    float.TryParse(values[i], out EndCurrent);
                                    break;
                                case "恒流容量":
                                    float.TryParse(values[i], out CCCapacity);
                                    break;
                                case "恒流能量":
                                    float.TryParse(values[i], out CCEnergy);
                                    break;
                                case "结束容量":
                                    float.TryParse(values[i], out Capacity);
                                    break;
                                case "结束能量":
                                    float.TryParse(values[i], out Energy);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置测试数据
        /// </summary>
        /// <param name="names">列名</param>
        /// <param name="values">列值</param>
        public void SetData(string[] names, string[] values)
        {
            // Uses the same parsing as the overload above but with no step filter, so every tagged
            // column is applied. When the arrays hold several steps, each field ends with the last
            // value for its label, and StepNo with the step of the last tagged column read.
            for (int i = 0; i < names.Length; i++)
            {
                if (values[i] != null && values[i] != "")
                {
                    if (names[i].IndexOf('(') > 0)
                    {
                        string[] str = names[i].Split('(');
                        string stepno = str[1].Split('-')[1].Replace(')', ' ');
                        int nostepno = int.Parse(stepno);                        
                            this.StepNo = nostepno;
                            switch (str[0])
                            {
                                case "开始电压":
                                    float.TryParse(values[i], out StartVoltage);
                                    break;
                                case "结束电压":
                                    float.TryParse(values[i], out EndVoltage);
                                    break;
                                case "开始电流":
                                    float.TryParse(values[i], out StartCurrent);
                                    break;
                                case "结束电流":
                                    EndCurrent = 0;
                                    float.TryParse(values[i], out EndCurrent);
                                    break;
                                case "恒流容量":
                                    float.TryParse(values[i], out CCCapacity);
                                    break;
                                case "恒流能量":
                                    float.TryParse(values[i], out CCEnergy);
                                    break;
                                case "结束容量":
                                    float.TryParse(values[i], out Capacity);
                                    break;
                                case "结束能量":
                                    float.TryParse(values[i], out Energy);
                                    break;
                            }
                        
                    }
                    else
                    {
                        // Names without a '(' are matched on the plain label, so untagged columns
                        // also fill the fields but leave StepNo unchanged.
                        switch (names[i])
                        {                        
                            case "开始电压":
                                float.TryParse(values[i], out StartVoltage);
                                break;
                            case "结束电压":
                                float.TryParse(values[i], out EndVoltage);
                                break;
                            case "开始电流":
                                float.TryParse(values[i], out StartCurrent);
                                break;
                            case "结束电流":
                                EndCurrent = 0;
                                float.TryParse(values[i], out EndCurrent);
                                break;
                            case "恒流容量":
                                float.TryParse(values[i], out CCCapacity);
                                break;
                            case "恒流能量":
                                float.TryParse(values[i], out CCEnergy);
                                break;
                            case "结束容量":
                                float.TryParse(values[i], out Capacity);
                                break;
                            case "结束能量":
                                float.TryParse(values[i], out Energy);
                                break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 工序步数据集合
    /// </summary>
    public class CellStepDataList
    {
        /// <summary>
        /// Holds at most one entry per StepNo as long as entries are added only through SetData.
        /// </summary>
        public List<CellStepData> StepDataList;
        public CellStepDataList()
        {
            StepDataList = new List<CellStepData>();
        }
        /// <summary>
        /// 设置测试数据
        /// </summary>
        /// <param name="names">列名</param>
        /// <param name="values">列值</param>
        /// <param name="stepno">上传工步号</param>
        public void SetData(string[] names, string[] values, int stepno)
        {
            // An existing entry for the step is updated in place. Otherwise a new one is tagged
            // with stepno before parsing, so it keeps that number even if no column of that step
            // is found, and is then appended.
            CellStepData stepData = StepDataList.FirstOrDefault(obj => obj.StepNo == stepno);
            if (stepData != null)
            {
                stepData.SetData(names, values, stepno);
                return;
            }
            else
            {
                CellStepData stepdata = new CellStepData();
                stepdata.StepNo = stepno;
                stepdata.SetData(names, values, stepno);
                StepDataList.Add(stepdata);
            }
        }
    }
    /// <summary>
    /// Has the same layout and lookups as CellInfo, but holds the columns from CellDataStartPos to
    /// the end of TrayInfo.mColumns, and both SetData overloads match on mName.
    /// </summary>
    public class CellEndData
    {
        public List<CellMetaData> mCellMetaDataList;

        public CellMetaData this[int index]
        {
            get
            {
                if (index >= 0 && index < mCellMetaDataList.Count)
                {
                    return mCellMetaDataList[index];
                }
                else
                {
                    return null;
                }
            }
        }
        public CellMetaData this[string name]
        {
            get
            {
                try
                {
                    return mCellMetaDataList.FirstOrDefault(obj => obj.mName == name);
                }
                catch
                {
                    return null;
                }
            }
        }
        public CellEndData()
        {
            mCellMetaDataList = new List<CellMetaData>();
            TrayInfo.InitColumns();
            for (int i = TrayInfo.CellDataStartPos; i < TrayInfo.mColumns.Length; i++)
            {
                CellMetaData cell = new CellMetaData { mType = TrayInfo.mColumns[i].columnType, mName = TrayInfo.mColumns[i].columnName, mDescription = TrayInfo.mColumns[i].columnCaption };
                mCellMetaDataList.Add(cell);
            }
        }
        /// <summary>
        /// Unlike CellInfo.SetData, array names are compared with mName, the column name rather
        /// than the caption. Null values are skipped and unmatched names are ignored.
        /// </summary>
        public void SetData(string[] names, string[] values)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (values[i] != null)
                {
                    try
                    {
                        CellMetaData meta = mCellMetaDataList.Find(obj => obj.mName == names[i]);
                        if (meta != null)
                        {
                            meta.mValue = values[i];
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// As in CellInfo, DBNull cells store an empty string and unmatched columns are ignored.
        /// </summary>
        public void SetData(DataColumnCollection columns, DataRow row)
        {
            foreach (DataColumn column in columns)
            {
                if (row[column.ColumnName] != null)
                {
                    string s = row[column.ColumnName].ToString();
                    try
                    {
                        CellMetaData meta = mCellMetaDataList.Find(obj => obj.mName == column.ColumnName);
                        if (meta != null)
                        {
                            meta.mValue = s;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
    }
    /// <summary>
    /// Built by the parameterless constructor, the pair together covers the columns from
    /// CellInfoStartPos to the end of TrayInfo.mColumns.
    /// </summary>
    public class CellInfoAndEndData
    {
        public CellInfo mCellInfo;
        public CellEndData mCellEndData;
        public CellInfoAndEndData()
        {
            mCellInfo = new CellInfo();
            mCellEndData = new CellEndData();
        }
        /// <summary>
        /// Stores the given objects by reference, so changes made through either owner are seen by
        /// the other.
        /// </summary>
        public CellInfoAndEndData(CellInfo cellinfo, CellEndData cellenddata)
        {
            mCellInfo = cellinfo;
            mCellEndData = cellenddata;
        }
    }
    /// <summary>
    /// Holds every column of TrayInfo.mColumns from index 0 in one list. Lookups and both SetData
    /// overloads match on mName, as in CellEndData.
    /// </summary>
    public class CellInfoAndData
    {
        public List<CellMetaData> mCellMetaDataList;

        public CellMetaData this[int index]
        {
            get
            {
                if (index >= 0 && index < mCellMetaDataList.Count)
                {
                    return mCellMetaDataList[index];
                }
                else
                {
                    return null;
                }
            }
        }
        public CellMetaData this[string name]
        {
            get
            {
                try
                {
                    return mCellMetaDataList.FirstOrDefault(obj => obj.mName == name);
                }
                catch
                {
                    return null;
                }
            }
        }
        public CellInfoAndData()
        {
            mCellMetaDataList = new List<CellMetaData>();
            TrayInfo.InitColumns();
            for (int i = 0; i < TrayInfo.mColumns.Length; i++)
            {
                CellMetaData cell = new CellMetaData { mType = TrayInfo.mColumns[i].columnType, mName = TrayInfo.mColumns[i].columnName, mDescription = TrayInfo.mColumns[i].columnCaption };
                mCellMetaDataList.Add(cell);
            }
        }
        public void SetData(string[] names, string[] values)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (values[i] != null)
                {
                    try
                    {
                        CellMetaData meta = mCellMetaDataList.Find(obj => obj.mName == names[i]);
                        if (meta != null)
                        {
                            meta.mValue = values[i];
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        public void SetData(DataColumnCollection columns, DataRow row)
        {
            foreach (DataColumn column in columns)
            {
                if (row[column.ColumnName] != null)
                {
                    string s = row[column.ColumnName].ToString();
                    try
                    {
                        CellMetaData meta = mCellMetaDataList.Find(obj => obj.mName == column.ColumnName);
                        if (meta != null)
                        {
                            meta.mValue = s;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
    }
}
