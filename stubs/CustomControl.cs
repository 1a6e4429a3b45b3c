// Small working replacement of the maker's custom controls (QUASARA_07_CustomControl), which can't
// be had: the framed group box that the designer uses and the program's shared form style.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUASARA_07_CustomControl
{
    public class mGroupBox : GroupBox
    {
        private Color mBorderColor = Color.Black;

        public mGroupBox(IContainer container)
        {
            container.Add(this);
        }

        public Color BorderColor
        {
            get { return mBorderColor; }
            set
            {
                mBorderColor = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            Size t_TextSize = TextRenderer.MeasureText(Text, Font);
            Rectangle t_Frame = new Rectangle(0, t_TextSize.Height / 2, Width - 1, Height - t_TextSize.Height / 2 - 1);
            using (Pen t_Pen = new Pen(mBorderColor))
            {
                e.Graphics.DrawRectangle(t_Pen, t_Frame);
            }
            if (Text.Length > 0)
            {
                Rectangle t_TextRect = new Rectangle(6, 0, t_TextSize.Width, t_TextSize.Height);
                using (SolidBrush t_Brush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(t_Brush, t_TextRect);
                }
                TextRenderer.DrawText(e.Graphics, Text, Font, t_TextRect, Enabled ? ForeColor : SystemColors.GrayText);
            }
        }
    }

    public class UIStyle
    {
        /// <summary>
        /// Gives a form the program's shared look: its font and back colour.
        /// </summary>
        public static void UIStyle_Setting(Form form)
        {
            form.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            form.BackColor = Color.WhiteSmoke;
        }
    }
}
