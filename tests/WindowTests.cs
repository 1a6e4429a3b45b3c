/*
 * Drives FormDeviceSpecSetting as a user would, through Plant helpers that open the window, enter
 * text, pick context-menu entries on channel labels and collect the message texts shown during an
 * action. Each channel label holds its channel number in Tag and shows that channel with its
 * mapped power channel. Mappings reads the mapped numbers back, and Identity(n) builds 01 to n to
 * compare against them. StoreSwappedMapping puts a stored mapping in place before the window
 * opens. StoredSpec rereads storage after a save. Tests that hook TraySpec's static events remove
 * their handlers in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUASARA_03_UserManagement;
using Xunit;

namespace SynoLix.Tests
{
    /// <summary>
    /// Jobs 1 to 8: the settings window and its channel-mapping dialog, as a user drives them.
    /// </summary>
    public class WindowTests
    {
        public WindowTests()
        {
            Plant.Fresh();
        }

        static string[] Mappings(Form form)
        {
            return Plant.ChannelLabels(form).Select(Plant.Mapping).ToArray();
        }

        static string[] Identity(int count)
        {
            // Two-digit numbers: Identity(3) gives 01, 02, 03, the form in which labels show
            // mapped channels.
            return Enumerable.Range(1, count).Select(obj => obj.ToString("00")).ToArray();
        }

        /// <summary>Stores channel 1 on power channel 2 and channel 2 on power channel 1.</summary>
        static void StoreSwappedMapping()
        {
            TraySpec t_Spec = TraySpec.InitTraySpecList("Device")[0];
            t_Spec.SetCellMapping(1, 2);
            t_Spec.SetCellMapping(2, 1);
            // Save is needed so that a window opened afterwards sees the swap, not just this
            // object in memory.
            t_Spec.Save();
        }

        static TraySpec StoredSpec()
        {
            // Clearing the cached static list makes InitTraySpecList read the spec again, so the
            // result shows what was stored, not the object the window edited.
            Plant.SetStatic(typeof(TraySpec), "mDeviceSpecList", null);
            return TraySpec.InitTraySpecList("Device")[0];
        }

        [Fact]
        public void Job1_OpenWindow_ListsTheSeededSpec()
        {
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(false))
            {
                TreeNode t_Root = Plant.Find<TreeView>(t_Form, "tvDeviceTypeList").Nodes["Root"];
                Assert.Equal("设备类型规格列表", t_Root.Text);
                Assert.Equal(new[] { "GYE-8024-120A" }, t_Root.Nodes.Cast<TreeNode>().Select(obj => obj.Text).ToArray());
            }
        }

        [Fact]
        public void Job2_ShowSpec_FillsTheFieldsAndDrawsOneLabelPerChannel()
        {
            // The enable is set before the window opens. Channel 4 (label index 3, Tag 4) should
            // show gray and every other label green.
            TraySpec.InitTraySpecList("Device")[0].SetCellEnable(3, 0);
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
            {
                Assert.Equal("左->右,上->下", Plant.Find<ComboBox>(t_Form, "cmbGroupMode").Text);
                string[] t_Boxes = { "txtGroupRows", "txtGroupCols", "txtChannelInGroupRows", "txtChannelInGroupCols", "txtTotalCount", "txtTotalRows", "txtTotalCols", "txtRealChannelCount" };
                // Six groups of 1 x 4 channels give 6 rows by 4 columns, 24 channels and 24 power
                // channels.
                Assert.Equal(new[] { "6", "1", "1", "4", "24", "6", "4", "24" }, t_Boxes.Select(obj => Plant.Find<TextBox>(t_Form, obj).Text).ToArray());

                List<Label> t_Labels = Plant.ChannelLabels(t_Form);
                Assert.Equal(24, t_Labels.Count);
                Assert.Equal("通道：01\r\n\r\n映射：01", t_Labels[0].Text);
                Assert.Equal(Identity(24), Mappings(t_Form));
                Assert.Equal(Color.LightGray, t_Labels[3].BackColor);
                Assert.All(t_Labels.Where(obj => (int)obj.Tag != 4), obj => Assert.Equal(Color.LightGreen, obj.BackColor));
                // Six groups of 1x4 stacked: channel 5 starts the second row, under channel 1.
                Assert.Equal(t_Labels[0].Left, t_Labels[4].Left);
                Assert.True(t_Labels[4].Top > t_Labels[0].Top);
                Assert.Equal(t_Labels[0].Top, t_Labels[3].Top);
            }
        }

        [Fact]
        public void Job3_ReLayout_RedrawsAndACountBelowOneOrNonIntegerOnlyWarns()
        {
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
            {
                // 3 x 2 groups of 1 x 4 channels give total rows 3*1 = 3, total columns 2*4 = 8
                // and a count of 24.
                Plant.Enter(t_Form, "txtGroupRows", "3");
                Plant.Enter(t_Form, "txtGroupCols", "2");
                Assert.Equal("3", Plant.Find<TextBox>(t_Form, "txtTotalRows").Text);
                Assert.Equal("8", Plant.Find<TextBox>(t_Form, "txtTotalCols").Text);
                Assert.Equal("24", Plant.Find<TextBox>(t_Form, "txtTotalCount").Text);
                Dictionary<int, Point> t_Drawn = Plant.ChannelLabels(t_Form).ToDictionary(obj => (int)obj.Tag, obj => obj.Location);

                List<string> t_Messages = Plant.Answering(() =>
                {
                    // Only three messages come back, so setting Text directly on the column box
                    // raises no warning. After the entries the layout is still the 3 x 2 one, with
                    // 8 total columns and the labels where they were.
                    Plant.Enter(t_Form, "txtChannelInGroupCols", "-1");
                    Plant.Enter(t_Form, "txtGroupRows", "abc");
                    Plant.Enter(t_Form, "txtGroupRows", "0");
                    Plant.Find<TextBox>(t_Form, "txtGroupCols").Text = "0";
                    Plant.Enter(t_Form, "txtGroupRows", "3");
                });

                Assert.Equal(new[] { "分组内通道列数小于1！", "分组行数不是整数！", "分组行数小于1！" }, t_Messages);
                Assert.Equal("8", Plant.Find<TextBox>(t_Form, "txtTotalCols").Text);
                Assert.Equal(t_Drawn, Plant.ChannelLabels(t_Form).ToDictionary(obj => (int)obj.Tag, obj => obj.Location));
                Assert.Equal(Identity(24), Mappings(t_Form));
            }
        }

        [Fact]
        public void Job4_MapOneChannel_ThroughTheDialogWhichStaysOpenOnMistakes()
        {
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
            {
                Label t_Channel3 = Plant.ChannelLabels(t_Form)[2];
                // Plant.Type answers the dialog in turn. "abc" is not a number and 25 is past the
                // 24 channels, so the dialog stays open; 7 is accepted.
                List<string> t_Messages = Plant.Answering(() => Assert.True(Plant.PickMenu(t_Channel3, "设置映射通道")),
                    Plant.Type("txtMappingChannelNo", "abc", "btnOK"),
                    Plant.Type("txtMappingChannelNo", "25", "btnOK"),
                    Plant.Type("txtMappingChannelNo", "7", "btnOK"));

                Assert.Equal(new[] { "设定的映射通道不正确：不是数字！", "设定的映射通道[25]不存在！" }, t_Messages);
                Assert.Equal("通道：03\r\n\r\n映射：07", t_Channel3.Text);
            }
        }

        [Fact]
        public void Job5_ResetAllMappings_MapsEachChannelToItsOwnPowerChannel()
        {
            StoreSwappedMapping();
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
            {
                // The stored swap shows on screen: channel 1 maps to power channel 2.
                Assert.Equal("02", Mappings(t_Form)[0]);

                Assert.True(Plant.PickMenu(Plant.ChannelLabels(t_Form)[0], "重置所有映射通道"));

                Assert.Equal(Identity(24), Mappings(t_Form));
            }
        }

        [Fact]
        public void Job6_Save_StoresTheSpecAndAnnouncesIt()
        {
            int t_Announced = 0;
            TraySpec.delTraySpecChange t_Listener = () => t_Announced++;
            TraySpec.eventTraySpecChanged += t_Listener;
            try
            {
                using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
                {
                    Plant.Enter(t_Form, "txtGroupRows", "3");
                    Plant.Enter(t_Form, "txtGroupCols", "2");
                    // One successful save shows one message and raises eventTraySpecChanged
                    // exactly once.
                    List<string> t_Messages = Plant.Answering(() => Plant.Find<Button>(t_Form, "btnOK").PerformClick());

                    Assert.Equal(new[] { "设备通道规格修改完成！" }, t_Messages);
                    Assert.Equal(1, t_Announced);
                    // The static spec list already holds the new rows before the window closes.
                    Assert.Equal(3, TraySpec.DeviceSpecList[0].mGroupMode.mRows);
                }
                TraySpec t_Stored = StoredSpec();
                Assert.Equal(new[] { 3, 2, 24 }, new[] { t_Stored.mGroupMode.mRows, t_Stored.mGroupMode.mCols, t_Stored.mTotalCount });
                // Saving from the window keeps the mapping at 1 to 24.
                Assert.Equal(Enumerable.Range(1, 24).ToArray(), t_Stored.mSetCellMappingIndex);
            }
            finally
            {
                TraySpec.eventTraySpecChanged -= t_Listener;
            }
        }

        [Fact]
        public void Save_IsRefusedWithoutRightUnmappedOrSharedChannelsOrWhenNotAllowed()
        {
            int t_Announced = 0;
            TraySpec.delTraySpecChange t_Listener = () => t_Announced++;
            TraySpec.delCheckAllowTraySpecChange t_Refusal = () => "设备运行中，不能修改！";
            TraySpec.eventTraySpecChanged += t_Listener;
            try
            {
                using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
                {
                    Button t_OK = Plant.Find<Button>(t_Form, "btnOK");
                    Plant.Enter(t_Form, "txtGroupRows", "3");
                    Plant.Enter(t_Form, "txtGroupCols", "2");

                    // A user without the right is refused by name; the operator is put back for
                    // the steps that follow.
                    UserManageCls.mUserLoginInfo.logedUser = Plant.UserWithout();
                    Assert.Equal(new[] { "当前登录的用户[访客]无通道设置权限" }, Plant.Answering(t_OK.PerformClick));
                    UserManageCls.mUserLoginInfo.logedUser = Plant.Operator;

                    // 4 x 2 groups of 1 x 4 make 32 channels; the refusal names channel 25, the
                    // first one past the 24 mapped ones.
                    Plant.Enter(t_Form, "txtGroupRows", "4");
                    Assert.Equal(new[] { "映射通道设置错误：第[25]通道未设置映射的电源通道号！" }, Plant.Answering(t_OK.PerformClick));

                    Plant.Enter(t_Form, "txtGroupRows", "3");
                    // Mapping channel 2 to power channel 1 puts two channels on power channel 1,
                    // and both are named in the refusal.
                    Plant.Answering(() => Plant.PickMenu(Plant.ChannelLabels(t_Form)[1], "设置映射通道"), Plant.Type("txtMappingChannelNo", "1", "btnOK"));
                    Assert.Equal(new[] { "映射通道设置错误：第[1]通道和第[2]通道映射的电源通道号[1]相同！" }, Plant.Answering(t_OK.PerformClick));

                    // With the mapping reset, the only refusal left comes from the
                    // eventAllowTraySpecChange handler, whose returned text is shown.
                    Plant.PickMenu(Plant.ChannelLabels(t_Form)[0], "重置所有映射通道");
                    TraySpec.eventAllowTraySpecChange += t_Refusal;
                    Assert.Equal(new[] { "设备运行中，不能修改！" }, Plant.Answering(t_OK.PerformClick));
                }
                // No refused save raised eventTraySpecChanged, and the stored group rows are still
                // 6.
                Assert.Equal(0, t_Announced);
                Assert.Equal(6, StoredSpec().mGroupMode.mRows);
            }
            finally
            {
                TraySpec.eventTraySpecChanged -= t_Listener;
                TraySpec.eventAllowTraySpecChange -= t_Refusal;
            }
        }

        [Fact]
        public void Job7_Cancel_ShowsTheSelectedSpecAsStoredAgain()
        {
            StoreSwappedMapping();
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
            {
                Dictionary<int, Point> t_Stored = Plant.ChannelLabels(t_Form).ToDictionary(obj => (int)obj.Tag, obj => obj.Location);
                Plant.PickMenu(Plant.ChannelLabels(t_Form)[0], "重置所有映射通道");
                Plant.Enter(t_Form, "txtGroupRows", "3");
                Plant.Enter(t_Form, "txtGroupCols", "2");

                // Cancel reloads the selected spec: rows, columns, the swapped mapping and the
                // label places all come back.
                Plant.Find<Button>(t_Form, "btnCancel").PerformClick();

                Assert.Equal("6", Plant.Find<TextBox>(t_Form, "txtGroupRows").Text);
                Assert.Equal("1", Plant.Find<TextBox>(t_Form, "txtGroupCols").Text);
                Assert.Equal("4", Plant.Find<TextBox>(t_Form, "txtTotalCols").Text);
                Assert.Equal(new[] { "02", "01", "03" }, Mappings(t_Form).Take(3).ToArray());
                Assert.Equal(t_Stored, Plant.ChannelLabels(t_Form).ToDictionary(obj => (int)obj.Tag, obj => obj.Location));
            }
        }

        [Fact]
        public void Job8_Rights_OnlyTheChannelSettingRightEnablesEditing()
        {
            string[] t_Editing = { "gbGroup", "gbChannelInGroup", "gbDeviceType", "btnOK", "btnCancel" };
            using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
            {
                // With the login in place at the start of the test, every editing control is
                // enabled.
                Assert.All(t_Editing, obj => Assert.True(Plant.Find<Control>(t_Form, obj).Enabled));
            }
            // A user without the right and no user at all both lose editing. The spec list stays
            // usable, but the mapping menu entry cannot be picked.
            foreach (User t_User in new[] { Plant.UserWithout(), null })
            {
                UserManageCls.mUserLoginInfo.logedUser = t_User;
                using (FormDeviceSpecSetting t_Form = Plant.OpenWindow(true))
                {
                    Assert.True(Plant.Find<Control>(t_Form, "gbDeviceSpecList").Enabled);
                    Assert.All(t_Editing, obj => Assert.False(Plant.Find<Control>(t_Form, obj).Enabled));
                    Assert.False(Plant.PickMenu(Plant.ChannelLabels(t_Form)[0], "设置映射通道"));
                }
            }
        }
    }
}
