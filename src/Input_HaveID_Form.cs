using System.Windows.Forms;

namespace Facility.Express
{
    /// <summary>
    /// 测试前输入Dut号和条码, 同 Input_NoId_From
    /// </summary>
    public class Input_HaveID_Form : Input_NoId_From
    {
        /// <summary>
        /// 显示Dut号输入框和条码输入框
        /// </summary>
        /// <param name="barCodeNum">条码个数, 至少一个</param>
        public void initParamer(int barCodeNum)
        {
            m_idBox = AddRow("DUT ID", new TextBox());
            AddBarCodes(barCodeNum);
        }

        /// <summary>
        /// 输入的Dut号
        /// </summary>
        public string strGetDutId()
        {
            return m_idBox.Text.Trim();
        }
    }
}
