/*
 * Checks device types loaded from Setting/SettingDeviceType.set and the device list's seeding and
 * saving. Extra type rows are written with direct SQL, the cached list is dropped by reflection
 * and reloaded, and the parsed IO names, T_R grid and battery counts are compared. The device list
 * tests cover the default seed row, Save updating a device by its code, the JSON seed in
 * set/AllDevice.txt and the fallback on broken JSON.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SynoLix.Tests
{
    /// <summary>
    /// Jobs 9 and 10: the device types and the device list in their SQLite files.
    /// </summary>
    public class DeviceTests
    {
        public DeviceTests()
        {
            Plant.Fresh();
        }

        static void AddDeviceType(string name, int channels, int channelConnect, int batPerChannel, string io, string tr, string serialChannel)
        {
            Plant.Sql("Setting/SettingDeviceType.set",
                "insert into ALA_DeviceTypeList (name,ChannelCount,BoardTemperatureCount,EnvironmentTemperatureCount,HaveBatTemperature,TrayCount,IO,T_R,ChannelConnect,BoardChannelCount,SerialChannel,ControlType,BatCountPerCH,HaveChannelData,HaveBatteryData) " +
                "values (@p0,@p1,1,2,0,1,@p2,@p3,@p4,'',@p5,1,@p6,1,0)",
                name, channels, io, tr, channelConnect, serialChannel, batPerChannel);
        }

        [Fact]
        public void Job9_DeviceTypes_AreSeededAndReadIntoTheModel()
        {
            Assert.True(File.Exists("Setting/SettingDeviceType.set"));
            DeviceTypeCls t_Type = DeviceTypeCls.DeviceTypeList.Single();

            Assert.Equal("GYE-8024-120A", t_Type.Name);
            // 24 channels with one battery each, as BatInCH shows, give 24 batteries on 6 boards.
            Assert.Equal(new[] { 24, 6, 6, 24 }, new[] { t_Type.ChannelCount, t_Type.BoardTemperatureCount, t_Type.BoardCount, t_Type.TotalBatCount });
            Assert.Equal(28, t_Type.IODisplayCount.Length);
            Assert.Equal("取电针输出状态", t_Type.IODisplayCount[2]);
            Assert.Equal(16, t_Type.IOControlCount.Length);
            Assert.Equal("风机开关", t_Type.IOControlCount[13]);
            Assert.All(t_Type.BatInCH, obj => Assert.Equal(1, obj));
        }

        [Fact]
        public void DeviceTypes_ParseIOTRAndSerialChannelsAndSkipAMalformedRow()
        {
            // Builds 4 comma-separated groups of 150 '|'-separated names, so T_R[2, 149] reads
            // "g2k149".
            string t_TR = string.Join(",", Enumerable.Range(0, 4).Select(j => string.Join("|", Enumerable.Range(0, 150).Select(k => "g" + j + "k" + k))));
            // The IO text splits at '}' into display and control parts, each a count, '|' and
            // ':'-separated names. Display declares 3 names but gives 2, leaving a null slot;
            // control declares 2, so Z is dropped. The serial text is channel:battery pairs, and
            // its trailing comma adds nothing.
            AddDeviceType("SER-3", 3, 0, 8, "3|A:B}2|X:Y:Z", t_TR, "0:1,1:2,2:3,");
            AddDeviceType("LINK-4", 4, 1, 8, "no io", "", "0:1,1:2,");
            // Its T_R "1|2" is not in the grid form above, and the test expects the load to skip
            // this row.
            AddDeviceType("BAD-TR", 2, 0, 1, "", "1|2", "");
            // Drops the cached list so that InitDeviceTypeList reads the file again.
            Plant.SetStatic(typeof(DeviceTypeCls), "mDeviceTypeList", null);

            DeviceTypeCls.InitDeviceTypeList();

            Assert.Equal(new[] { "GYE-8024-120A", "SER-3", "LINK-4" }, DeviceTypeCls.DeviceTypeList.Select(obj => obj.Name).ToArray());
            DeviceTypeCls t_Serial = DeviceTypeCls.DeviceTypeList[1];
            Assert.Equal(new[] { "A", "B", null }, t_Serial.IODisplayCount);
            Assert.Equal(new[] { "X", "Y" }, t_Serial.IOControlCount);
            Assert.Equal("g2k149", t_Serial.T_R[2, 149]);
            Assert.Equal(new[] { 1, 2, 3 }, t_Serial.BatInCH);
            // With ChannelConnect 0, the expected total is 3 channels × 8 batteries = 24.
            Assert.Equal(24, t_Serial.TotalBatCount);
            Assert.Equal(1, t_Serial.ControlType);

            DeviceTypeCls t_Linked = DeviceTypeCls.DeviceTypeList[2];
            // IO text with no '|' yields a single empty display name.
            Assert.Equal(new[] { "" }, t_Linked.IODisplayCount);
            // With ChannelConnect 1, every channel takes BatCountPerCH and the serial pairs are
            // not used, yet the total is the channel count, 4.
            Assert.Equal(new[] { 8, 8, 8, 8 }, t_Linked.BatInCH);
            Assert.Equal(4, t_Linked.TotalBatCount);
        }

        [Fact]
        public void Job10_DeviceList_SeedsADefaultRowAndSaveInsertsOrUpdatesByName()
        {
            // An empty device table is seeded with one default row.
            DeviceInfo t_Default = DeviceInfo.InitDeviceInfoList().Single();
            Assert.Equal(new object[] { "EHP-60CD-20A", "KT-11-G01-L1", 1, "PC1" }, new object[] { t_Default.DeviceTypeName, t_Default.DeviceCode, t_Default.DeviceIndex, t_Default.PCTag });

            DeviceInfo t_New = new DeviceInfo() { DeviceTypeName = "GYE-8024-120A", DeviceCode = "KT-11-G02-L1", DeviceIndex = 2, PCTag = "PC0" };
            t_New.Save();
            t_New.DeviceIndex = 3;
            // The second Save of the same DeviceCode updates DeviceIndex to 3 instead of adding a
            // row.
            t_New.Save();

            Assert.Equal(new[] { "KT-11-G02-L1:3", "KT-11-G01-L1:1" }, DeviceInfo.InitDeviceInfoList().Select(obj => obj.DeviceCode + ":" + obj.DeviceIndex).ToArray());
            Assert.Equal(new[] { "PC0", "PC1" }, DeviceInfo.InitPCTagList());
        }

        [Fact]
        public void DeviceList_IsSeededFromTheJsonFileAndFallsBackOnABadOne()
        {
            Directory.CreateDirectory("set");
            // The lower-case JSON keys map onto the model, with devicename going to DeviceCode;
            // the quote in the name must survive the insert.
            File.WriteAllText("set/AllDevice.txt", "[{\"devicetypename\":\"GYE-8024-120A\",\"pctag\":\"PC2\",\"deviceindex\":1,\"devicename\":\"D-O'1\",\"devicegroupflag\":1,\"devicechannelmode\":2}]");
            DeviceInfo t_Device = DeviceInfo.InitDeviceInfoList().Single();
            Assert.Equal(new object[] { "D-O'1", "PC2", 1, 2 }, new object[] { t_Device.DeviceCode, t_Device.PCTag, t_Device.DeviceGroupFlag, t_Device.DeviceChannelMode });

            // On a table that exists, only the devices missing from it are added.
            File.WriteAllText("set/AllDevice.txt", "[{\"devicetypename\":\"X\",\"pctag\":\"PC2\",\"deviceindex\":1,\"devicename\":\"CHANGED\",\"devicegroupflag\":0,\"devicechannelmode\":0}," +
                "{\"devicetypename\":\"X\",\"pctag\":\"PC2\",\"deviceindex\":2,\"devicename\":\"D-2\",\"devicegroupflag\":0,\"devicechannelmode\":0}]");
            // The first entry matches the stored device, so "CHANGED" is not applied; only D-2 is
            // new.
            Assert.Equal(new[] { "D-O'1", "D-2" }, DeviceInfo.InitDeviceInfoList().Select(obj => obj.DeviceCode).ToArray());

            Plant.Fresh();
            Directory.CreateDirectory("set");
            // Cut-off JSON must not fail the load; the built-in default row is seeded instead.
            File.WriteAllText("set/AllDevice.txt", "[{\"devicename\": ");
            Assert.Equal("KT-11-G01-L1", DeviceInfo.InitDeviceInfoList().Single().DeviceCode);
        }
    }
}
