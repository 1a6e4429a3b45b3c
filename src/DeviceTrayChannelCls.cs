/*
 * Holds connection settings shared by every user of this class, with a set-file path separate from
 * the device list's.
 */
using System;
using System.Collections.Concurrent;
using QUASARA_00_DataAccessLib;
using QUASARA_03_UserManagement;

namespace SynoLix
{
    /// <summary>
    /// 通道，托盘 
    /// </summary>

    public class DeviceTrayChannelCls
    {
        public static readonly string SettingDirectory = Environment.CurrentDirectory + "\\Setting";
        public static readonly string Setting_DeviceList_File = SettingDirectory + "\\SettingDeviceSpec.set";
        public static readonly string SqlitePWD = "YOUR_SQLITE_PASSWORD";

        /// <summary>
        /// Null until assigned through the property; nothing in this class creates it.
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




    }
}
