/*
 * Tests the tray and cell store end to end. Each test saves a tray through SaveTray, then reads it
 * back through the static and instance look-ups and checks updates, deletions, backup history and
 * match grouping. SaveTray always logs in with lot LOT-1, device DEV-1 and flow FLOW-1, and places
 * its cells from position 1. xUnit builds a new instance for each test, so the constructor runs
 * Plant.Fresh, InitTables and the spec read before every test. Job16 turns the static
 * UsingYearTable on and moves the year table to 2020 by calling CheckYearTable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SynoLix.Tests
{
    /// <summary>
    /// Jobs 13 to 18: tray and cell records in DataHistory/BatInfo.set.
    /// </summary>
    public class TrayInfoTests
    {
        /// <summary>
        /// First spec of the Device list, used by every tray this class saves or reads in a test.
        /// </summary>
        readonly TraySpec mSpec;

        public TrayInfoTests()
        {
            Plant.Fresh();
            // InitTables runs after Plant.Fresh and before any tray is saved, so each test's trays
            // go into the tables it sets up.
            TrayInfo.InitTables();
            mSpec = TraySpec.InitTraySpecList("Device")[0];
        }

        /// <summary>A tray logged in and saved as the plant does it, with the given cells from position 1.</summary>
        TrayInfo SaveTray(string trayCode, params string[] cellCodes)
        {
            TrayInfo t_Tray = new TrayInfo(mSpec);
            t_Tray.TrayCode = trayCode;
            t_Tray.InitLoTAndDevAddr("LOT-1", "DEV-1");
            t_Tray.InitProcessName("化成");
            t_Tray.InitFlowName("FLOW-1");
            t_Tray.InitAllCellInfos();
            // Cell i goes to tray index i, and SelectedCellIndex is set one past it. After the
            // loop it equals the number of cells: two codes leave it at 2, which Job14 reads back.
            for (int i = 0; i < cellCodes.Length; i++)
            {
                t_Tray[i]["BatCode"].mValue = cellCodes[i];
                t_Tray.SelectedCellIndex = i + 1;
            }
            // Asserting inside the helper stops the calling test at once if the save fails.
            Assert.True(t_Tray.SaveTrayInfo());
            return t_Tray;
        }

        static string Time(TrayInfo tray)
        {
            // Cuts the time to whole seconds in the same text form that GetDeviceLoginTimeList
            // returns, so saved, read-back and listed times compare equal.
            return tray.LoginTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [Fact]
        public void Job13_SaveTray_WritesMainAndBackupRowsAndTheCodeFile()
        {
            // The second code holds an apostrophe, to check that the quote survives the save, the
            // read and the backup look-up.
            TrayInfo t_Tray = SaveTray("T01", "C001", "C'002");

            TrayInfo t_Read = TrayInfo.GetTrayInfo(mSpec, "T01");
            Assert.False(t_Read.mNullTrayFlag);
            Assert.Equal(new[] { "LOT-1", "DEV-1", "化成", "FLOW-1", Time(t_Tray) }, new[] { t_Read.LotID, t_Read.DevAddr, t_Read.ProcessName, t_Read.FlowName, Time(t_Read) });
            // Only two cells were filled, so the third position reads back as null.
            Assert.Equal(new[] { "C001", "C'002", null }, t_Read.CellInfoArray.Take(3).Select(obj => obj["BatCode"].mValue).ToArray());
            Assert.Equal("C'002", TrayInfo.GetCellInfoBackup("C'002").Single()["BatCode"].mValue);

            // The code file is named from the tray code and the login time to the second.
            string t_File = Path.Combine("CellCodeBackup", "T01_" + t_Tray.LoginTime.ToString("yyyyMMddHHmmss") + ".csv");
            string[] t_Lines = File.ReadAllLines(t_File);
            // 25 lines are one header plus one line per position of the 24-channel spec, filled or
            // not; an empty position gives a line like "3,".
            Assert.Equal(25, t_Lines.Length);
            Assert.Equal(new[] { "序号,电芯条码,电芯位置,批次号,工程名,流程名", "1,C001,1,LOT-1,化成,FLOW-1", "2,C'002,2,LOT-1,化成,FLOW-1", "3," }, t_Lines.Take(4).ToArray());
        }

        [Fact]
        public void Job14_LookUps_FindTraysAndCellsByCodePositionLotAndLoginTime()
        {
            TrayInfo t_Tray = SaveTray("T01", "C001", "C002");
            // Index 1 is position 2, C002. Its Capacity1 is set here so that GetTrayInfoAndData
            // and the cell look-ups have end data to return.
            TrayInfo.UpdateCellData(t_Tray[1], new[] { "Capacity1" }, new[] { "2.5" });

            TrayInfo t_Read = new TrayInfo(mSpec);
            // The instance GetTrayInfo fills this object; the static form returns a new tray and
            // marks an unknown code with mNullTrayFlag.
            t_Read.GetTrayInfo("T01");
            Assert.Equal(new object[] { false, 2, "C002" }, new object[] { t_Read.mNullTrayFlag, t_Read.SelectedCellIndex, t_Read[1]["BatCode"].mValue });
            t_Read.GetTrayInfoAndData("T01");
            Assert.Equal("2.5", t_Read.GetCellEndData(1)["Capacity1"].mValue);
            Assert.True(TrayInfo.GetTrayInfo(mSpec, "NONE").mNullTrayFlag);

            Assert.True(TrayInfo.CellExists("C001"));
            Assert.False(TrayInfo.CellExists("NONE"));
            Assert.Equal("2", TrayInfo.GetCellInfo("C002")["BatteryPos"].mValue);
            Assert.Null(TrayInfo.GetCellInfo("NONE"));
            Assert.Equal("2.5", TrayInfo.GetCellEndData("C002")["Capacity1"].mValue);
            Assert.Equal("T01", TrayInfo.GetCellInfoAndData("C002").mCellInfo["DeviceCode"].mValue);
            // Position look-up is 1-based: 2 finds C002, while 3 is an empty position and gives
            // null.
            Assert.Equal("C002", TrayInfo.GetCellInfoAndData("T01", 2).mCellInfo["BatCode"].mValue);
            Assert.Null(TrayInfo.GetCellInfoAndData("T01", 3));

            // Login times are listed per lot and device, and each time then keys the cell lists;
            // lot LOT-2 has no cells for this time.
            List<string> t_Times = TrayInfo.GetDeviceLoginTimeList("LOT-1", "DEV-1");
            Assert.Equal(new[] { Time(t_Tray) }, t_Times);
            Assert.Equal(new[] { "C001", "C002" }, TrayInfo.GetCellInfoList("LOT-1", "DEV-1", t_Times[0]).Select(obj => obj["BatCode"].mValue).OrderBy(obj => obj).ToArray());
            Assert.Equal(2, TrayInfo.GetCellEndDataList("LOT-1", "DEV-1", t_Times[0]).Count);
            Assert.Equal(2, TrayInfo.GetCellInfoAndDataList("LOT-1", "DEV-1", t_Times[0]).Count);
            Assert.Empty(TrayInfo.GetCellInfoList("LOT-2", "DEV-1", t_Times[0]));
        }

        [Fact]
        public void Job15_UpdateCellData_EveryOverloadWritesMainAndBackup()
        {
            TrayInfo t_Tray = SaveTray("T01", "C001", "C002", "C003", "C004", "C005");

            // The unknown column NoSuchColumn is passed with real ones and the call still returns
            // true; the value A'1 checks quoting.
            Assert.True(TrayInfo.UpdateCellData(t_Tray[0], new[] { "Voltage1", "GradeName", "NoSuchColumn" }, new[] { "3.65", "A'1", "x" }));
            CellEndData t_Data = new CellEndData();
            t_Data["Voltage1"].mValue = "3.66";
            Assert.True(TrayInfo.UpdateCellData(t_Tray[1], t_Data));
            t_Tray.GetCellEndData(2)["Voltage1"].mValue = "3.67";
            // Paired arrays: a blank CellInfo with blank end data sits beside a real cell and does
            // not make the call fail.
            Assert.True(TrayInfo.UpdateCellData(new[] { t_Tray[2], new CellInfo() }, new[] { t_Tray.GetCellEndData(2), new CellEndData() }));
            CellEndData t_Fourth = new CellEndData();
            t_Fourth["Voltage1"].mValue = "3.68";
            // Together with the calls above, every update form is used once: column names, one
            // CellEndData, paired arrays and a list of pairs.
            Assert.True(TrayInfo.UpdateCellData(new List<CellInfoAndEndData>() { new CellInfoAndEndData(t_Tray[3], t_Fourth) }));

            string[] t_Cells = { "C001", "C002", "C003", "C004" };
            Assert.Equal(new[] { "3.65", "3.66", "3.67", "3.68" }, t_Cells.Select(obj => TrayInfo.GetCellEndData(obj)["Voltage1"].mValue).ToArray());
            // Each form must reach both the main row and the single backup row of its cell.
            Assert.Equal(new[] { "3.65", "3.66", "3.67", "3.68" }, t_Cells.Select(obj => TrayInfo.GetCellEndDataBackup(obj).Single()["Voltage1"].mValue).ToArray());
            Assert.Equal("A'1", TrayInfo.GetCellInfo("C001")["GradeName"].mValue);

            // The instance UpdateCellData writes the end data the tray holds in memory; only the
            // first four cells get OCV1.
            for (int i = 0; i < 4; i++)
            {
                t_Tray.GetCellEndData(i)["OCV1"].mValue = "3.5";
            }
            t_Tray.GetCellEndData(0)["OCV1Time"].mValue = "2026-12-14 08:00:00";
            // C005 has no measurements yet; it has nothing to write and does not fail the others.
            Assert.True(t_Tray.UpdateCellData());
            CellEndData t_Read = TrayInfo.GetCellEndDataBackup("C001").Single();
            // C003 keeps 3.67 because the tray's own end data for index 2 was set to it earlier,
            // so the tray-wide update writes it again.
            Assert.Equal(new[] { "3.5", "2026-12-14 08:00:00", "3.67" }, new[] { t_Read["OCV1"].mValue, t_Read["OCV1Time"].mValue, TrayInfo.GetCellEndData("C003")["Voltage1"].mValue });
        }

        [Fact]
        public void Job16_History_KeepsBackupRowsAndYearTables()
        {
            TrayInfo t_Tray = SaveTray("T01", "C001", "C002");
            // Deleting the tray leaves its backup rows, which the rest of the test reads.
            Assert.True(t_Tray.DeleteTrayInfo());

            // Backup login times are looked up by tray code, and each time selects one stored
            // copy. An unknown code gives null, not an empty array.
            string[] t_Times = new TrayInfo(mSpec).GetBackupTrayInfoLoginTimes("T01");
            Assert.Equal(new[] { Time(t_Tray) }, t_Times);
            TrayInfo t_Backup = new TrayInfo(mSpec);
            t_Backup.GetBackupTrayInfoAndData("T01", t_Times[0]);
            Assert.Equal(new object[] { false, "C002", Time(t_Tray) }, new object[] { t_Backup.mNullTrayFlag, t_Backup[1]["BatCode"].mValue, Time(t_Backup) });
            Assert.Single(TrayInfo.GetCellInfoBackup("C001"));
            Assert.Null(new TrayInfo(mSpec).GetBackupTrayInfoLoginTimes("NONE"));

            TrayInfo.UsingYearTable = true;
            // After UsingYearTable is turned on, InitTables runs again so that Tb_BatInfoN_Year
            // names the current year's table.
            TrayInfo.InitTables();
            Assert.Equal("ALA_BatInfoN_" + DateTime.Now.Year, TrayInfo.Tb_BatInfoN_Year.TableName);
            TrayInfo t_YearTray = SaveTray("T02", "C101");
            Assert.True(TrayInfo.UpdateCellData(t_YearTray[0], new[] { "Capacity2" }, new[] { "1.5" }));
            // An empty value for Capacity2 leaves the earlier 1.5 in place, as the next checks
            // show.
            Assert.True(TrayInfo.UpdateCellData(t_YearTray[0], new[] { "Capacity1", "Capacity2", "NoSuchColumn" }, new[] { "2.5", "", "x" }));
            Assert.Equal("T02", TrayInfo.GetCellInfoBackup("C101").Single()["DeviceCode"].mValue);
            Assert.Equal(new[] { "2.5", "1.5" }, new[] { "Capacity1", "Capacity2" }.Select(obj => TrayInfo.GetCellEndDataBackup("C101").Single()[obj].mValue).ToArray());
            // C001's backup was written before year mode was on and is not found in the current
            // year's table.
            Assert.Empty(TrayInfo.GetCellInfoBackup("C001"));

            // Moving to the 2020 table hides C101 and T02, which were written to the current
            // year's table.
            TrayInfo.CheckYearTable(new DateTime(2020, 6, 1));
            Assert.Equal("ALA_BatInfoN_2020", TrayInfo.Tb_BatInfoN_Year.TableName);
            Assert.Empty(TrayInfo.GetCellInfoBackup("C101"));
            Assert.Null(new TrayInfo(mSpec).GetBackupTrayInfoLoginTimes("T02"));
        }

        [Fact]
        public void Job17_Removal_DeletesClearsAndCancelsCells()
        {
            TrayInfo t_Tray = SaveTray("T01", "C001", "C002", "C003");

            // Cells can be deleted by code or by CellInfo; C003 is left alone.
            Assert.True(TrayInfo.DeleteCellData("C001"));
            Assert.True(TrayInfo.DeleteCellData(t_Tray[1]));
            Assert.Equal(new[] { false, false, true }, new[] { "C001", "C002", "C003" }.Select(TrayInfo.CellExists).ToArray());

            // ClearTrayInfo removes the tray record but keeps its cells, unlike DeleteTrayInfo,
            // which removes C201 together with T02.
            Assert.True(t_Tray.ClearTrayInfo());
            Assert.True(TrayInfo.CellExists("C003"));
            Assert.True(TrayInfo.GetTrayInfo(mSpec, "T01").mNullTrayFlag);

            TrayInfo t_Second = SaveTray("T02", "C201");
            Assert.True(t_Second.DeleteTrayInfo());
            Assert.False(TrayInfo.CellExists("C201"));

            // CancelOneCellInfo works on the tray in memory: it steps SelectedCellIndex back from
            // 3 to 2 and empties the cell at index 2.
            t_Tray.CancelOneCellInfo();
            Assert.Equal(new object[] { 2, null }, new object[] { t_Tray.SelectedCellIndex, t_Tray[2]["BatCode"].mValue });
            CellInfo t_Outside = new CellInfo();
            t_Outside["BatteryPos"].mValue = "99";
            // The cell at position 99 lies outside the tray and is passed in beside a real one;
            // only position 1 is emptied, and C002 is kept.
            t_Tray.CancelCellInfoList(new List<CellInfo>() { t_Tray[0], t_Outside });
            Assert.Equal(new[] { null, "C002" }, new[] { t_Tray[0]["BatCode"].mValue, t_Tray[1]["BatCode"].mValue });
        }

        /// <summary>Records a cell into a match set, as the grading station does after asking.</summary>
        static void Match(string cellCode, string matchName, int matchFlag, int second)
        {
            CellInfo t_Cell = TrayInfo.GetCellInfo(cellCode);
            // The seconds digit sets the order of selection times; it is a single digit, so second
            // must stay within 0 to 9 to give a valid time.
            Assert.True(TrayInfo.UpdateCellData(t_Cell, new[] { "MatchName", "MatchFlag", "SelectionTime" }, new[] { matchName, matchFlag.ToString(), "2026-12-14 08:00:0" + second }));
        }

        static string Codes(List<CellInfoAndEndData> list)
        {
            return string.Join(",", list.Select(obj => obj.mCellInfo["BatCode"].mValue));
        }

        [Fact]
        public void Job18_MatchGrouping_HandsOutSetsAndReturnsTheUnfinishedGroup()
        {
            SaveTray("T01", "C1", "C2", "C3", "C4", "C5");
            int t_Flag;

            // No A cells are stored yet, so the list is empty. t_Flag is the value to record as
            // MatchFlag: the first A group gets 1.
            Assert.Empty(TrayInfo.GetMatchCellList("LOT-1", "A", "C1", 3, out t_Flag));
            Assert.Equal(1, t_Flag);
            Match("C1", "A", 1, 1);

            Assert.Equal("C1", Codes(TrayInfo.GetMatchCellList("LOT-1", "A", "C2", 3, out t_Flag)));
            Assert.Equal(1, t_Flag);
            Match("C2", "A", 1, 2);
            // The unfinished group comes back newest first: C2, selected at second 2, before C1 at
            // second 1.
            Assert.Equal("C2,C1", Codes(TrayInfo.GetMatchCellList("LOT-1", "A", "C3", 3, out t_Flag)));
            Match("C3", "A", 1, 3);

            // A full group: a new cell starts the next one, a cell in the set gets its group back.
            Assert.Empty(TrayInfo.GetMatchCellList("LOT-1", "A", "C4", 3, out t_Flag));
            // Asking with C2, already in the full group, returns all three: the asked cell first,
            // then the rest newest first.
            Assert.Equal("C2,C3,C1", Codes(TrayInfo.GetMatchCellList("LOT-1", "A", "C2", 3, out t_Flag)));
            Match("C4", "A", 1, 4);
            // C4 opens a second group that still carries flag 1, so four cells now have MatchFlag
            // 1.
            Assert.Equal("C4", Codes(TrayInfo.GetMatchCellList("LOT-1", "A", "C4", 3, out t_Flag)));
            Assert.Equal(4, TrayInfo.GetMatchFlagCount(1));

            Assert.Empty(TrayInfo.GetMatchCellList("LOT-1", "B", "C5", 3, out t_Flag));
            // A new match name B gets flag 2, the next one after 1, while no cell has it yet.
            Assert.Equal(2, t_Flag);
            Assert.Equal(0, TrayInfo.GetMatchFlagCount(2));
        }
    }
}
