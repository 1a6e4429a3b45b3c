/*
 * Small dialog that shows a fixed channel number and asks for the channel it should map to. OK
 * parses the entry as an integer and passes both numbers to the TraySpec's SetCellMapping. An
 * empty returned string counts as success and closes with DialogResult.OK; any other text is
 * shown, and the dialog stays open for another try. Pressing Enter in the box only checks that the
 * text is numeric and does not apply the mapping.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SynoLix
{
    public class Form_SetMappingChannel : Form
    {
        private int mChannelNo = 0;
        private TraySpec mTraySpec = null;
        private Label label4;
        private TextBox txtChannelNo;
        private Label label1;
        private TextBox txtMappingChannelNo;
        private Button btnOK;
        private Button btnCancel;
        private IContainer components = null;
        /// <summary>
        /// Handlers are attached after InitializeComponent because the controls exist only from
        /// then. traySpec must not be null, since Load and OK both read it.
        /// </summary>
        public Form_SetMappingChannel(int channelno, TraySpec traySpec)
        {
            InitializeComponent();
            mChannelNo = channelno;
            mTraySpec = traySpec;
            this.Load += new EventHandler(Form_SetMappingChannel_Load);
            txtMappingChannelNo.KeyDown += new KeyEventHandler(TxtMappingChannelNo_KeyDown);
            btnOK.Click += new EventHandler(BtnOK_Click);
            btnCancel.Click += new EventHandler(BtnCancel_Click);
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            int mappingchannel = 0;
            if (!int.TryParse(txtMappingChannelNo.Text, out mappingchannel))
            {
                MessageBox.Show("设定的映射通道不正确：不是数字！");
                txtMappingChannelNo.SelectAll();
                txtMappingChannelNo.Focus();
                return;
            }
            // Any non-empty return is treated as an error message to show. This dialog does no
            // range check on the mapping channel.
            string errmsg = mTraySpec.SetCellMapping(mChannelNo, mappingchannel);
            if (errmsg != string.Empty)
            {
                MessageBox.Show(errmsg);
                txtMappingChannelNo.SelectAll();
                txtMappingChannelNo.Focus();
            }
            else 
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void TxtMappingChannelNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                int mappingchannel = 0;
                if (!int.TryParse(txtMappingChannelNo.Text, out mappingchannel))
                {
                    MessageBox.Show("设定的映射通道不正确：不是数字！");
                    txtMappingChannelNo.SelectAll();
                    txtMappingChannelNo.Focus();
                }
            }
        }

        private void Form_SetMappingChannel_Load(object sender, EventArgs e)
        {
            // On load the caption is replaced with the tray spec's name, overriding the title set
            // in InitializeComponent.
            this.Text = "设备类型[" + mTraySpec.mName + "]";
            txtChannelNo.Text = mChannelNo.ToString();
        }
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
            this.label4 = new System.Windows.Forms.Label();
            this.txtChannelNo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtMappingChannelNo = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(56, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 16;
            this.label4.Text = "当前通道号";
            // 
            // txtChannelNo
            // 
            this.txtChannelNo.Location = new System.Drawing.Point(148, 12);
            this.txtChannelNo.Name = "txtChannelNo";
            this.txtChannelNo.ReadOnly = true;
            this.txtChannelNo.Size = new System.Drawing.Size(68, 21);
            this.txtChannelNo.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(32, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 14;
            this.label1.Text = "设定映射通道号";
            // 
            // txtMappingChannelNo
            // 
            this.txtMappingChannelNo.Location = new System.Drawing.Point(148, 43);
            this.txtMappingChannelNo.Name = "txtMappingChannelNo";
            this.txtMappingChannelNo.Size = new System.Drawing.Size(68, 21);
            this.txtMappingChannelNo.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(148, 79);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(74, 32);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(58, 79);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 32);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // Form_SetMappingChannel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(255, 133);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtChannelNo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtMappingChannelNo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Form_SetMappingChannel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设定映射通道";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
