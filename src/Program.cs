using System;
using System.Windows.Forms;

namespace SynoLix
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // TraySpec seeds its specs from DeviceTypeCls.DeviceTypeList, so device types load first.
            DeviceTypeCls.InitDeviceTypeList();
            Application.Run(new FormDeviceSpecSetting());
        }
    }
}
