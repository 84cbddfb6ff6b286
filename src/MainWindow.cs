/*
 * Shows one to four test-unit containers in the main window and polls the shared Program.mtWrapper
 * for status. It also routes keyboard, close and barcode-input events to those containers.
 * MainWindow_Loaded clamps the unit count and start slot, asks dutBoard to build the layout, and
 * DutLayoutChanged stores the resulting containers in m_dutControls; until then the handlers and
 * background threads skip their work. Up to three threads poll every 100 ms, send UI work through
 * the Dispatcher, and leave their loops at the next check after Program.disposing turns true.
 * Closing follows m_dutDisposed: Normal closes at once, asks the user, or hands off to
 * CloseAfterDutDone, which later sets Disposed and closes again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using System;
using System.Security.Cryptography;
using DemoWrapper;
using System.Collections.Generic;
using System.Windows.Input;
using System.Diagnostics;
using WLAN.Facility;

namespace Facility.Express
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Full path of the running executable; NeedRestart starts a new process from it after the
        /// window has closed.
        /// </summary>
        private static string ExeName = Process.GetCurrentProcess().MainModule.FileName; 

        /// <summary>
        /// Defaults only: MainWindow_Loaded replaces both with clamped values from the wrapper, and
        /// the arrow-key slot mapping in OnPreviewKeyDown depends on the start number.
        /// </summary>
        int m_dutStartNO = 1;
        int m_dutCount = 4;
        /// <summary>
        /// DUT载入完成的标志
        /// </summary>
        private bool m_loaded = false;

        /// <summary>
        /// 管理Dut的列表
        /// </summary>
        private List<DutContainer> m_dutControls = null;

        /// <summary>
        /// 存放Dut的容器
        /// </summary>
        private Grid m_container;

        /// <summary>
        /// 标志测试已完成, 如果为TRUE, 则所有Dut都停止测试， 等待关闭
        /// </summary>
        private  volatile DutTaskStataus m_dutDisposed = DutTaskStataus.Normal;

        /// <summary>
        /// 管理起动时的一些参数
        /// </summary>
        private RunSetting m_runSetting;

        /// <summary>
        /// 正在运行的刷新线程数
        /// </summary>
        private volatile int m_activedThread;

        /// <summary>
        /// Fits the window inside the desktop work area before maximizing it, then hooks the load
        /// and close handlers. The popup-input thread starts here, before Loaded, and does nothing
        /// until the layout has filled m_dutControls.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // 限定窗口大小
            if (this.Width > SystemParameters.WorkArea.Width)
            {
                this.Width = SystemParameters.WorkArea.Width;
            }

            if (this.Height > SystemParameters.WorkArea.Height)
            {
                this.Height = SystemParameters.WorkArea.Height;
            }

            // 设置为全屏模式
            this.WindowState = WindowState.Maximized;

            // 事件
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);    // 界面已控制完成
            this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);    // 窗口关闭，需清理
            // 启动弹窗输入线程
            Thread t = new Thread(PopUpFrom);
            // The thread is created with default settings, so it is a foreground thread;
            // App.OnExit kills the process, which ends it in any case.
            t.Start();
        }

        /// <summary>
        /// 获取DUT的载入情况
        /// </summary>
        public bool DutLoaded
        {
            get
            {
                // Set only by DutLayoutChanged when a template is applied; nothing here resets it.
                return m_loaded;
            }
        }

        /// <summary>
        /// 当前设置
        /// </summary>
        internal RunSetting CurrentSetting
        {
            get
            {
                // Null until UpdateGlobalInfo has read the configuration from the wrapper on its
                // own thread.
                return m_runSetting;
            }
        }

        /// <summary>
        /// 关闭窗口清掉东西
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disposing cancels the close while CloseAfterDutDone is still waiting. Disposed is
            // set by Dispose, by the Yes answer or by CloseAfterDutDone, and it lets the close
            // proceed.
            switch (m_dutDisposed)
            {
                case DutTaskStataus.Normal:

                    // 检查是否有Dut在运行
                    if (m_dutControls != null)
                    {
                        bool isRunning = false;
                        // A single running container is enough to ask the user; otherwise the
                        // window is disposed and closes at once.
                        foreach (DutContainer d in m_dutControls)
                        {
                            if (d.CurrentStataus == TestingStataus.Running)
                            {
                                isRunning = true;
                                break;
                            }
                        }

                        // 如果有Dut在跑
                        if (isRunning)
                        {
                            // Yes stops every container and closes now, No defers the close until
                            // the units finish, and Cancel or dismissing the box keeps the window
                            // open.
                            MessageBoxResult r = MessageBox.Show("Task is Running, Still Close?\r\n\r\n\r\nPress [Yes] to Close it now\r\nPress [No] to Close it when task completed", "Facility Express", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                            switch (r)
                            {
                                case MessageBoxResult.Yes:
                                    this.Hide();
                                    // Program.disposing makes every background polling loop exit
                                    // at its next check.
                                    Program.disposing = true;
                                    m_dutDisposed = DutTaskStataus.Disposed;

                                    foreach (DutContainer d in m_dutControls)
                                    {
                                        d.MainStop();
                                    }
                                    Program.mtWrapper.Dispose();
                                    break;
                                case MessageBoxResult.No:
                                    // From here on, every further close request is cancelled until
                                    // CloseAfterDutDone sets Disposed and calls Close itself.
                                    m_dutDisposed = DutTaskStataus.Disposing;

                                    //强制执行
                                    m_runSetting.AutoRun = false;

                                    Thread t = new Thread(CloseAfterDutDone);
                                    t.Start();
                                    // The window stays open; the worker thread calls Close later,
                                    // and this handler then sees Disposed.
                                    e.Cancel = true;
                                    break;
                                default:
                                    e.Cancel = true;
                                    break;
                            }
                        }
                        else
                        {
                            //空闲直接关
                            this.Hide();
                            // Dispose sets Disposed, so NeedRestart, which called Close, can tell
                            // that this close went ahead.
                            this.Dispose();
                        }
                    }
                    else
                    {
                        // 没有Dut，空闲直接关
                        this.Hide();
                        this.Dispose();
                    }

                    break;
                case DutTaskStataus.Disposing:
                    // 极少遇到
                    e.Cancel = true;
                    break;
                // Disposed: resources were already released, so the close goes ahead with no
                // further work.
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// 界面自起动后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Clamps the values so the units fit slots 1 to 4. A count below 1 becomes 1, a start
            // number outside 1 to 4 becomes 1, and the count is then capped at 5 minus the start
            // number.
            m_dutCount = Program.mtWrapper.GetDutCount();
            m_dutStartNO = Program.mtWrapper.GetDutStartTestNo();
            if (m_dutCount < 1)
            {
                m_dutCount = 1;
            }

            if ((m_dutStartNO < 1) || (m_dutStartNO > 4))
            {
                m_dutStartNO = 1;
            }
            // Example: start 3 with a wrapper count of 4 gives a count of 2, which covers slots 3
            // and 4; start 4 always leaves one unit.
            switch (m_dutStartNO)
            {
                case 1:
                    if (m_dutCount > 4)
                    {
                        m_dutCount = 4;
                    }
                    break;
                case 2:
                    if (m_dutCount > 3)
                    {
                        m_dutCount = 3;
                    }
                    break;
                case 3:
                    if (m_dutCount > 2)
                    {
                        m_dutCount = 2;
                    }
                    break;
                case 4:
                    if (m_dutCount > 1)
                    {
                        m_dutCount = 1;
                    }
                    break;
                default:
                    break;
            }

            // 按照模板布局进行载入
            dutBoard.InitByDiagramMainBoard(this, DutLayoutChanged, m_dutCount);

            // Dut控件载入完，进入两者关系容器，准备测试， 界面不要管Dut
            Program.splash.ParentMainWindow = this;

            // 启动日志等取得数据界面上的线程
            Thread t = new Thread(UpdateGlobalInfo);
            // This thread also fills m_runSetting, and it keeps m_activedThread raised for as long
            // as its loop runs.
            t.Start();


            /*********************************************************************************/
            /*                          判断是否从配置文件中判断是否要重启Faciltiy           20160626        */
            /*********************************************************************************/
            if ((1 == m_dutCount) && (false != Program.mtWrapper.GetIsNeedRestart())) 
            {
                // The restart watch runs only in single-unit layouts; with more units NeedRestart
                // is never started.
                t = new Thread(NeedRestart);
                t.Start();
            }
        }

        /// <summary>
        /// 根据配置确定要不要重启Faciltiy           20160626
        /// </summary>
        private void NeedRestart()
        {
            // Trace when a container asks to close while a unit is running: Close shows the
            // question box. Yes gives Disposed and a restart. No gives Disposing and no restart on
            // this pass. Cancel leaves Normal, so the same question returns 100 ms later.
            while (Program.disposing == false)
            {
                Thread.Sleep(100);
                
                // The check runs on the UI thread because it reads the unit list and closes the
                // window; this thread runs one such check every 100 ms and waits for it, until
                // Program.disposing is set.
                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate()
                {
                    if (m_dutControls != null)
                    {
                        bool IsNeedRestart = false;
                        foreach (DutContainer d in m_dutControls)
                        {
                            // The flags are OR-ed together, so one container asking is enough.
                            IsNeedRestart |= d.getIsNeedClose;
                        }

                        if (IsNeedRestart && m_dutDisposed == DutTaskStataus.Normal)
                        {
                            Thread.Sleep(100);
                            // A new copy is started after Close, so the closing handler runs
                            // first, and only when that close went ahead.
                            this.Close();
                            if (m_dutDisposed == DutTaskStataus.Disposed)
                            {
                                // Dispose has also set Program.disposing, so this loop ends after
                                // the current pass.
                                Process.Start(ExeName);
                            }
                        }
                    }
                }));
            }

        }

        /// <summary>
        /// 左上角展示数据按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLayout_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Collapsed, unlike Hidden, also frees the layout space the grid used.
            if (ctrGrid.Visibility == System.Windows.Visibility.Visible)
            {
                ctrGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                ctrGrid.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 依据板子信息圈定Dut的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DutLayoutChanged(DutTemplateBoard sender, DutLayoutTemplateChangedEventArgs e)
        {
            // Events from any board other than dutBoard are ignored.
            if (sender == this.dutBoard)
            {
                // An applied template hands over a new container list. Otherwise the previous
                // layout is going away, so its containers are unhooked and their indicators
                // removed.
                if (e.TemplateApplied)
                {
                    // 获取新的Dut
                    m_dutControls = e.NewControls;

                    if (m_dutControls != null)
                    {
                        for (int i = 0; i < m_dutControls.Count; i++)
                        {
                            // Maximize and restore requests from each container arrive through
                            // this event, and ChildDutSizeChangedEvent uses them to move that
                            // container between grids.
                            m_dutControls[i].DutSizeChangedEvent += new DutSizeChagedEventHandler(ChildDutSizeChangedEvent);

                            // 添加右侧下方指示
                            dutIndicatorPanel.Children.Add(m_dutControls[i].Indicator);

                            // 通知Child 主窗口界面
                            m_dutControls[i].FacilityMainWindow=this;
                            if (m_dutCount == 1)
                            {
                                // With only one unit, the container switches to its text-printing
                                // view straight away.
                                m_dutControls[i].switchToTxtPrinting();
                            }
                        }
                    }

                    // 记录父窗口
                    m_container = e.ParentGrid;

                    // 载入完成
                    m_loaded = true;
                }
                else
                {
                    // 更改Dut
                    if (m_dutControls != null)
                    {
                        foreach (DutContainer d in m_dutControls)
                        {
                            // Removing a fresh delegate instance works because delegates compare
                            // equal by target and method, so the subscription added above is
                            // dropped.
                            d.DutSizeChangedEvent -= new DutSizeChagedEventHandler(ChildDutSizeChangedEvent);
                        }

                        // 右册显示
                        dutIndicatorPanel.Children.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 可以点击展开或隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChildDutSizeChangedEvent(DutContainer sender, DutSizeChangedEventArgs e)
        {
            // Moves the container that raised the event between m_container, the grid from the
            // layout, and testContainer. In multi-unit layouts, maximizing moves it into
            // testContainer and restoring moves it back. In single-unit layouts the direction is
            // reversed.
            if (m_dutControls != null)
            {
                // Maximize hides every other container and shows each container's printing text in
                // place of its title.
                if (e.NewMode == DutSizeMode.Maximized)
                {
                    // 大屏模式， 主要是大的在， 小的看不到
                    // 即放入容器中， 即呈现出来
                    if (m_dutCount != 1)
                    {
                        // The element is removed before it is added because a WPF element can have
                        // only one parent panel; adding it while still attached would throw.
                        m_container.Children.Remove(sender);
                        testContainer.Children.Add(sender);
                    }
                    else
                    {
                        testContainer.Children.Remove(sender);
                        m_container.Children.Add(sender);
                    }

                    // 置其它控件不可见
                    foreach (DutContainer d in m_dutControls)
                    {
                        if (d != sender)
                        {
                            d.Visibility = System.Windows.Visibility.Hidden;
                        }
                        if (d != null)
                        {
                            d.txtPrinting.Visibility = System.Windows.Visibility.Visible;
                            d.txtPrintingTitle.Visibility = Visibility.Hidden;
                        }
                    }
                }
                else
                {
                    // 小屏恢复
                    // 即呈现出来
                    if (m_dutCount != 1)
                    {
                        testContainer.Children.Remove(sender);
                        m_container.Children.Add(sender);
                    }
                    else
                    {
                        m_container.Children.Remove(sender);
                        testContainer.Children.Add(sender);
                    }

                    // 置其它控件可见
                    foreach (DutContainer d in m_dutControls)
                    {
                        // Restore makes every container visible again and shows the titles instead
                        // of the printing text.
                        d.Visibility = System.Windows.Visibility.Visible;
                        if (d != null)
                        {
                            d.txtPrinting.Visibility = System.Windows.Visibility.Hidden;
                            d.txtPrintingTitle.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void Dispose()
        {
            // Private cleanup, not IDisposable. It stops the polling loops, marks the window
            // Disposed so any later Closing passes straight through, then disposes the shared
            // wrapper.
            Program.disposing = true;
            m_dutDisposed = DutTaskStataus.Disposed;
            Program.mtWrapper.Dispose();
        }

        /// <summary>
        /// 后台线程一直刷数据
        /// </summary>
        private void UpdateGlobalInfo()
        {
            // Counts this thread as active, so CloseAfterDutDone can wait for it to leave its loop
            // before the wrapper is disposed.
            m_activedThread++;

            // 这几个值一得到就不会变化， 再post等于每时每刻在线程中会刷
            // 得到版本信息
            VersionInfo info = Program.mtWrapper.GetVersion();

            // 状态栏运行信息
            m_runSetting = Program.mtWrapper.GetConfig();

            // The checkbox is set once from the loaded configuration; chboxStatics_Click writes
            // changes back.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate()
                {
                    chboxStatics.IsChecked = m_runSetting.SavePassFailNumberEnable;
                }));

            // 持续状态显示
            while (!Program.disposing)
            {
                // 让下去缓冲一下
                Thread.Sleep(100);
                // Checked again after the sleep, so no wrapper call is made once shutdown has
                // started during it.
                if (Program.disposing)
                {
                    break;
                }

                // 得到状态
                Statistics_CLR info_c = Program.mtWrapper.GetStatistics();
                // BeginInvoke does not wait for the UI, so each pass queues one update with the
                // statistics read on this thread.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate()
                {
                    txtVersion.Text = info.SoftVerion;
                    txtDutName.Text = info.DutName;
                    // Font size steps down as info.DutNameSize grows: up to 12 gives 24, 13 to 16
                    // gives 20, 17 to 20 gives 15, 21 to 25 gives 12, and anything larger gives
                    // 10. For example, 18 gives 15.
                    if (info.DutNameSize <= 12)
                    {
                        txtDutName.FontSize = 24;
                    }
                    else if (info.DutNameSize <= 16)
                    {
                        txtDutName.FontSize = 20;
                    }
                    else if (info.DutNameSize <= 20)
                    {
                        txtDutName.FontSize = 15;
                    }
                    else if (info.DutNameSize <= 25)
                    {
                        txtDutName.FontSize = 12;
                    }
                    else
                    {
                        txtDutName.FontSize = 10;
                    }

                    txtDes.Text = "";

                    // 线束状态
                    statistics.PassCount = info_c.PassCount;
                    statistics.FailedCount = info_c.FailedCount;
                    statistics.TotalCount = info_c.TotalCount;

                    // 良率
                    if (statistics.TotalCount <= 0)
                    {
                        // With no tests counted, NA is shown instead of a NaN from dividing by
                        // zero.
                        statistics.TotalFPY = "NA";
                    }
                    else
                    {
                        // Worked example: 2 passes out of 3 gives 0.6667, then 66.67, which rounds
                        // to 66.7 and is shown as 66.7%.
                        double result = statistics.PassCount * 1.0 / statistics.TotalCount;
                        result *= 100;
                        result = Math.Round(result, 1);
                        statistics.TotalFPY = result.ToString() + "%";
                    }

                    txtSN.Text = info_c.TesterSN;
                }));
            }

            // Reached only after the loop exits; this lets the wait in CloseAfterDutDone finish.
            m_activedThread--;
        }

        /// <summary>
        /// 弹出输入框
        /// </summary>
        private void PopUpFrom()
        {
            // Popup mode is read once, when the thread starts; without it the thread ends at once.
            // The ID setting and iNormal, which is passed to every input form, are also read only
            // this once.
            if(Program.mtWrapper.isStartTestByPopUpFrom())
            {
                bool isHaveDutId = Program.mtWrapper.isNeedInputDutID();
                int iNormal = Program.mtWrapper.inputBarCodeNum();
                // Every pass sleeps and checks Program.disposing, whether or not the wrapper is
                // ready.
                while (true)
                {
                    Thread.Sleep(100);
                    if(Program.disposing)
                    {
                        return;
                    }
                    // No dialog appears until the wrapper reports ready and the layout has
                    // produced m_dutControls.
                    if(Program.mtWrapper.isStartPopUpFromReday())
                    {
                        if (m_dutControls != null)
                        {
                            //输入需要DUTID
                            if (isHaveDutId == true)
                            {
                                // With IDs, each pass shows at most one dialog, which collects
                                // both a unit number and the data. The container that triggers the
                                // dialog does not decide which unit receives the data.
                                string strIndex = "";
                                string strData = "";

                                //输入条码DutID
                                foreach (DutContainer d in m_dutControls)
                                {
                                    Input_HaveID_Form input_form = new Input_HaveID_Form();
                                    // Scene 0 needs a container that is not running, not yet
                                    // popped up and enabled. Scene 1 needs it to be Ready instead
                                    // of just not running. The scene is queried again for each
                                    // container, and any other value shows nothing.
                                    if (0 == Program.mtWrapper.iGetPopUpScene())//按正常逻辑弹出
                                    {
                                        if (d.getDutStatus() == TestingStataus.Running
                                            || d.getIsPopUpOK() == true
                                            || d.getIsWindowEnable()==false)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            input_form.initParamer(iNormal);
                                            input_form.ShowDialog();
                                            strIndex = input_form.strGetDutId();
                                            strData = input_form.strGetInputData();
                                            break;

                                        }//对于第一个弹出测试终止，
                                    }
                                    if (1 == Program.mtWrapper.iGetPopUpScene())//按PopUpFromStart弹出
                                    {
                                        if (d.getDutStatus() == TestingStataus.Ready
                                            && d.getIsPopUpOK() == false
                                            && d.getIsWindowEnable()==true)
                                        {
                                            input_form.initParamer(iNormal);
                                            input_form.ShowDialog();
                                            strIndex = input_form.strGetDutId();
                                            strData = input_form.strGetInputData();
                                            break;
                                        }
                                    }
                                }

                                //将输入的数据放到对应的Dut中
                                foreach (DutContainer d in m_dutControls)
                                {
                                    // The typed ID is matched against handle plus one. For
                                    // example, entering 3 selects the container with handle 2, and
                                    // setInputData receives 2.
                                    if (d.getDutStatus() != TestingStataus.Running
                                        && d.getIsPopUpOK() == false
                                        && d.getIsWindowEnable() == true)
                                    {
                                        int nHanle = d.getDutHandle();
                                        int iDut = nHanle + 1;
                                        if (strIndex == iDut.ToString()
                                            && strData != ""
                                            && Program.mtWrapper.setInputData(iDut-1, strData) == true )
                                        {
                                            // Only the first matching container starts on each
                                            // pass. An empty entry, an unknown number or a failed
                                            // setInputData leaves every container untouched.
                                            d.PopUpFromStart();
                                            Thread.Sleep(300);
                                            break;
                                        }
                                    }
                                }
                            }
                            else//不需要输入矩阵Index, 按Dut顺序输入条码
                            {
                               // Without IDs, every eligible container in list order gets its own
                               // dialog showing handle plus one, so a single pass can show several
                               // dialogs in a row.
                               foreach (DutContainer d in m_dutControls)
                                {
                                    //按正常逻辑弹出
                                    if(0 == Program.mtWrapper.iGetPopUpScene())
                                    {
                                        if (d.getDutStatus() != TestingStataus.Running
                                            && d.getIsPopUpOK() == false
                                            && d.getIsWindowEnable() == true)
                                        {
                                            int nHanle = d.getDutHandle();
                                            Input_NoId_From input_form = new Input_NoId_From();
                                            input_form.initParamer(nHanle+1, iNormal);
                                            input_form.ShowDialog();
                                            string strData = input_form.strGetInputData();

                                            // Empty input or a rejected setInputData skips this
                                            // container for the current pass.
                                            if (strData != ""
                                                && Program.mtWrapper.setInputData(nHanle, strData) == true)
                                            {
                                                d.PopUpFromStart();
                                                Thread.Sleep(300);
                                            }
                                        }
                                    }
                                     //按PopUpFromStart弹出， 再启动测试
                                    else if (1 == Program.mtWrapper.iGetPopUpScene())
                                    {
                                        if (d.getDutStatus() == TestingStataus.Ready
                                            && d.getIsPopUpOK() == false
                                            && d.getIsWindowEnable() == true)
                                        {
                                            int nHanle = d.getDutHandle();
                                            Input_NoId_From input_form = new Input_NoId_From();
                                            input_form.initParamer(nHanle+1, iNormal);
                                            input_form.ShowDialog();
                                            string strData = input_form.strGetInputData();

                                            if (strData != ""
                                                && Program.mtWrapper.setInputData(nHanle, strData) == true)
                                            {
                                                d.PopUpFromStart();
                                                Thread.Sleep(300);

                                                // Only scene 1 makes this call, after the
                                                // container's popup start.
                                                Program.mtWrapper.StartDutTest(nHanle);

                                            }
                                        }
                                    }
                                }
                            }
                        }

                       
                    }
                    
                    

                }

            }
        }

        /// <summary>
        /// 专门为了测试人员运行时关闭D探针面板，这样再关闭程序时为了保护硬件， 
        /// 需要让程序返回Ready再关闭程序
        /// </summary>
        private void CloseAfterDutDone()
        {
            // Runs on its own thread after the user chose No. It calls isRuning on every
            // container, hides the window, sets Program.disposing and disposes the containers. It
            // then waits for the status thread, disposes the wrapper, and closes the window as
            // Disposed.
            foreach (DutContainer d in m_dutControls)
            {
                d.isRuning();
            }

            // Invoke is needed because this is not the dispatcher thread, and it waits, so the
            // window is hidden before shutdown begins.
            this.Dispatcher.Invoke(new Action(()=>
            {
                this.Hide();
            }));

            
            Program.disposing = true;
            foreach (DutContainer d in m_dutControls)
            {
                d.Dispose();
            }

            // Spins in 10 ms steps until UpdateGlobalInfo has left its loop, so that loop no
            // longer calls the wrapper when it is disposed.
            while (m_activedThread != 0)
            {
                Thread.Sleep(10);
            }
            Program.disposing = true;
            Program.mtWrapper.Dispose();
            // Set before Close, so MainWindow_Closing takes its default branch instead of
            // cancelling as Disposing.
            m_dutDisposed = DutTaskStataus.Disposed;
            this.Dispatcher.Invoke(new Action(()=>
            {
                this.Close();
            }));
        }

        /// <summary>
        /// As a preview handler on the window, it receives keys before the focused child control
        /// does.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // A container with an open message box takes the key first: Space or Return answers
            // true, Escape answers false, and any other key is dropped. Only the first such
            // container is answered, and no other key action runs.
            if (m_dutControls != null)
            {
                foreach (DutContainer d in m_dutControls)
                {
                    if (d.bGetIsMsgBox())
                    {
                        if (e.Key == Key.Space || e.Key == Key.Return)
                        {
                            d.vSetMsgBoxResult(true);
                        }
                        else if(e.Key == Key.Escape)
                        {
                            d.vSetMsgBoxResult(false);
                        }
                        return;
                    }

                }
            }

            // Escape stops every container whatever the close state.
            if (e.Key == Key.Escape)
            {
                if (m_dutControls != null)
                {
                    foreach (DutContainer d in m_dutControls)
                    {
                        d.MainStop();
                    }
                }
            }// 空格控制启动， 注意不最大化时起动
            else if (e.Key == Key.Space || e.Key == Key.Return)
            {
                if ((m_dutDisposed == DutTaskStataus.Normal)
                    && (m_dutControls != null))
                {
                    foreach (DutContainer d in m_dutControls)
                    {
                        // Containers already at Pass are skipped, and nothing starts once a close
                        // is under way.
                        if (d.CurrentStataus != TestingStataus.Pass)
                        {
                            d.MainStart();
                        }
                    }
                }
            }//左上角
            else if (e.Key == Key.Left)
            {
                // Arrow keys select a fixed slot: Left is 1, Up 2, Down 3, Right 4. The list index
                // is the slot minus m_dutStartNO, so a slot before the start number does nothing.
                // With start 2, Up uses index 0, Down 1, Right 2, and Left is ignored.
                if (m_dutDisposed != DutTaskStataus.Normal)
                {
                    return;
                }
                if (m_dutControls == null)
                {
                    return;
                }
                if (m_dutStartNO == 1)
                {
                    // The count checks keep the index inside the list when fewer units were laid
                    // out than slots remain.
                    if (m_dutControls.Count < 1)
                    {
                        return;
                    }
                    if (m_dutControls[0] != null)
                    {
                        m_dutControls[0].startUesKeyBoard();
                    }

                }   
            }
            else if (e.Key == Key.Up)
            {
                if (m_dutDisposed != DutTaskStataus.Normal)
                {
                    return;
                }
                if (m_dutControls == null)
                {
                    return;
                }
                if (m_dutStartNO == 1)
                {
                    if (m_dutControls.Count < 2)
                    {
                        return;
                    }
                    if (m_dutControls[1] != null)
                    {
                        m_dutControls[1].startUesKeyBoard();
                    }
                }
                else if (m_dutStartNO == 2)
                {
                    if (m_dutControls.Count < 1)
                    {
                        return;
                    }
                    if (m_dutControls[0] != null)
                    {
                        m_dutControls[0].startUesKeyBoard();
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (m_dutDisposed != DutTaskStataus.Normal)
                {
                    return;
                }
                if (m_dutControls == null)
                {
                    return;
                }
                if (1 == m_dutStartNO)
                {
                    if (m_dutControls.Count < 3)
                    {
                        return;
                    }
                    if (m_dutControls[2] != null)
                    {
                        m_dutControls[2].startUesKeyBoard();
                    }
                }
                else if (2 == m_dutStartNO)
                {
                    if (m_dutControls.Count < 2)
                    {
                        return;
                    }
                    if (m_dutControls[1] != null)
                    {
                        m_dutControls[1].startUesKeyBoard();
                    }
                }
                else if (3 == m_dutStartNO)
                {
                    if (m_dutControls.Count < 1)
                    {
                        return;
                    }
                    if (m_dutControls[0] != null)
                    {
                        m_dutControls[0].startUesKeyBoard();
                    }
                }
            }
            else if (e.Key == Key.Right)
            {
                if(m_dutDisposed != DutTaskStataus.Normal)
                {
                    return;
                }
                if (m_dutControls == null)
                {
                    return;
                }
                if(1 == m_dutStartNO)
                {
                    if ( m_dutControls.Count < 4 )
                    {
                        return;
                    } 
                    if ( m_dutControls[3] != null )
                    {
                        m_dutControls[3].startUesKeyBoard();
                    }
                }
                else if(2 ==m_dutStartNO)
                {
                    if( m_dutControls.Count < 3 )
                    {
                        return;
                    }
                    if ( m_dutControls[2] != null )
                    {
                        m_dutControls[2].startUesKeyBoard();
                    } 
                }
                else if(3 == m_dutStartNO)
                {
                    if( m_dutControls.Count < 2 )
                    {
                        return;
                    }
                    if ( m_dutControls[1] != null )
                    {
                        m_dutControls[1].startUesKeyBoard();
                    } 
                }
                else if(4 == m_dutStartNO)
                {
                    if( m_dutControls.Count < 1 )
                    {
                        return;
                    }
                    if ( m_dutControls[0] != null )
                    {
                        m_dutControls[0].startUesKeyBoard();
                    } 
                }
 
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // 支持拖动
            if (!e.Handled)
            {
                // A left press that no child control handled drags the window; DragMove needs the
                // button held, which is true inside this handler.
                this.DragMove();
            }
        }

        /// <summary>
        /// 设置保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chboxStatics_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true maps null to false. The whole
            // setting is written back through SetConfig, not just this flag.
            m_runSetting.SavePassFailNumberEnable = chboxStatics.IsChecked == true;
            Program.mtWrapper.SetConfig(m_runSetting);
        }
        /// <summary>
        /// WLAN Express Test 项目名称下面的自定义的logo区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Logo_init(object sender, EventArgs e)
        {
            // The relative path is resolved against the current directory; without the file, the
            // logo grid keeps its default background.
            string filepath = @".\UserLogo.jpg";

            if (System.IO.File.Exists(filepath) == false)
            {
                return;
            }

            ImageBrush ib = new ImageBrush();
            ib.ImageSource = new BitmapImage(new Uri(filepath, UriKind.RelativeOrAbsolute));

            // 设为背影
            Grid_Logo.Background = ib;
        }
    }
}
