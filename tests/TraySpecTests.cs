/*
 * Tests TraySpec's channel layout, mapping and storage, and the ShowModeCls settings. The stored
 * Device spec has six groups of four channels, 24 in all. ReadBack loads a fresh spec of the same
 * name through SetTraySpec(spec) to show what was stored. ShowModes places a 2 x 3 grid in all
 * eight fill orders, once as groups and once as channels. ToShowMode parses the
 * name|mode|rows|cols|count text that ToString writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SynoLix.Tests
{
    /// <summary>
    /// Jobs 11 and 12: the tray spec model and the display-mode settings.
    /// </summary>
    public class TraySpecTests
    {
        public TraySpecTests()
        {
            Plant.Fresh();
        }

        /// <summary>A spec read again from the stored rows, as another part of the plant reads it.</summary>
        static TraySpec ReadBack(TraySpec spec)
        {
            // Only the name is copied; everything else comes from SetTraySpec.
            TraySpec t_Copy = new TraySpec() { mName = spec.mName };
            t_Copy.SetTraySpec(spec);
            return t_Copy;
        }

        [Fact]
        public void Job11_TraySpec_MapsEnablesAndSavesChannels()
        {
            TraySpec t_Spec = TraySpec.InitTraySpecList("Device").Single();
            Assert.Equal(new[] { 6, 4, 24, 24 }, new[] { t_Spec.mGroupCount, t_Spec.mChannelCountInGroup, t_Spec.mTotalCount, t_Spec.mPowerChannelCount });

            // Channels 1 and 3 swap power channels; an empty string means the mapping was
            // accepted.
            Assert.Equal("", t_Spec.SetCellMapping(1, 3));
            Assert.Equal("", t_Spec.SetCellMapping(3, 1));
            t_Spec.SetCellEnable(4, 0);
            Assert.Equal(3, t_Spec.GetMappingChannelIndex(1));
            Assert.Equal(2, t_Spec.GetChannelIndex(1));
            Assert.Equal(-1, t_Spec.GetChannelIndex(99));

            // The enable is stored at once; the mapping only with Save.
            TraySpec t_Before = ReadBack(t_Spec);
            Assert.Equal(0, t_Before.mCellEnable[4]);
            Assert.Equal(1, t_Before.GetMappingChannelIndex(1));

            // The new power channel count is set only in memory; Save stores it.
            t_Spec.mPowerChannelCount = 30;
            t_Spec.Save();
            TraySpec t_After = ReadBack(t_Spec);
            Assert.Equal(new[] { 3, 2, 1 }, new[] { 1, 2, 3 }.Select(t_After.GetMappingChannelIndex).ToArray());
            Assert.Equal(0, t_After.mCellEnable[4]);
            Assert.Equal(t_After.mCellIndex, t_After.mCellMappingIndex);
            Assert.Equal(t_After.mCellIndexList, t_After.mCellMappingIndexList);
            // Clearing the static list makes InitTraySpecList build it again, so the 30 seen next
            // comes from storage.
            Plant.SetStatic(typeof(TraySpec), "mDeviceSpecList", null);
            Assert.Equal(30, TraySpec.InitTraySpecList("Device").Single().mPowerChannelCount);

            // A spec with no stored channel rows is saved with its channels numbered from 1.
            TraySpec t_New = new TraySpec() { mName = "NEW-SPEC" };
            // A 1 x 2 grid of groups, each 1 x 3 channels, gives 6 channels.
            t_New.SetTraySpec(new ShowModeCls("GroupMode", ChannelShowMode.LRTB, 1, 2), new ShowModeCls("ChannelMode", ChannelShowMode.LRTB, 1, 3));
            // Channel 6 goes on power channel 1; after the save, mSetCellIndex counts 1 to 6.
            t_New.SetCellMapping(6, 1);
            t_New.Save();
            TraySpec t_NewBack = ReadBack(t_New);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, t_NewBack.mSetCellIndex);
            Assert.Equal(1, t_NewBack.GetMappingChannelIndex(6));

            // 2 x 2 groups of 2 x 3 channels give 4 groups of 6 channels, 24 in total, shown as a
            // 4 x 6 grid (2*2 rows by 2*3 columns).
            t_Spec.SetTraySpec(new ShowModeCls("GroupMode", ChannelShowMode.LRTB, 2, 2), new ShowModeCls("ChannelMode", ChannelShowMode.LRTB, 2, 3));
            Assert.Equal(new[] { 4, 6, 24, 4, 6 }, new[] { t_Spec.mGroupCount, t_Spec.mChannelCountInGroup, t_Spec.mTotalCount, t_Spec.mDisplayMode.mRows, t_Spec.mDisplayMode.mCols });
        }

        [Fact]
        public void SetCellMapping_RefusesChannelsAndMappingsOutOfRange()
        {
            TraySpec t_Spec = TraySpec.InitTraySpecList("Device").Single();

            // Both the channel and the mapped number must lie in 1 to mTotalCount, which is 24
            // here. 0 and 25 are refused with a message that names the number.
            Assert.Equal("第[0]通道不存在！", t_Spec.SetCellMapping(0, 1));
            Assert.Equal("第[25]通道不存在！", t_Spec.SetCellMapping(25, 1));
            Assert.Equal("设定的映射通道[0]不存在！", t_Spec.SetCellMapping(1, 0));
            Assert.Equal("设定的映射通道[25]不存在！", t_Spec.SetCellMapping(1, 25));
            // None of the refused calls changed the mapping: it still runs 1 to 24.
            Assert.Equal(Enumerable.Range(1, 24).ToArray(), t_Spec.mSetCellMappingIndex);
            Assert.Equal("", t_Spec.SetCellMapping(24, 24));
        }

        /// <summary>
        /// Where the six places of a 2 x 3 grid go in each show mode, as [row, col] in order.
        /// </summary>
        static readonly Dictionary<ChannelShowMode, string> mPlaces = new Dictionary<ChannelShowMode, string>()
        {
            { ChannelShowMode.LRTB, "00 01 02 10 11 12" },
            { ChannelShowMode.RLTB, "02 01 00 12 11 10" },
            { ChannelShowMode.LRBT, "10 11 12 00 01 02" },
            { ChannelShowMode.RLBT, "12 11 10 02 01 00" },
            { ChannelShowMode.TBLR, "00 10 01 11 02 12" },
            { ChannelShowMode.TBRL, "02 12 01 11 00 10" },
            { ChannelShowMode.BTLR, "10 00 11 01 12 02" },
            { ChannelShowMode.BTRL, "12 02 11 01 10 00" },
        };

        static string Places(TraySpec spec)
        {
            // Writes each place's [row, col] as two digits, the same form the mPlaces strings use.
            return string.Join(" ", spec.mCellIndexList.Select(obj => obj[0] + "" + obj[1]));
        }

        [Fact]
        public void ShowModes_PlaceGroupsAndChannelsInTheirEightOrders()
        {
            TraySpec.InitTraySpecList("Device");
            TraySpec t_Spec = new TraySpec() { mName = "LAYOUT-TEST" };
            foreach (KeyValuePair<ChannelShowMode, string> t_Mode in mPlaces)
            {
                // Group order is tested with 1 x 1 channels, and channel order with 1 x 1 groups,
                // so one grid alone decides the places.
                t_Spec.SetTraySpec(new ShowModeCls("GroupMode", t_Mode.Key, 2, 3), new ShowModeCls("ChannelMode", ChannelShowMode.LRTB, 1, 1));
                Assert.Equal(t_Mode.Value, Places(t_Spec));
                t_Spec.SetTraySpec(new ShowModeCls("GroupMode", ChannelShowMode.LRTB, 1, 1), new ShowModeCls("ChannelMode", t_Mode.Key, 2, 3));
                Assert.Equal(t_Mode.Value, Places(t_Spec));
            }

            // Groups of 1x2 in a 2x1 grid filled bottom-up, channels right to left: channel 1 is at
            // the bottom right; the index counts down the columns of the whole 2x2 grid.
            t_Spec.SetTraySpec(new ShowModeCls("GroupMode", ChannelShowMode.BTLR, 2, 1), new ShowModeCls("ChannelMode", ChannelShowMode.RLTB, 1, 2));
            // Groups go bottom-up, so group 1 is on row 1; within it, channel 1 is on the right.
            // The places are ch1 11, ch2 10, ch3 01, ch4 00. As column-major indices (col*2 + row)
            // these give 3, 1, 2, 0.
            Assert.Equal("11 10 01 00", Places(t_Spec));
            Assert.Equal(new[] { 3, 1, 2, 0 }, t_Spec.mCellIndex);
        }

        [Fact]
        public void Job12_ShowMode_SavedModeIsReadBackByName()
        {
            // Each mode is saved under its own name, so reading TrayMode is not affected by the
            // GroupMode save.
            new ShowModeCls("TrayMode", ChannelShowMode.BTRL, 3, 5).SaveConfig();
            new ShowModeCls("GroupMode", ChannelShowMode.TBLR, 4, 1).SaveConfig();

            ShowModeCls t_Back = new ShowModeCls("TrayMode");
            Assert.Equal(new object[] { ChannelShowMode.BTRL, 3, 5, 15 }, new object[] { t_Back.mShowMode, t_Back.mRows, t_Back.mCols, t_Back.mCount });

            // ChannelMode was never saved, so the defaults come back: LRTB, 8 rows, 2 columns and
            // count 16.
            ShowModeCls t_Missing = new ShowModeCls("ChannelMode");
            Assert.Equal(new object[] { ChannelShowMode.LRTB, 8, 2, 16 }, new object[] { t_Missing.mShowMode, t_Missing.mRows, t_Missing.mCols, t_Missing.mCount });
        }

        [Fact]
        public void ToShowMode_ReadsItsOwnNameOnlyAndStopsAtABadField()
        {
            // The count of 14 is given explicitly and is kept, rather than rows*cols, which would
            // be 15.
            ShowModeCls t_Saved = new ShowModeCls("TrayMode", ChannelShowMode.TBRL, 3, 5, 14);
            ShowModeCls t_Mode = new ShowModeCls("TrayMode", ChannelShowMode.LRTB, 1, 1);

            t_Mode.ToShowMode(t_Saved.ToString());
            Assert.Equal("TrayMode|5|3|5|14", t_Mode.ToString());

            // A line for another name and a line with only four fields are both ignored.
            t_Mode.ToShowMode("GroupMode|1|9|9|81");
            t_Mode.ToShowMode("TrayMode|1|9|9");
            Assert.Equal("TrayMode|5|3|5|14", t_Mode.ToString());

            // Fields are read in order and reading stops at the first bad one. Mode 7 is taken,
            // the text x stops it, and rows, cols and count stay 3, 5 and 14.
            t_Mode.ToShowMode("TrayMode|7|x|9|81");
            Assert.Equal("TrayMode|7|3|5|14", t_Mode.ToString());

            // Rows, cols and count below 1 are raised to 1.
            t_Mode.ToShowMode("TrayMode|0|0|-2|0");
            Assert.Equal("TrayMode|0|1|1|1", t_Mode.ToString());
        }
    }
}
