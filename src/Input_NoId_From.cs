using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Facility.Express
{
    /// <summary>
    /// 测试前输入条码
    /// PopUpFrom shows it from its own non-STA thread, where a WPF window throws,
    /// so this is a Windows Forms dialog; it stays on top of the maximized main window.
    /// Enter (what a scanner sends) moves to the next box and accepts in the last; Esc cancels.
    /// </summary>
    public class Input_NoId_From : Form
    {
        /// <summary>
        /// 所有输入框, 按输入顺序
        /// </summary>
        protected List<TextBox> m_boxes = new List<TextBox>();

        /// <summary>
        /// Dut号输入框, 无则为null
        /// </summary>
        protected TextBox m_idBox = null;

        private int m_top = 12;

        public Input_NoId_From()
        {
            Text = "Facility Express";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            Font = new Font(Font.FontFamily, 12);
        }

        /// <summary>
        /// 显示Dut号和条码输入框
        /// </summary>
        /// <param name="dutNo">Dut号, 即句柄加一</param>
        /// <param name="barCodeNum">条码个数, 至少一个</param>
        public void initParamer(int dutNo, int barCodeNum)
        {
            AddRow("DUT " + dutNo, null);
            AddBarCodes(barCodeNum);
        }

        /// <summary>
        /// 条码以','相连; 取消或有空框时为""
        /// </summary>
        public string strGetInputData()
        {
            if (DialogResult != DialogResult.OK)
            {
                return "";
            }
            List<string> codes = new List<string>();
            foreach (TextBox box in m_boxes)
            {
                if (box.Text.Trim() == "")
                {
                    return "";
                }
                if (box != m_idBox)
                {
                    codes.Add(box.Text.Trim());
                }
            }
            return string.Join(",", codes);
        }

        protected void AddBarCodes(int barCodeNum)
        {
            for (int i = 1; i <= Math.Max(1, barCodeNum); i++)
            {
                AddRow("BarCode " + i, new TextBox());
            }
        }

        protected TextBox AddRow(string caption, TextBox box)
        {
            Controls.Add(new Label() { Text = caption, AutoSize = true, Location = new Point(12, m_top + 3) });
            if (box != null)
            {
                box.SetBounds(140, m_top, 260, box.Height);
                Controls.Add(box);
                m_boxes.Add(box);
            }
            m_top += 34;
            ClientSize = new Size(412, m_top);
            return box;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                int i = m_boxes.IndexOf(ActiveControl as TextBox);
                if (i < m_boxes.Count - 1)
                {
                    m_boxes[i + 1].Focus();
                }
                else
                {
                    DialogResult = DialogResult.OK;
                }
                return true;
            }
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
