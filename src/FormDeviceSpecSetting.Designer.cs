namespace SynoLix
{
    partial class FormDeviceSpecSetting
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbDeviceType = new QUASARA_07_CustomControl.mGroupBox(this.components);
            this.lblRealChannelCount = new System.Windows.Forms.Label();
            this.lblTotalCount = new System.Windows.Forms.Label();
            this.txtTotalCols = new System.Windows.Forms.TextBox();
            this.txtRealChannelCount = new System.Windows.Forms.TextBox();
            this.txtTotalCount = new System.Windows.Forms.TextBox();
            this.txtTotalRows = new System.Windows.Forms.TextBox();
            this.lblTotalCols = new System.Windows.Forms.Label();
            this.lblTotalRows = new System.Windows.Forms.Label();
            this.gbChannelInGroup = new QUASARA_07_CustomControl.mGroupBox(this.components);
            this.txtChannelInGroupCols = new System.Windows.Forms.TextBox();
            this.txtChannelInGroupRows = new System.Windows.Forms.TextBox();
            this.lblChannelInGroupCols = new System.Windows.Forms.Label();
            this.lblChannelInGroupRows = new System.Windows.Forms.Label();
            this.lblChannelInGroupMode = new System.Windows.Forms.Label();
            this.cmbChannelInGroupMode = new System.Windows.Forms.ComboBox();
            this.gbGroup = new QUASARA_07_CustomControl.mGroupBox(this.components);
            this.txtGroupCols = new System.Windows.Forms.TextBox();
            this.txtGroupRows = new System.Windows.Forms.TextBox();
            this.lblGroupCols = new System.Windows.Forms.Label();
            this.lblGroupRows = new System.Windows.Forms.Label();
            this.lblGroupMode = new System.Windows.Forms.Label();
            this.cmbGroupMode = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.gbDeviceSpecList = new QUASARA_07_CustomControl.mGroupBox(this.components);
            this.tvDeviceTypeList = new System.Windows.Forms.TreeView();
            this.dgvChannelDataGrid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbDeviceType.SuspendLayout();
            this.gbChannelInGroup.SuspendLayout();
            this.gbGroup.SuspendLayout();
            this.gbDeviceSpecList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvChannelDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gbDeviceType);
            this.splitContainer1.Panel1.Controls.Add(this.gbChannelInGroup);
            this.splitContainer1.Panel1.Controls.Add(this.gbGroup);
            this.splitContainer1.Panel1.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel1.Controls.Add(this.btnOK);
            this.splitContainer1.Panel1.Controls.Add(this.gbDeviceSpecList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvChannelDataGrid);
            this.splitContainer1.Size = new System.Drawing.Size(800, 588);
            this.splitContainer1.SplitterDistance = 264;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            // 
            // gbDeviceType
            // 
            this.gbDeviceType.BorderColor = System.Drawing.Color.Black;
            this.gbDeviceType.Controls.Add(this.lblRealChannelCount);
            this.gbDeviceType.Controls.Add(this.lblTotalCount);
            this.gbDeviceType.Controls.Add(this.txtTotalCols);
            this.gbDeviceType.Controls.Add(this.txtRealChannelCount);
            this.gbDeviceType.Controls.Add(this.txtTotalCount);
            this.gbDeviceType.Controls.Add(this.txtTotalRows);
            this.gbDeviceType.Controls.Add(this.lblTotalCols);
            this.gbDeviceType.Controls.Add(this.lblTotalRows);
            this.gbDeviceType.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbDeviceType.Location = new System.Drawing.Point(0, 304);
            this.gbDeviceType.Name = "gbDeviceType";
            this.gbDeviceType.Size = new System.Drawing.Size(262, 110);
            this.gbDeviceType.TabIndex = 14;
            this.gbDeviceType.TabStop = false;
            this.gbDeviceType.Text = "设备规格信息";
            // 
            // lblRealChannelCount
            // 
            this.lblRealChannelCount.AutoSize = true;
            this.lblRealChannelCount.Location = new System.Drawing.Point(10, 81);
            this.lblRealChannelCount.Name = "lblRealChannelCount";
            this.lblRealChannelCount.Size = new System.Drawing.Size(53, 12);
            this.lblRealChannelCount.TabIndex = 11;
            this.lblRealChannelCount.Text = "通道总数";
            // 
            // lblTotalCount
            // 
            this.lblTotalCount.AutoSize = true;
            this.lblTotalCount.Location = new System.Drawing.Point(11, 26);
            this.lblTotalCount.Name = "lblTotalCount";
            this.lblTotalCount.Size = new System.Drawing.Size(53, 12);
            this.lblTotalCount.TabIndex = 11;
            this.lblTotalCount.Text = "电芯总数";
            // 
            // txtTotalCols
            // 
            this.txtTotalCols.Location = new System.Drawing.Point(193, 48);
            this.txtTotalCols.Name = "txtTotalCols";
            this.txtTotalCols.ReadOnly = true;
            this.txtTotalCols.Size = new System.Drawing.Size(64, 21);
            this.txtTotalCols.TabIndex = 10;
            // 
            // txtRealChannelCount
            // 
            this.txtRealChannelCount.Location = new System.Drawing.Point(69, 75);
            this.txtRealChannelCount.Name = "txtRealChannelCount";
            this.txtRealChannelCount.ReadOnly = true;
            this.txtRealChannelCount.Size = new System.Drawing.Size(187, 21);
            this.txtRealChannelCount.TabIndex = 9;
            // 
            // txtTotalCount
            // 
            this.txtTotalCount.Location = new System.Drawing.Point(70, 20);
            this.txtTotalCount.Name = "txtTotalCount";
            this.txtTotalCount.ReadOnly = true;
            this.txtTotalCount.Size = new System.Drawing.Size(187, 21);
            this.txtTotalCount.TabIndex = 9;
            // 
            // txtTotalRows
            // 
            this.txtTotalRows.Location = new System.Drawing.Point(70, 48);
            this.txtTotalRows.Name = "txtTotalRows";
            this.txtTotalRows.ReadOnly = true;
            this.txtTotalRows.Size = new System.Drawing.Size(49, 21);
            this.txtTotalRows.TabIndex = 9;
            // 
            // lblTotalCols
            // 
            this.lblTotalCols.AutoSize = true;
            this.lblTotalCols.Location = new System.Drawing.Point(134, 52);
            this.lblTotalCols.Name = "lblTotalCols";
            this.lblTotalCols.Size = new System.Drawing.Size(41, 12);
            this.lblTotalCols.TabIndex = 8;
            this.lblTotalCols.Text = "总列数";
            // 
            // lblTotalRows
            // 
            this.lblTotalRows.AutoSize = true;
            this.lblTotalRows.Location = new System.Drawing.Point(11, 52);
            this.lblTotalRows.Name = "lblTotalRows";
            this.lblTotalRows.Size = new System.Drawing.Size(41, 12);
            this.lblTotalRows.TabIndex = 7;
            this.lblTotalRows.Text = "总行数";
            // 
            // gbChannelInGroup
            // 
            this.gbChannelInGroup.BorderColor = System.Drawing.Color.Black;
            this.gbChannelInGroup.Controls.Add(this.txtChannelInGroupCols);
            this.gbChannelInGroup.Controls.Add(this.txtChannelInGroupRows);
            this.gbChannelInGroup.Controls.Add(this.lblChannelInGroupCols);
            this.gbChannelInGroup.Controls.Add(this.lblChannelInGroupRows);
            this.gbChannelInGroup.Controls.Add(this.lblChannelInGroupMode);
            this.gbChannelInGroup.Controls.Add(this.cmbChannelInGroupMode);
            this.gbChannelInGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbChannelInGroup.Location = new System.Drawing.Point(0, 221);
            this.gbChannelInGroup.Name = "gbChannelInGroup";
            this.gbChannelInGroup.Size = new System.Drawing.Size(262, 83);
            this.gbChannelInGroup.TabIndex = 13;
            this.gbChannelInGroup.TabStop = false;
            this.gbChannelInGroup.Text = "分组内通道设置";
            // 
            // txtChannelInGroupCols
            // 
            this.txtChannelInGroupCols.Location = new System.Drawing.Point(193, 49);
            this.txtChannelInGroupCols.Name = "txtChannelInGroupCols";
            this.txtChannelInGroupCols.Size = new System.Drawing.Size(64, 21);
            this.txtChannelInGroupCols.TabIndex = 10;
            // 
            // txtChannelInGroupRows
            // 
            this.txtChannelInGroupRows.Location = new System.Drawing.Point(70, 49);
            this.txtChannelInGroupRows.Name = "txtChannelInGroupRows";
            this.txtChannelInGroupRows.Size = new System.Drawing.Size(49, 21);
            this.txtChannelInGroupRows.TabIndex = 9;
            // 
            // lblChannelInGroupCols
            // 
            this.lblChannelInGroupCols.AutoSize = true;
            this.lblChannelInGroupCols.Location = new System.Drawing.Point(146, 52);
            this.lblChannelInGroupCols.Name = "lblChannelInGroupCols";
            this.lblChannelInGroupCols.Size = new System.Drawing.Size(29, 12);
            this.lblChannelInGroupCols.TabIndex = 8;
            this.lblChannelInGroupCols.Text = "列数";
            // 
            // lblChannelInGroupRows
            // 
            this.lblChannelInGroupRows.AutoSize = true;
            this.lblChannelInGroupRows.Location = new System.Drawing.Point(11, 52);
            this.lblChannelInGroupRows.Name = "lblChannelInGroupRows";
            this.lblChannelInGroupRows.Size = new System.Drawing.Size(29, 12);
            this.lblChannelInGroupRows.TabIndex = 7;
            this.lblChannelInGroupRows.Text = "行数";
            // 
            // lblChannelInGroupMode
            // 
            this.lblChannelInGroupMode.AutoSize = true;
            this.lblChannelInGroupMode.Location = new System.Drawing.Point(11, 23);
            this.lblChannelInGroupMode.Name = "lblChannelInGroupMode";
            this.lblChannelInGroupMode.Size = new System.Drawing.Size(53, 12);
            this.lblChannelInGroupMode.TabIndex = 6;
            this.lblChannelInGroupMode.Text = "通道模式";
            // 
            // cmbChannelInGroupMode
            // 
            this.cmbChannelInGroupMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChannelInGroupMode.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmbChannelInGroupMode.FormattingEnabled = true;
            this.cmbChannelInGroupMode.Location = new System.Drawing.Point(70, 20);
            this.cmbChannelInGroupMode.Name = "cmbChannelInGroupMode";
            this.cmbChannelInGroupMode.Size = new System.Drawing.Size(187, 20);
            this.cmbChannelInGroupMode.TabIndex = 5;
            // 
            // gbGroup
            // 
            this.gbGroup.BorderColor = System.Drawing.Color.Black;
            this.gbGroup.Controls.Add(this.txtGroupCols);
            this.gbGroup.Controls.Add(this.txtGroupRows);
            this.gbGroup.Controls.Add(this.lblGroupCols);
            this.gbGroup.Controls.Add(this.lblGroupRows);
            this.gbGroup.Controls.Add(this.lblGroupMode);
            this.gbGroup.Controls.Add(this.cmbGroupMode);
            this.gbGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbGroup.Location = new System.Drawing.Point(0, 140);
            this.gbGroup.Name = "gbGroup";
            this.gbGroup.Size = new System.Drawing.Size(262, 81);
            this.gbGroup.TabIndex = 12;
            this.gbGroup.TabStop = false;
            this.gbGroup.Text = "分组设置";
            // 
            // txtGroupCols
            // 
            this.txtGroupCols.Location = new System.Drawing.Point(193, 49);
            this.txtGroupCols.Name = "txtGroupCols";
            this.txtGroupCols.Size = new System.Drawing.Size(64, 21);
            this.txtGroupCols.TabIndex = 10;
            // 
            // txtGroupRows
            // 
            this.txtGroupRows.Location = new System.Drawing.Point(70, 48);
            this.txtGroupRows.Name = "txtGroupRows";
            this.txtGroupRows.Size = new System.Drawing.Size(49, 21);
            this.txtGroupRows.TabIndex = 9;
            // 
            // lblGroupCols
            // 
            this.lblGroupCols.AutoSize = true;
            this.lblGroupCols.Location = new System.Drawing.Point(131, 52);
            this.lblGroupCols.Name = "lblGroupCols";
            this.lblGroupCols.Size = new System.Drawing.Size(53, 12);
            this.lblGroupCols.TabIndex = 8;
            this.lblGroupCols.Text = "分组列数";
            // 
            // lblGroupRows
            // 
            this.lblGroupRows.AutoSize = true;
            this.lblGroupRows.Location = new System.Drawing.Point(11, 52);
            this.lblGroupRows.Name = "lblGroupRows";
            this.lblGroupRows.Size = new System.Drawing.Size(53, 12);
            this.lblGroupRows.TabIndex = 7;
            this.lblGroupRows.Text = "分组行数";
            // 
            // lblGroupMode
            // 
            this.lblGroupMode.AutoSize = true;
            this.lblGroupMode.Location = new System.Drawing.Point(11, 23);
            this.lblGroupMode.Name = "lblGroupMode";
            this.lblGroupMode.Size = new System.Drawing.Size(53, 12);
            this.lblGroupMode.TabIndex = 6;
            this.lblGroupMode.Text = "分组模式";
            // 
            // cmbGroupMode
            // 
            this.cmbGroupMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGroupMode.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmbGroupMode.FormattingEnabled = true;
            this.cmbGroupMode.Location = new System.Drawing.Point(70, 20);
            this.cmbGroupMode.Name = "cmbGroupMode";
            this.cmbGroupMode.Size = new System.Drawing.Size(187, 20);
            this.cmbGroupMode.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(45, 426);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 32);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(148, 429);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(74, 32);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // gbDeviceSpecList
            // 
            this.gbDeviceSpecList.BorderColor = System.Drawing.Color.Black;
            this.gbDeviceSpecList.Controls.Add(this.tvDeviceTypeList);
            this.gbDeviceSpecList.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbDeviceSpecList.Location = new System.Drawing.Point(0, 0);
            this.gbDeviceSpecList.Name = "gbDeviceSpecList";
            this.gbDeviceSpecList.Size = new System.Drawing.Size(262, 140);
            this.gbDeviceSpecList.TabIndex = 1;
            this.gbDeviceSpecList.TabStop = false;
            // 
            // tvDeviceTypeList
            // 
            this.tvDeviceTypeList.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.tvDeviceTypeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvDeviceTypeList.Location = new System.Drawing.Point(3, 17);
            this.tvDeviceTypeList.Name = "tvDeviceTypeList";
            this.tvDeviceTypeList.Size = new System.Drawing.Size(256, 120);
            this.tvDeviceTypeList.TabIndex = 1;
            // 
            // dgvChannelDataGrid
            // 
            this.dgvChannelDataGrid.AllowDrop = true;
            this.dgvChannelDataGrid.AllowUserToAddRows = false;
            this.dgvChannelDataGrid.AllowUserToDeleteRows = false;
            this.dgvChannelDataGrid.AllowUserToResizeRows = false;
            this.dgvChannelDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dgvChannelDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvChannelDataGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvChannelDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvChannelDataGrid.Location = new System.Drawing.Point(0, 0);
            this.dgvChannelDataGrid.Name = "dgvChannelDataGrid";
            this.dgvChannelDataGrid.ReadOnly = true;
            this.dgvChannelDataGrid.RowHeadersWidth = 10;
            this.dgvChannelDataGrid.RowTemplate.Height = 23;
            this.dgvChannelDataGrid.Size = new System.Drawing.Size(533, 586);
            this.dgvChannelDataGrid.TabIndex = 9;
            // 
            // FormDeviceSpecSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 588);
            this.Controls.Add(this.splitContainer1);
            this.Name = "FormDeviceSpecSetting";
            this.Text = "Form1";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gbDeviceType.ResumeLayout(false);
            this.gbDeviceType.PerformLayout();
            this.gbChannelInGroup.ResumeLayout(false);
            this.gbChannelInGroup.PerformLayout();
            this.gbGroup.ResumeLayout(false);
            this.gbGroup.PerformLayout();
            this.gbDeviceSpecList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvChannelDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private QUASARA_07_CustomControl.mGroupBox gbDeviceSpecList;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TreeView tvDeviceTypeList;
        private System.Windows.Forms.Button btnCancel;
        private QUASARA_07_CustomControl.mGroupBox gbChannelInGroup;
        private System.Windows.Forms.TextBox txtChannelInGroupCols;
        private System.Windows.Forms.TextBox txtChannelInGroupRows;
        private System.Windows.Forms.Label lblChannelInGroupCols;
        private System.Windows.Forms.Label lblChannelInGroupRows;
        private System.Windows.Forms.Label lblChannelInGroupMode;
        private System.Windows.Forms.ComboBox cmbChannelInGroupMode;
        private QUASARA_07_CustomControl.mGroupBox gbGroup;
        private System.Windows.Forms.TextBox txtGroupCols;
        private System.Windows.Forms.TextBox txtGroupRows;
        private System.Windows.Forms.Label lblGroupCols;
        private System.Windows.Forms.Label lblGroupRows;
        private System.Windows.Forms.Label lblGroupMode;
        private System.Windows.Forms.ComboBox cmbGroupMode;
        private System.Windows.Forms.DataGridView dgvChannelDataGrid;
        private QUASARA_07_CustomControl.mGroupBox gbDeviceType;
        private System.Windows.Forms.Label lblTotalCount;
        private System.Windows.Forms.TextBox txtTotalCols;
        private System.Windows.Forms.TextBox txtTotalCount;
        private System.Windows.Forms.TextBox txtTotalRows;
        private System.Windows.Forms.Label lblTotalCols;
        private System.Windows.Forms.Label lblTotalRows;
        private System.Windows.Forms.Label lblRealChannelCount;
        private System.Windows.Forms.TextBox txtRealChannelCount;
    }
}
