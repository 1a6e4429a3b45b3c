/*
 * Checks the cell data helpers against fixed inputs. CellInfo and CellEndData are filled from
 * caption and value arrays, from a DataTable row and from a tray. The show-mode texts must convert
 * both ways, and step data is taken from headers that carry a step number. Each test starts from
 * Plant.Fresh, so the caches and data folders are empty.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace SynoLix.Tests
{
    /// <summary>
    /// Job 19: the cell data helpers and the show-mode texts.
    /// </summary>
    public class CellDataTests
    {
        public CellDataTests()
        {
            // The reload of device types inside Fresh is what TraySpec.InitTraySpecList at 615
            // builds its specs from.
            Plant.Fresh();
        }

        [Fact]
        public void Job19_CellHelpers_FillCellsByCaptionRowAndTray()
        {
            CellInfo t_Cell = new CellInfo();
            t_Cell.SetData(new[] { "电芯条码", "批次号", "等级名", "容量1" }, new[] { "C9", "L9", null, "1.5" });
            Assert.Equal(new[] { "C9", "L9", null }, new[] { t_Cell["BatCode"].mValue, t_Cell["LotID"].mValue, t_Cell["GradeName"].mValue });
            // The indexer returns null for an item the cell does not carry, so CellInfo has no
            // Capacity1 item and the fourth caption finds nothing.
            Assert.Null(t_Cell["Capacity1"]);

            DataTable t_Table = new DataTable();
            t_Table.Columns.Add("BatCode");
            t_Table.Columns.Add("Capacity1");
            t_Table.Rows.Add("C10", "2.5");
            // This overload matches by column name, so BatCode is overwritten from "C9" to "C10".
            t_Cell.SetData(t_Table.Columns, t_Table.Rows[0]);
            CellEndData t_Data = new CellEndData();
            t_Data.SetData(t_Table.Columns, t_Table.Rows[0]);
            // Capacity2 is an item of CellEndData with no column in the row, so its value stays
            // null.
            Assert.Equal(new[] { "C10", "2.5", null }, new[] { t_Cell["BatCode"].mValue, t_Data["Capacity1"].mValue, t_Data["Capacity2"].mValue });

            // InitData copies the tray's fields, and TrayCode lands under the DeviceCode item.
            TrayInfo t_Tray = new TrayInfo(TraySpec.InitTraySpecList("Device")[0]) { TrayCode = "T09", LotID = "L10", DevAddr = "D10", ProcessName = "分容", FlowName = "F10" };
            t_Cell.InitData(t_Tray);
            Assert.Equal(new[] { "T09", "L10", "D10", "分容", "F10" }, new[] { "DeviceCode", "LotID", "DevAddr", "ProcessName", "FlowName" }.Select(obj => t_Cell[obj].mValue).ToArray());

            foreach (ChannelShowMode t_Mode in Enum.GetValues(typeof(ChannelShowMode)))
            {
                Assert.Equal(t_Mode, EnumChannelShowMode.GetChannelShowMode(EnumChannelShowMode.ChannelShowModeStr(t_Mode)));
            }
            Assert.Equal(ChannelShowMode.LRTB, EnumChannelShowMode.GetChannelShowMode("上->下"));
        }

        [Fact]
        public void CellStepData_ReadsTheStepFromNameXNHeaders()
        {
            // With step 2, only "(CC-2)" headers count. The capacity column belongs to step 3, and
            // the current column has no step suffix, so Capacity and EndCurrent stay 0.
            string[] t_Names = { "开始电压(CC-2)", "结束电压(CC-2)", "结束容量(CC-3)", "结束电流", "备注(CC-2)" };
            string[] t_Values = { "3.1", "4.2", "1500", "0.5", "x" };

            CellStepData t_Step = new CellStepData();
            t_Step.SetData(t_Names, t_Values, 2);
            Assert.Equal(new object[] { 2, 3.1f, 4.2f, 0f, 0f }, new object[] { t_Step.StepNo, t_Step.StartVoltage, t_Step.EndVoltage, t_Step.Capacity, t_Step.EndCurrent });

            // One uploaded row carries the columns of steps 2 and 3; each upload takes its own step's.
            CellStepDataList t_List = new CellStepDataList();
            string[] t_Row = { "结束电压(CC-2)", "结束容量(CC-2)", "结束电压(CC-3)", "结束容量(CC-3)" };
            t_List.SetData(t_Row, new[] { "4.1", "1400", "3.9", "1500" }, 2);
            t_List.SetData(t_Row, new[] { "4.2", "1410", "3.8", "1510" }, 3);
            // A third upload for step 2 updates that step's entry: EndVoltage becomes 4.15, and
            // the empty capacity keeps 1400, so the list still holds one entry per step.
            t_List.SetData(t_Row, new[] { "4.15", "", "", "" }, 2);
            Assert.Equal(new[] { "2:4.15:1400", "3:3.8:1510" }, t_List.StepDataList.Select(obj => obj.StepNo + ":" + obj.EndVoltage + ":" + obj.Capacity).ToArray());
        }
    }
}
