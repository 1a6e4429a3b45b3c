/*
 * Describes how a grid of channels is laid out: display order, rows, columns, total count and cell
 * size, kept under a caller name. The name-only constructor loads Rows, Cols and Mode from the INI
 * section named mName in set\setting.ini under the current directory, and SaveConfig writes them
 * back. The other constructors take values directly and touch no file. ToString and ToShowMode
 * turn the same fields into and out of a pipe-separated string.
 */
using System;
using System.Linq;
using System.Text;

namespace SynoLix
{
    [Serializable]
    public class ShowModeCls
    {
        public ChannelShowMode mShowMode = ChannelShowMode.LRTB;
        /// <summary>
        /// 通道行数
        /// </summary>
        public int mRows = 8;
        /// <summary>
        /// 通道列数
        /// </summary>
        public int mCols = 2;
        /// <summary>
        /// 总通道数
        /// </summary>
        public int mCount = 16;
        /// <summary>
        /// 单格的宽度
        /// </summary>
        public int mWidth = 50;
        /// <summary>
        /// 单格的高度
        /// </summary>
        public int mHeight = 25;
        
        /// <summary>
        /// 取决与调用者的身份
        /// </summary>
        public string mName = "GroupMode";
        /// <summary>
        /// Resolved from the current directory when the object is created, so a later change of
        /// working directory does not move the file.
        /// </summary>
        string filename = System.Environment.CurrentDirectory + @"\set\setting.ini";
        public ShowModeCls(string name)
        {
            mName = name;
            Init();
        }
        public ShowModeCls(string name,ChannelShowMode mode, int row, int col)
        {
            mName = name;
            mRows = row;
            mCols = col;
            // mCount is derived here, so 8 rows by 2 columns gives 16; the next overload takes the
            // count separately, so it may differ from rows times columns.
            mCount = mRows * mCols;
            mShowMode = mode;
        }
        public ShowModeCls(string name, ChannelShowMode mode, int row, int col, int count)
        {
            mName = name;
           mShowMode = mode;
            mRows = row;
            mCols = col;
            mCount = count;
        }
        public ShowModeCls DeepClone()
        {
            // MemberwiseClone gives an independent copy because every field is a value type or an
            // immutable string.
            return (ShowModeCls)this.MemberwiseClone();
        }
        /// <summary>
        /// A setting that is missing or not numeric keeps its field default, such as Rows 8 or Cols
        /// 2. mCount is recomputed as mRows * mCols. Mode must fit in a byte and is cast to the
        /// enum as is.
        /// </summary>
        void Init()
        {
            int number = 0;
            byte showmode = 0;
            string value = QUASARA_00_DataAccessLib.FileHelp.ReadIniFile(mName, "Rows", filename);
            if (int.TryParse(value, out number))
            {
                mRows = number;
            }
            value = QUASARA_00_DataAccessLib.FileHelp.ReadIniFile(mName, "Cols", filename);
            if (int.TryParse(value, out number))
            {
                mCols = number;
            }
            mCount = mRows * mCols;

            value = QUASARA_00_DataAccessLib.FileHelp.ReadIniFile(mName, "Mode", filename);
            if (byte.TryParse(value, out showmode))
            {
                mShowMode = (ChannelShowMode)showmode;
            }
        }
        public void SaveConfig(string paraname, int paravalue)
        {
            QUASARA_00_DataAccessLib.FileHelp.WriteIniFile(mName, paraname, paravalue.ToString(), filename);
        }
        /// <summary>
        /// Writes rows, columns and mode only. mCount and the cell size are not stored, and Init
        /// rebuilds the count from rows and columns.
        /// </summary>
        public void SaveConfig()
        {
            QUASARA_00_DataAccessLib.FileHelp.WriteIniFile(mName, "Rows", mRows.ToString(), filename);
            QUASARA_00_DataAccessLib.FileHelp.WriteIniFile(mName, "Cols", mCols.ToString(), filename);
            QUASARA_00_DataAccessLib.FileHelp.WriteIniFile(mName, "Mode", ((byte)mShowMode).ToString(), filename);
        }
        /// <summary>
        /// Produces name|mode|rows|cols|count with the mode as its byte value, e.g.
        /// GroupMode|m|8|2|16, which ToShowMode reads back.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(mName + "|");
            sb.Append(((byte)mShowMode).ToString()+"|");
            sb.Append(mRows.ToString() + "|");
            sb.Append(mCols.ToString() + "|");
            sb.Append(mCount.ToString());
            return sb.ToString();
        }
        /// <summary>
        /// Applies the string only when it has at least five fields and the first equals mName;
        /// rows, columns and count below 1 are raised to 1. A parse failure is swallowed, so fields
        /// assigned before it keep their new values and the rest keep their old ones.
        /// </summary>
        public void ToShowMode(string str)
        {
            try
            {
                string[] strings = str.Split('|');
                if (strings.Length >= 5)
                {
                    if (mName == strings[0])
                    {
                        mShowMode = (ChannelShowMode)byte.Parse(strings[1]);
                        mRows = int.Parse(strings[2]);
                        if (mRows < 1) mRows = 1;
                        mCols = int.Parse(strings[3]);
                        if (mCols < 1) mCols = 1;
                        mCount = int.Parse(strings[4]);
                        if (mCount < 1)
                            mCount = 1;
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
    public class CellIndexCls
    {
        public int devCellIndex;
        public int trayCellIndex;
    }
}
