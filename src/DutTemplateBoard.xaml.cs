using System.Collections.Generic;
using System.Windows.Controls;

namespace Facility.Express
{
    /// <summary>
    /// DutTemplateBoard.xaml 的交互逻辑
    /// </summary>
    public partial class DutTemplateBoard : UserControl
    {
        public DutTemplateBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 按模板布局载入Dut: 一行， 每个Dut一列
        /// </summary>
        /// <param name="mainWindow"></param>
        /// <param name="handler">布局完成后调用一次</param>
        /// <param name="dutCount">MainWindow 已限定为 1 到 4</param>
        public void InitByDiagramMainBoard(MainWindow mainWindow, DutLayoutTemplateChangedEventHandler handler, int dutCount)
        {
            List<DutContainer> duts = new List<DutContainer>();
            for (int i = 0; i < dutCount; i++)
            {
                DutContainer d = new DutContainer();
                // 标题即条码输入框所问的Dut号
                d.Title = (d.getDutHandle() + 1).ToString();
                // With several units each starts in its title view; a double-click there enlarges it.
                if (dutCount > 1)
                {
                    d.SwitchPrintingProcess(1);
                }
                boardGrid.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetColumn(d, i);
                boardGrid.Children.Add(d);
                duts.Add(d);
            }

            handler(this, new DutLayoutTemplateChangedEventArgs(true, duts, boardGrid));
        }
    }
}
