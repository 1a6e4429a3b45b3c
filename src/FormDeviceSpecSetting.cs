/*
 * Lets a user pick a device tray spec from a tree, edit its group and in-group channel layout and
 * per-channel mappings, and save it. Clicking a node fills the edit boxes from the stored spec and
 * makes a deep clone, mEditDeviceSpec. Every edit, whether Enter in a box or the label context
 * menu, changes only that clone. InitLblList redraws the channel map from the boxes into a
 * reusable pool of labels on the right panel. OK checks the clone's mappings and the global change
 * permission, then saves it and hands it to the selected spec, while Cancel clones the selected
 * spec again; which controls are enabled follows the logged-in user's rights, tracked through a
 * static event that the form joins on Load and leaves on close.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using QUASARA_03_UserManagement;
using QUASARA_07_CustomControl;

namespace SynoLix
{
    public partial class FormDeviceSpecSetting : Form
    {
        /// <summary>
        /// Specs loaded for the "Device" kind. The click handler indexes this list by tree node
        /// position, while node captions come from TraySpec.DeviceSpecList, so the two lists must
        /// be in the same order.
        /// </summary>
        List<TraySpec> mDevSpecList;

        /// <summary>
        /// The spec chosen in the tree, as stored. It is null until a child node is clicked and is
        /// changed only in BtnOK_Click.
        /// </summary>
        TraySpec mSelectedDeviceSpec;
        /// <summary>
        /// Deep clone of mSelectedDeviceSpec that all edits go to. It is replaced on every node
        /// click and on Cancel, so unsaved changes are lost at those points.
        /// </summary>
        TraySpec mEditDeviceSpec;

        public FormDeviceSpecSetting()
        {
            InitializeComponent();

            UIStyle.UIStyle_Setting(this);

            this.Load += FormDeviceSpecSetting_Load;
            // The user-change event is static, so without this unsubscribe the closed form would
            // stay referenced and keep receiving callbacks.
            this.FormClosed += (obj, args) => UserManageCls.eventLogedUserChanged -= UserManageCls_eventLogedUserChanged;

            // Builds the tree, combo items and context menu and wires all handlers once; running
            // it again would subscribe the same handlers a second time.
            InitControls();
        }

        private void FormDeviceSpecSetting_Load(object sender, EventArgs e)
        {
            // Applies the current user's rights first, because the event fires only on later
            // changes; a null user leaves the form locked.
            UserManageCls_eventLogedUserChanged(UserManageCls.mUserLoginInfo.logedUser);

            UserManageCls.eventLogedUserChanged += UserManageCls_eventLogedUserChanged;
        }

        /// <summary>
        /// Resets to the locked state, in which only the spec tree is usable. It then unlocks every
        /// group, both buttons and the grid only if the user's authority list holds a non-null
        /// entry named SystemSetChannel.
        /// </summary>
        void UserManageCls_eventLogedUserChanged(User logedUser)
        {
            gbDeviceSpecList.Enabled = true;
            gbChannelInGroup.Enabled = false;
            gbDeviceType.Enabled = false;
            gbGroup.Enabled = false;

            btnOK.Enabled = false;
            btnCancel.Enabled = false;

            dgvChannelDataGrid.Enabled = false;

            if (logedUser == null)
            {
                return;
            }
            if (logedUser.UserAuthority.AuthorityDetailList.Exists(obj => obj != null && obj.AuthorName == "SystemSetChannel"))
            {
                gbChannelInGroup.Enabled = true;
                gbDeviceSpecList.Enabled = true;
                gbDeviceType.Enabled = true;
                gbGroup.Enabled = true;

                btnOK.Enabled = true;
                btnCancel.Enabled = true;
                dgvChannelDataGrid.Enabled = true;
            }
        }

        private void InitControls()
        {
            mDevSpecList = TraySpec.InitTraySpecList("Device");

            tvDeviceTypeList.Nodes.Clear();
            // The root is keyed "Root", and TvDeviceTypeList_NodeMouseClick uses that key to
            // ignore clicks on it.
            tvDeviceTypeList.Nodes.Add("Root", "设备类型规格列表");
            TreeNode tRootNode = tvDeviceTypeList.Nodes["Root"];

            for (int i = 0; i < TraySpec.DeviceSpecList.Count; i++)
            {
                TreeNode tNode = new TreeNode();
                tNode.Name = "DevSpec_" + i;
                tNode.Text = TraySpec.DeviceSpecList[i].mName;
                // Children are added in list order, so e.Node.Index equals i for each child; the
                // click handler uses that index, not this Tag.
                tNode.Tag = i;
                tRootNode.Nodes.Add(tNode);
            }

            tRootNode.Expand();
            tvDeviceTypeList.HideSelection = false;
            // OwnerDrawText sends drawing through TvDeviceTypeList_DrawNode, and HideSelection
            // false keeps the selected node painted when the tree loses focus.
            tvDeviceTypeList.DrawMode = TreeViewDrawMode.OwnerDrawText;
            tvDeviceTypeList.NodeMouseClick += TvDeviceTypeList_NodeMouseClick;
            tvDeviceTypeList.DrawNode += TvDeviceTypeList_DrawNode;


            cmbGroupMode.Items.Clear();
            cmbChannelInGroupMode.Items.Clear();

            // Both combos list every ChannelShowMode in enum order by display string; InitLblList
            // maps the chosen caption back with GetChannelShowMode.
            foreach (ChannelShowMode t_Mode in Enum.GetValues(typeof(ChannelShowMode)))
            {
                cmbGroupMode.Items.Add(EnumChannelShowMode.ChannelShowModeStr(t_Mode));
                cmbChannelInGroupMode.Items.Add(EnumChannelShowMode.ChannelShowModeStr(t_Mode));
            }

            mDGV_MenuStrip.Items.Clear();
            // MenuStrip_Click tells the two items apart by comparing the sender's text with these
            // captions, so a caption change must be made in both places.
            mDGV_MenuStrip.Items.Add("设置映射通道", null, MenuStrip_Click);
            mDGV_MenuStrip.Items.Add("重置所有映射通道", null, MenuStrip_Click);
            mDGV_MenuStrip.Opening += mDGV_MenuStrip_Opening;

            txtGroupCols.KeyDown += TxtGroupCols_KeyDown;
            txtGroupRows.KeyDown += TxtGroupRows_KeyDown;
            txtChannelInGroupCols.KeyDown += TxtChannelInGroupCols_KeyDown;
            txtChannelInGroupRows.KeyDown += TxtChannelInGroupRows_KeyDown;
            // Each box acts only on Enter, so typing alone does not redraw the channel map.
            txtRealChannelCount.KeyDown += TxtRealChannelCount_KeyDown;

            btnOK.Click += BtnOK_Click;
            btnCancel.Click += BtnCancel_Click;
        }

        /// <summary>
        /// Pool of channel labels on Panel2, indexed by channel number minus 1. It only grows, and
        /// surplus labels are hidden rather than removed.
        /// </summary>
        private List<Label> mLblLists = new List<Label>();
        /// <summary>
        /// A single context menu shared by every channel label; its Opening handler finds out which
        /// label opened it.
        /// </summary>
        private ContextMenuStrip mDGV_MenuStrip = new ContextMenuStrip();
        /// <summary>
        /// One-based channel number of the label that last opened the menu, read from its Tag; -1
        /// until a menu has opened.
        /// </summary>
        private int mSelectedChannel = -1;

        private void InitLblList()
        {
            // Hides the grid that fills Panel2 so that the labels placed on Panel2 below show
            // instead.
            dgvChannelDataGrid.Visible = false;

            if (mEditDeviceSpec == null)
            {
                return;
            }

            //根据界面上参数设置通道图
            int value = 0;
            int value1 = 0;
            ChannelShowMode t_ShowMode = ChannelShowMode.LRBT;
            ShowModeCls t_GroupMode = null;
            ShowModeCls t_ChannelMode = null;

            // If any of the four row or column boxes is not an integer above 0, the method returns
            // with the previous labels left as they were. The grid hidden above stays hidden.
            if (int.TryParse(txtGroupRows.Text, out value) && value > 0)
            {
                if (int.TryParse(txtGroupCols.Text, out value1) && value1 > 0)
                {
                    t_ShowMode = EnumChannelShowMode.GetChannelShowMode(cmbGroupMode.Text);
                    t_GroupMode = new ShowModeCls("GroupMode", t_ShowMode, value, value1);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (int.TryParse(txtChannelInGroupRows.Text, out value) && value > 0)
            {
                if (int.TryParse(txtChannelInGroupCols.Text, out value1) && value1 > 0)
                {
                    t_ShowMode = EnumChannelShowMode.GetChannelShowMode(cmbChannelInGroupMode.Text);
                    t_ChannelMode = new ShowModeCls("ChannelMode", t_ShowMode, value, value1);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // Applies both modes to the clone before any of its layout values are read below.
            mEditDeviceSpec.SetTraySpec(t_GroupMode, t_ChannelMode);

            txtTotalCols.Text = mEditDeviceSpec.mDisplayMode.mCols.ToString();
            txtTotalRows.Text = mEditDeviceSpec.mDisplayMode.mRows.ToString();
            txtTotalCount.Text = mEditDeviceSpec.mDisplayMode.mCount.ToString();


            //计算用于显示的MASK的长宽
            int t_Width = (splitContainer1.Panel2.Width - 2 * mEditDeviceSpec.mDisplayMode.mCols) / mEditDeviceSpec.mDisplayMode.mCols;
            // Each cell gets an equal share of Panel2 after 2 pixels are reserved per column or
            // row, using integer division: a panel 535 pixels wide with 8 columns gives (535 - 16)
            // / 8 = 64.
            int t_Height = (splitContainer1.Panel2.Height - 2 * mEditDeviceSpec.mDisplayMode.mRows) / mEditDeviceSpec.mDisplayMode.mRows;

            //初始化通过图控件的数量
            if (mLblLists.Count < mEditDeviceSpec.mTotalCount)
            {
                // Pads the pool with null slots up to mTotalCount. The loop below creates labels
                // only for the null slots and resizes the labels already there.
                mLblLists.AddRange(new Label[mEditDeviceSpec.mTotalCount - mLblLists.Count]);

                for (int i = 0; i < mLblLists.Count; i++)
                {
                    if (mLblLists[i] == null)
                    {
                        // Tag holds the one-based channel number that the context menu reads back,
                        // and setting Parent adds the label to Panel2.
                        mLblLists[i] = new Label()
                        {
                            Tag = i + 1,
                            AutoSize = false,
                            Parent = splitContainer1.Panel2,
                            Size = new Size(t_Width, t_Height),
                            Visible = true,
                            BackColor = Color.White,
                            BorderStyle = BorderStyle.FixedSingle
                        };

                        // New labels take their colour from the cell's enable flag: 1 gives green,
                        // any other value gives grey.
                        if (mEditDeviceSpec.mCellEnable[i] == 1)
                        {
                            mLblLists[i].BackColor = Color.LightGreen;
                        }
                        else
                        {
                            mLblLists[i].BackColor = Color.LightGray;
                        }

                        mLblLists[i].ContextMenuStrip = mDGV_MenuStrip;
                    }
                    else
                    {
                        mLblLists[i].Size = new Size(t_Width, t_Height);
                        mLblLists[i].Visible = true;
                    }
                }
            }
            else
            {
                // The pool is already large enough, so the first mTotalCount labels are shown and
                // resized and the rest hidden; going from 48 to 24 channels hides labels 25 to 48.
                for (int i = 0; i < mEditDeviceSpec.mTotalCount; i++)
                {
                    mLblLists[i].Size = new Size(t_Width, t_Height);
                    mLblLists[i].Visible = true;
                }
                for (int i = mEditDeviceSpec.mTotalCount; i < mLblLists.Count; i++)
                {
                    mLblLists[i].Visible = false;
                }
            }

            //设置图控件的内容
            for (int i = 0; i < mEditDeviceSpec.mTotalCount; i++)
            {
                // Each entry is a [row, column] pair in the combined display grid.
                int[] t_DrawIndex = mEditDeviceSpec.mCellIndexList[i];
                int t_Row = t_DrawIndex[0];
                int t_Col = t_DrawIndex[1];

                // Cells outside the display grid are skipped, so their labels keep their old
                // position and text.
                if (t_Row >= mEditDeviceSpec.mDisplayMode.mRows || t_Col >= mEditDeviceSpec.mDisplayMode.mCols)
                {
                    continue;
                }

                int t_ShowIndex = mEditDeviceSpec.mSetCellIndex[i];
                int t_ShowMappingIndex = mEditDeviceSpec.mSetCellMappingIndex[i];

                // Positions start 1 pixel in and step by whole cells, so with 64×96 cells, cell
                // (row 2, column 3) lands at (1 + 3·64, 1 + 2·96) = (193, 193).
                mLblLists[i].Location = new Point(1 + t_Col * t_Width, 1 + t_Row * t_Height);

                // A mapping of 0 or below prints as none. Numbers use two digits, so channel 7
                // shows as 07.
                if (mEditDeviceSpec.mSetCellMappingIndex[i] > 0)
                {
                    mLblLists[i].Text = "通道：" + t_ShowIndex.ToString("00") + "\r\n\r\n映射：" + t_ShowMappingIndex.ToString("00");
                }
                else
                {
                    mLblLists[i].Text = "通道：" + t_ShowIndex.ToString("00") + "\r\n\r\n映射：无";
                }

                // Brings the label colour in line with the enable flag and writes the flag back
                // through SetCellEnable only when the colour had to change. Labels that already
                // match are left alone, and flags other than 0 and 1 change nothing.
                if (mEditDeviceSpec.mCellEnable[i] == 1 && mLblLists[i].BackColor != Color.LightGreen)
                {
                    mEditDeviceSpec.SetCellEnable(i, 1);
                    mLblLists[i].BackColor = Color.LightGreen;
                }
                else if (mEditDeviceSpec.mCellEnable[i] == 0 && mLblLists[i].BackColor != Color.LightGray)
                {
                    mEditDeviceSpec.SetCellEnable(i, 0);
                    mLblLists[i].BackColor = Color.LightGray;
                }
            }
        }

        private void InitDGV_ChannelDataGrid()
        {
            if (mEditDeviceSpec == null)
            {
                return;
            }

            int value = 0;
            int value1 = 0;
            ChannelShowMode t_ShowMode = ChannelShowMode.LRBT;
            ShowModeCls t_GroupMode = null;
            ShowModeCls t_ChannelMode = null;

            if (int.TryParse(txtGroupRows.Text, out value))
            {
                if (int.TryParse(txtGroupCols.Text, out value1))
                {
                    t_ShowMode = EnumChannelShowMode.GetChannelShowMode(cmbGroupMode.Text);
                    t_GroupMode = new ShowModeCls("GroupMode", t_ShowMode, value, value1);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (int.TryParse(txtChannelInGroupRows.Text, out value))
            {
                if (int.TryParse(txtChannelInGroupCols.Text, out value1))
                {
                    t_ShowMode = EnumChannelShowMode.GetChannelShowMode(cmbChannelInGroupMode.Text);
                    t_ChannelMode = new ShowModeCls("ChannelMode", t_ShowMode, value, value1);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            mEditDeviceSpec.SetTraySpec(t_GroupMode, t_ChannelMode);

            txtTotalCols.Text = mEditDeviceSpec.mDisplayMode.mCols.ToString();
            txtTotalRows.Text = mEditDeviceSpec.mDisplayMode.mRows.ToString();
            txtTotalCount.Text = mEditDeviceSpec.mDisplayMode.mCount.ToString();

            dgvChannelDataGrid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvChannelDataGrid.Rows.Clear();
            dgvChannelDataGrid.Columns.Clear();

            dgvChannelDataGrid.ColumnCount = mEditDeviceSpec.mDisplayMode.mCols;
            dgvChannelDataGrid.RowCount = mEditDeviceSpec.mDisplayMode.mRows;

            int t_Width = dgvChannelDataGrid.Width / dgvChannelDataGrid.ColumnCount;
            int t_Height;
            for (int i = 0; i < dgvChannelDataGrid.ColumnCount; i++)
            {
                dgvChannelDataGrid.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            t_Height = dgvChannelDataGrid.Height / dgvChannelDataGrid.RowCount;
            for (int i = 0; i < dgvChannelDataGrid.RowCount; i++)
            {
                dgvChannelDataGrid.Rows[i].Height = t_Height;
            }
            dgvChannelDataGrid.ColumnHeadersVisible = false;
            dgvChannelDataGrid.RowHeadersVisible = false;

            for (int i = 0; i < mEditDeviceSpec.mTotalCount; i++)
            {
                int[] t_DrawIndex = mEditDeviceSpec.mCellIndexList[i];
                int t_Row = t_DrawIndex[0];
                int t_Col = t_DrawIndex[1];

                if (t_Row >= dgvChannelDataGrid.RowCount || t_Col >= dgvChannelDataGrid.ColumnCount)
                {
                    continue;
                }

                dgvChannelDataGrid.Rows[t_Row].Cells[t_Col].Value = i + 1;
            }
        }

        private void mDGV_MenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Without the channel-setting right the menu does not open at all, and
            // mSelectedChannel keeps its last value.
            if (UserManageCls.CheckAuthority(UserLoginInfo.AuthorDetailEnum.设置通道两列) == false)
            {
                e.Cancel = true;
            }
            else
            {
                // SourceControl is the label that was right-clicked. Its Tag, set to i + 1 in
                // InitLblList, becomes mSelectedChannel.
                Label t_lblButton = (sender as ContextMenuStrip).SourceControl as Label;
                int t_Value = 0;
                if (int.TryParse(t_lblButton.Tag.ToString(), out t_Value))
                {
                    mSelectedChannel = t_Value;
                }
            }
        }

        private void MenuStrip_Click(object sender, EventArgs e)
        {
            if (sender.ToString() == "设置映射通道")
            {
                if (mSelectedChannel > 0)
                {
                    // Only the edit clone is passed to the dialog; the stored spec is reached only
                    // through BtnOK_Click.
                    Form_SetMappingChannel t_Form = new Form_SetMappingChannel(mSelectedChannel, mEditDeviceSpec);
                    DialogResult t_Result = t_Form.ShowDialog();
                    t_Form.Dispose();
                    if (t_Result == DialogResult.OK)
                    {
                        // mSelectedChannel is one-based, so slot mSelectedChannel - 1 holds its
                        // mapping and its label. Only this one label is refreshed.
                        if (mEditDeviceSpec.mSetCellMappingIndex[mSelectedChannel - 1] > 0)
                        {
                            mLblLists[mSelectedChannel - 1].Text = "通道：" + mSelectedChannel.ToString("00")
                                + "\r\n\r\n映射：" + mEditDeviceSpec.mSetCellMappingIndex[mSelectedChannel - 1].ToString("00");
                        }
                        else
                        {
                            mLblLists[mSelectedChannel - 1].Text = "通道：" + mSelectedChannel.ToString("00")
                                + "\r\n\r\n映射：无";
                        }
                    }
                }
            }
            else if (sender.ToString() == "重置所有映射通道")
            {
                // Restores the one-to-one mapping, channel n to power channel n, so [3, 1, 2]
                // becomes [1, 2, 3]. There must be a label for every mapping slot.
                for (int i = 0; i < mEditDeviceSpec.mSetCellMappingIndex.Length; i++)
                {
                    mEditDeviceSpec.mSetCellMappingIndex[i] = i + 1;

                    mLblLists[i].Text = "通道：" + (i + 1).ToString("00") + "\r\n\r\n映射：" + mEditDeviceSpec.mSetCellMappingIndex[i].ToString("00");
                }
            }
        }

        private void TvDeviceTypeList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Name == "Root")
            {
                return;
            }
            // The node position selects the spec. The root has already returned above, so Index is
            // the node's position among the root's children.
            mSelectedDeviceSpec = mDevSpecList[e.Node.Index];

            ShowSelectedDeviceSpec();
        }

        /// <summary>
        /// Shows the selected spec as stored and starts a new edit clone of it.
        /// </summary>
        private void ShowSelectedDeviceSpec()
        {
            // Totals are the products of the group and in-group sizes: 2×3 groups of 4×2 channels
            // give 8 rows, 6 columns and 6 × 8 = 48 channels.
            txtTotalCount.Text = (mSelectedDeviceSpec.mGroupMode.mCount * mSelectedDeviceSpec.mChannelMode.mCount).ToString();
            txtTotalRows.Text = (mSelectedDeviceSpec.mGroupMode.mRows * mSelectedDeviceSpec.mChannelMode.mRows).ToString();
            txtTotalCols.Text = (mSelectedDeviceSpec.mGroupMode.mCols * mSelectedDeviceSpec.mChannelMode.mCols).ToString();

            // Setting Text on these combos selects the item that has that caption.
            cmbGroupMode.Text = EnumChannelShowMode.ChannelShowModeStr(mSelectedDeviceSpec.mGroupMode.mShowMode);
            txtGroupRows.Text = mSelectedDeviceSpec.mGroupMode.mRows.ToString();
            txtGroupCols.Text = mSelectedDeviceSpec.mGroupMode.mCols.ToString();

            cmbChannelInGroupMode.Text = EnumChannelShowMode.ChannelShowModeStr(mSelectedDeviceSpec.mChannelMode.mShowMode);
            txtChannelInGroupRows.Text = mSelectedDeviceSpec.mChannelMode.mRows.ToString();
            txtChannelInGroupCols.Text = mSelectedDeviceSpec.mChannelMode.mCols.ToString();

            txtRealChannelCount.Text = mSelectedDeviceSpec.mPowerChannelCount.ToString();

            // The boxes must be filled before InitLblList runs, because it parses them rather than
            // reading the spec.
            mEditDeviceSpec = mSelectedDeviceSpec.DeepClone();

            InitLblList();
        }

        private void TvDeviceTypeList_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // The white fill clears the previous highlight before the node is drawn again.
            e.Graphics.FillRectangle(Brushes.White, e.Node.Bounds);

            // Equality matches only when Selected is the sole state flag; any other combination,
            // such as selected with focus, falls to default drawing.
            if (e.State == TreeNodeStates.Selected)
            {
                e.Graphics.FillRectangle(Brushes.CornflowerBlue, e.Node.Bounds);

                // The text rectangle is 10 pixels wider than the node bounds, which gives the
                // string room on the right.
                RectangleF t_F = new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width + 10, e.Bounds.Height);
                e.Graphics.DrawString(e.Node.Text, tvDeviceTypeList.Font, Brushes.White, t_F);
            }
            else
            {
                // DrawDefault makes the control paint this node itself.
                e.DrawDefault = true;
            }
        }

        private void CmbChannelInGroupMode_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void CmbGroupMode_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// After a warning the handler returns without redrawing. Otherwise InitLblList redraws
        /// only if all four row and column boxes hold integers above 0.
        /// </summary>
        private void TxtChannelInGroupRows_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                int t_Value = 0;
                if (int.TryParse(txtChannelInGroupRows.Text, out t_Value) == false)
                {
                    MessageBox.Show("分组内通道行数不是整数！");
                    txtChannelInGroupRows.SelectAll();
                    txtChannelInGroupRows.Focus();
                    return;
                }
                if (t_Value < 1)
                {
                    MessageBox.Show("分组内通道行数小于1！");
                    txtChannelInGroupRows.SelectAll();
                    txtChannelInGroupRows.Focus();
                    return;
                }

                InitLblList();
            }
        }

        private void TxtChannelInGroupCols_KeyDown(object sender, KeyEventArgs e)
        {
            // Performs the same checks and redraw as the row handler above, for the in-group
            // column box.
            if (e.KeyCode == Keys.Enter)
            {
                int t_Value = 0;
                if (int.TryParse(txtChannelInGroupCols.Text, out t_Value) == false)
                {
                    MessageBox.Show("分组内通道列数不是整数！");
                    txtChannelInGroupCols.SelectAll();
                    txtChannelInGroupCols.Focus();
                    return;
                }

                if (t_Value < 1)
                {
                    MessageBox.Show("分组内通道列数小于1！");
                    txtChannelInGroupCols.SelectAll();
                    txtChannelInGroupCols.Focus();
                    return;
                }

                InitLblList();
            }
        }

        private void TxtGroupRows_KeyDown(object sender, KeyEventArgs e)
        {
            // Group rows must be an integer of at least 1 before the map is redrawn.
            if (e.KeyCode == Keys.Enter)
            {
                int t_Value = 0;
                if (int.TryParse(txtGroupRows.Text, out t_Value) == false)
                {
                    MessageBox.Show("分组行数不是整数！");
                    txtGroupRows.SelectAll();
                    txtGroupRows.Focus();
                    return;
                }
                if (t_Value < 1)
                {
                    MessageBox.Show("分组行数小于1！");
                    txtGroupRows.SelectAll();
                    txtGroupRows.Focus();
                    return;
                }

                InitLblList();
            }
        }

        private void TxtGroupCols_KeyDown(object sender, KeyEventArgs e)
        {
            // Group columns must be an integer of at least 1 before the map is redrawn.
            if (e.KeyCode == Keys.Enter)
            {
                int t_Value = 0;
                if (int.TryParse(txtGroupCols.Text, out t_Value) == false)
                {
                    MessageBox.Show("分组列数不是整数！");
                    txtGroupCols.SelectAll();
                    txtGroupCols.Focus();
                    return;
                }
                if (t_Value < 1)
                {
                    MessageBox.Show("分组列数小于1！");
                    txtGroupCols.SelectAll();
                    txtGroupCols.Focus();
                    return;
                }

                InitLblList();
            }
        }

        private void TxtRealChannelCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                int t_Value = 0;
                if (int.TryParse(txtRealChannelCount.Text, out t_Value) == false)
                {
                    MessageBox.Show("设备实际通道数不是整数！");
                    txtRealChannelCount.SelectAll();
                    txtRealChannelCount.Focus();
                    return;
                }

                // Zero passes here, unlike in the row and column boxes, which need at least 1.
                // InitLblList itself does not read this box.
                if (t_Value < 0)
                {
                    MessageBox.Show("设备实际通道数小于0！");
                    txtRealChannelCount.SelectAll();
                    txtRealChannelCount.Focus();
                    return;
                }
                InitLblList();
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Drops the unsaved edits: the selected spec is shown again as stored.
            if (mSelectedDeviceSpec == null)
            {
                return;
            }
            // A fresh DeepClone replaces mEditDeviceSpec, so mapping edits made through the
            // context menu are discarded as well.
            ShowSelectedDeviceSpec();
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Rights are checked again at click time through CheckAuthority, the same check the
            // context menu uses.
            if (UserManageCls.CheckAuthority(UserLoginInfo.AuthorDetailEnum.设置通道两列) == false)
            {
                MessageBox.Show("当前登录的用户[" + UserManageCls.mUserLoginInfo.logedUser.Name + "]无通道设置权限");
                return;
            }

            // With no node clicked yet there is no clone to save.
            if (mEditDeviceSpec == null)
            {
                return;
            }

            // Every slot must map to a nonzero power channel, and no two slots may share a
            // positive one. For [1, 3, 3] the loop stops at i = 1, j = 2 and reports that channels
            // 2 and 3 share 3. Negative values pass both checks.
            for (int i = 0; i < mEditDeviceSpec.mSetCellMappingIndex.Length; i++)
            {
                int t_SrcValue = mEditDeviceSpec.mSetCellMappingIndex[i];
                if (t_SrcValue == 0)
                {
                    MessageBox.Show("映射通道设置错误：第[" + (i + 1) + "]通道未设置映射的电源通道号！");
                    return;
                }
                for (int j = i + 1; j < mEditDeviceSpec.mSetCellMappingIndex.Length; j++)
                {
                    if (t_SrcValue == mEditDeviceSpec.mSetCellMappingIndex[j] && t_SrcValue > 0)
                    {
                        MessageBox.Show("映射通道设置错误：第[" + (i + 1) + "]通道和第[" + (j + 1) + "]通道映射的电源通道号[" + t_SrcValue + "]相同！");
                        return;
                    }
                }
            }

            // An empty string means the change is allowed; any other value is the message shown.
            string t_AllowErrNameStr = TraySpec.AllowTraySpecChange();
            if (t_AllowErrNameStr != string.Empty)
            {
                MessageBox.Show(t_AllowErrNameStr);
                return;
            }

            // The clone is saved first and then passed to the selected spec's SetTraySpec, so the
            // object in mDevSpecList stays the same. EnumChangedTraySpec runs last, and
            // mEditDeviceSpec remains the working clone for further edits.
            mEditDeviceSpec.Save();
            mSelectedDeviceSpec.SetTraySpec(mEditDeviceSpec);
            TraySpec.EnumChangedTraySpec();

            MessageBox.Show("设备通道规格修改完成！");
        }
    }
}
