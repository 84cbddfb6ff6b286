/*
 * Implements a WPF user control that shows and drives one test task created through
 * Program.mtWrapper. The constructor creates the task handle and, when it is valid, starts three
 * background threads. Two threads poll for log text and append it to two flow documents. The third
 * polls counts, identifiers, error text and run status every 50 ms and marshals them onto the
 * dispatcher. Setting CurrentStataus fires a callback that changes the button, the timer, the
 * templates and the indicator colour. Start and stop requests arrive from the button, the keyboard
 * or the main window, and all of them pass through the enable checkbox and the pop-up confirmation
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;
using System.Threading;

namespace Facility.Express
{
    /// <summary>
    /// DutContainer.xaml 的交互逻辑
    /// </summary>
    public partial class DutContainer : UserControl, IDisposable
    {
        #region Private Members
        /// <summary>
        /// Format string and reset value for the whole-seconds readout; used both as the default
        /// text and as the numeric format in the timer handler.
        /// </summary>
        private const string DefaultTimeSecondString = "000";
        /// <summary>
        /// Format string and reset value for the tenths-of-a-second readout.
        /// </summary>
        private const string DefaultTimeDecimalString = "0";

        /// <summary>
        /// Factor that converts the page width per character into a font size in the two
        /// SizeChanged handlers.
        /// </summary>
        private const double WidthToSizeIndex = 1.5;
        /// <summary>
        /// Pixels-per-character threshold for the error text: above it the single-line string is
        /// shown at size 40, otherwise the double-line string at size 33.
        /// </summary>
        private const double ErrorCodeSizeIndex = 28;
        /// <summary>
        /// True once a start has been requested through the button, keyboard or main window, and
        /// until a stop or a Pass/Fail result. It keeps a second start request from being sent.
        /// </summary>
        private bool m_dutEnable = false;
        /// <summary>
        /// Mirrors checkBox1; while false, every start and stop path returns early and the control
        /// is drawn at half opacity.
        /// </summary>
        private bool m_WindowEnable = true;
        /// <summary>
        /// Last size mode recorded by the double-click handlers and switchToTxtPrinting; it is
        /// passed as the old mode in DutSizeChangedEvent.
        /// </summary>
        private DutSizeMode m_sizeMode = DutSizeMode.Normal;
        private Ellipse m_indicator;
        /// <summary>
        /// Only created in InitWorkers, so it exists only when the task handle was valid.
        /// </summary>
        private System.Timers.Timer m_timer;
        private DateTime m_beginTime;
        /// <summary>
        /// Handle returned by CreatDutTask; every wrapper call from this control passes it.
        /// </summary>
        private int m_dutHandle;
        private MainWindow m_mainWindow = null;
        private Paragraph m_graph = new Paragraph();
        private Paragraph m_graphTitle = new Paragraph();
        /// <summary>
        /// Number of characters the main log view sizes its font to fit on one line.
        /// </summary>
        private int m_maxNumber = 79;
        /// <summary>
        /// Plain-field copy of CurrentStataus, written in the status callback so that it can be
        /// read from non-UI threads (getDutStatus, isRuning) without touching the dependency
        /// property.
        /// </summary>
        private TestingStataus m_testingStataus;
        /// <summary>
        /// False until the first checkBox1_Checked call; that call changes only local state and
        /// does not forward the enable flag to the wrapper.
        /// </summary>
        bool m_Flag = false;
        /// <summary>
        /// Count of live worker threads; nonzero means the pollers are still running, which is what
        /// IsTesing and Dispose check.
        /// </summary>
        volatile int m_activedThread = 0;
        private bool m_isPopUpOK = false;//标志当前UUT是不是已经得到确认继续testing
		/// <summary>
		/// Set on a Pass or Fail result and exposed through getIsNeedClose; volatile because it may
		/// be read from other threads.
		/// </summary>
		private volatile bool m_isNeedClose = false;
        #endregion Private Members

        #region Event
        public event DutSizeChagedEventHandler DutSizeChangedEvent;
        #endregion Event

        #region Public Members
        /// <summary>
        /// When the handle is invalid, no timer or worker threads are created and the control is
        /// disabled. Later calls such as Start then find IsTesing false and return false.
        /// </summary>
        public DutContainer()
        {
            InitializeComponent();

            m_indicator = new Ellipse()
           {
               Width = 12,
               Height = 12,
               Fill = Brushes.Gray,
               Stroke = Brushes.Black
           };

            // Asks the wrapper for a new task with the argument -1 and keeps the returned handle
            // for all later calls.
            m_dutHandle = Program.mtWrapper.CreatDutTask(-1);
            if (Program.mtWrapper.DutHandleValid(m_dutHandle))
            {
                InitWorkers();
            }
            else
            {
                this.IsEnabled = false;
            }
            // Documents are attached after loading so that the size handlers can use the control's
            // real ActualWidth.
            this.Loaded += new RoutedEventHandler(DutContainer_Loaded);
        }

        /// <summary>
        /// Gives both log views their paragraphs and then runs the sizing logic once by hand. The
        /// null arguments do no harm because none of the three size handlers reads its arguments.
        /// </summary>
        private void DutContainer_Loaded(object sender, RoutedEventArgs e)
        {
            txtPrinting.Document = new FlowDocument(m_graph);
            txtPrintingTitle.Document = new FlowDocument(m_graphTitle);
            txtPrinting_SizeChanged(null, null);
            txtPrintingTitle_SizeChanged(null, null);
            ErrPrinting_SizeChanged(null, null);
        }

        #region Public Interface
        public DutSizeMode CurrentSizeMode
        {
            get
            {
                return m_sizeMode;
            }
        }
        public MainWindow FacilityMainWindow
        {
            get { return this.m_mainWindow; }
            internal set { this.m_mainWindow = value; }
        }

        public System.Windows.UIElement Indicator
        {
            get { return m_indicator; }
        }

		public bool getIsNeedClose
		{
			get { return m_isNeedClose; }
		}
        /// <summary>
        /// True while at least one poller thread is alive, not while a test runs; the test state is
        /// in getDutStatus and CurrentStataus.
        /// </summary>
        public bool IsTesing
        {
            get
            {
                return m_activedThread != 0;
            }
        }
        /// <summary>
        /// 开始测试
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            // Start only reaches the wrapper when the pollers are alive and the last status is not
            // Running. In every other case it returns false without sending anything.
            if (IsTesing)
            {
                if (m_testingStataus == TestingStataus.Running)
                {               
                    return false;
                }
                else
                {
                    Program.mtWrapper.StartDutTest(m_dutHandle);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 停止测试
        /// </summary>
        public void Stop()
        {
            Program.mtWrapper.StopDutTest(m_dutHandle);
        }

        /// <summary>
        /// 进行主界面按键联动开始测试
        /// </summary>
        /// <returns></returns>
        public bool MainStart()
        {
            if (!m_WindowEnable)
            {
                return false;
            }
            if (m_dutEnable)
            {
                return true;
            }
            // When the wrapper requires confirmation before starting, nothing happens until
            // PopUpFromStart has set m_isPopUpOK. True is still returned so the caller does not
            // treat this control as failed.
            if (Program.mtWrapper.isStartTestByPopUpFrom() && !m_isPopUpOK)
            {
                return true;
            }
            button1.Content = "STOP";
            button1.Foreground = Brushes.Red;
            m_dutEnable = true;
            return Start();
        }

        /// <summary>
        /// 进行主界面按键联动停止测试
        /// </summary>
        public void MainStop()
        {
            if (!m_WindowEnable)
            {
                return;
            }
            button1.Content = "START";
            button1.Foreground = Brushes.Blue;
            Stop();
            m_isPopUpOK =false;
            m_dutEnable = false;

        }

        /// <summary>
        /// 确认进行警告test
        /// </summary>
        /// <returns></returns>
        public bool PopUpFromStart()
        {
            m_isPopUpOK = true;
            return true;
        }
        public int getDutHandle()
        {
            return m_dutHandle;
        }
        /// <summary>
        /// dut的状态
        /// </summary>
        /// <returns></returns>
        public TestingStataus getDutStatus()
        {
            return m_testingStataus;
        }

        /// <summary>
        /// 获得是否已经确认okay
        /// </summary>
        /// <returns></returns>
        public bool getIsPopUpOK()
        {
            return m_isPopUpOK;
        }
        public bool getIsWindowEnable()
        {
            return m_WindowEnable;
        }
        public bool bGetIsMsgBox()
        {
            // Sleeps 100 ms on the calling thread before asking the wrapper, so each call costs at
            // least that long.
            Thread.Sleep(100);
            return Program.mtWrapper.vGetIsMsgBox(m_dutHandle);
        }

        public void vSetMsgBoxResult(bool bVal)
        {
            Program.mtWrapper.vSetMsgBoxResult(m_dutHandle,bVal);

        }
        /// <summary>
        /// Any type other than 1 shows the main log view; only one of the two views is visible at a
        /// time.
        /// </summary>
        public void SwitchPrintingProcess(int type)//0:txtPrinting 1:txtPrintingTitle
        {
            if (type == 1)
            {
                txtPrinting.Visibility = System.Windows.Visibility.Hidden;
                txtPrintingTitle.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                txtPrinting.Visibility = System.Windows.Visibility.Visible;
                txtPrintingTitle.Visibility = System.Windows.Visibility.Hidden;
            }
        
        }
        #endregion Public Interface
        #endregion Public Members


        #region Dependency Property
        /// <summary>
        /// The dependency properties below are filled from the wrapper by UpdateDutInfo on the UI
        /// thread and are meant for binding in the XAML.
        /// </summary>
        public static readonly DependencyProperty MacStringProperty = DependencyProperty.Register(
            "MacString", typeof(string), typeof(DutContainer), new UIPropertyMetadata(string.Empty));
        public string MacString
        {
            get { return (string)GetValue(MacStringProperty); }
            set { SetValue(MacStringProperty, value); }
        }
        public static readonly DependencyProperty SnStringProperty = DependencyProperty.Register(
            "SnString", typeof(string), typeof(DutContainer), new UIPropertyMetadata(string.Empty));
        public string SnString
        {
            get { return (string)GetValue(SnStringProperty); }
            set { SetValue(SnStringProperty, value); }
        }
        public static readonly DependencyProperty PlannedSpeedStringProperty = DependencyProperty.Register(
            "PlannedSpeedString", typeof(string), typeof(DutContainer), new UIPropertyMetadata(string.Empty));
        public string PlannedSpeedString
        {
            get { return (string)GetValue(PlannedSpeedStringProperty); }
            set { SetValue(PlannedSpeedStringProperty, value); }
        }

        public static readonly DependencyProperty TimeHourStringProperty = DependencyProperty.Register(
            "TimeHourString", typeof(string), typeof(DutContainer), new UIPropertyMetadata("00"));
        public string TimeHourString
        {
            get { return (string)GetValue(TimeHourStringProperty); }
            set { SetValue(TimeHourStringProperty, value); }
        }

        public static readonly DependencyProperty TimeMinuteStringProperty = DependencyProperty.Register(
            "TimeMinuteString", typeof(string), typeof(DutContainer), new UIPropertyMetadata("00"));
        public string TimeMinuteString
        {
            get { return (string)GetValue(TimeMinuteStringProperty); }
            set { SetValue(TimeMinuteStringProperty, value); }
        }

        public static readonly DependencyProperty TimeSecondStringProperty = DependencyProperty.Register(
            "TimeSecondString", typeof(string), typeof(DutContainer), new UIPropertyMetadata(DefaultTimeSecondString));
        public string TimeSecondString
        {
            get { return (string)GetValue(TimeSecondStringProperty); }
            set { SetValue(TimeSecondStringProperty, value); }
        }

        public static readonly DependencyProperty TimeDecimalStringProperty = DependencyProperty.Register(
            "TimeDecimalString", typeof(string), typeof(DutContainer), new UIPropertyMetadata(DefaultTimeDecimalString));
        public string TimeDecimalString
        {
            get { return (string)GetValue(TimeDecimalStringProperty); }
            set { SetValue(TimeDecimalStringProperty, value); }
        }

        public static readonly DependencyProperty MacUsedProperty = DependencyProperty.Register(
    "MacUsed", typeof(bool), typeof(DutContainer), new UIPropertyMetadata(false));
        public bool MacUsed
        {
            get { return (bool)GetValue(MacUsedProperty); }
            set { SetValue(MacUsedProperty, value); }
        }

        public static readonly DependencyProperty PassCountProperty = DependencyProperty.Register(
            "PassCount", typeof(int), typeof(DutContainer), new UIPropertyMetadata(0));
        public int PassCount
        {
            get { return (int)GetValue(PassCountProperty); }
            set { SetValue(PassCountProperty, value); }
        }

        public static readonly DependencyProperty FailedCountProperty = DependencyProperty.Register(
            "FailedCount", typeof(int), typeof(DutContainer), new UIPropertyMetadata(0));
        public int FailedCount
        {
            get { return (int)GetValue(FailedCountProperty); }
            set { SetValue(FailedCountProperty, value); }
        }

        public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register(
            "TotalCount", typeof(int), typeof(DutContainer), new UIPropertyMetadata(0));
        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        /// <summary>
        /// Holds "NA" until a positive total count arrives; otherwise it holds a percentage string
        /// built in UpdateDutInfo.
        /// </summary>
        public static readonly DependencyProperty FPYProperty = DependencyProperty.Register(
           "FPY", typeof(string), typeof(DutContainer), new UIPropertyMetadata("NA"));
        public string FPY
        {
            get { return (string)GetValue(FPYProperty); }
            set { SetValue(FPYProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(DutContainer), new UIPropertyMetadata("1"));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty RactangelFillProperty = DependencyProperty.Register(
            "RactangelFill", typeof(SolidColorBrush), typeof(DutContainer),
            new UIPropertyMetadata(Brushes.Beige));
        public SolidColorBrush RactangelFill
        {
            get { return (SolidColorBrush)GetValue(RactangelFillProperty); }
            set { SetValue(RactangelFillProperty, value); }
        }

        /// <summary>
        /// UpdateDutInfo writes this property every 50 ms. WPF calls OnTestStatausChanged only when
        /// the value actually changes, so each status transition is handled once.
        /// </summary>
        public static readonly DependencyProperty CurrentStatausProperty = DependencyProperty.Register(
            "CurrentStataus",
            typeof(TestingStataus),
            typeof(DutContainer),
            new UIPropertyMetadata(TestingStataus.Idle, OnTestStatausChanged));

        public TestingStataus CurrentStataus
        {
            get { return (TestingStataus)GetValue(CurrentStatausProperty); }
            set { SetValue(CurrentStatausProperty, value); }
        }

        /// <summary>
        /// Runs on the UI thread for each status change. For every status it handles, it picks the
        /// border template and indicator brush by name: for Running it looks up "RunningTemplate"
        /// and "RunningBrush". FindResource throws if a resource with that name is missing.
        /// Statuses not listed in the switch update only m_testingStataus.
        /// </summary>
        private static void OnTestStatausChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {        
            DutContainer dut = d as DutContainer;           
            TestingStataus stataus = (TestingStataus)e.NewValue;//根据回传状态进行控制
            dut.m_testingStataus = stataus;
            switch (stataus)
            {
                // Idle clears both logs and resets the elapsed-time readout.
                case TestingStataus.Idle://为空
                    dut.m_graph.Inlines.Clear();
                    dut.m_graphTitle.Inlines.Clear();
                    dut.TimeDecimalString = DefaultTimeDecimalString;
                    dut.TimeSecondString = DefaultTimeSecondString;
                    dut.desBorder.Template =
                               dut.FindResource(stataus.ToString() + "Template") as System.Windows.Controls.ControlTemplate;

                    dut.m_indicator.Fill = dut.FindResource(stataus.ToString() + "Brush") as SolidColorBrush;
                    break;
                // Both ready states start a test automatically when the main window's setting asks
                // for it. The readout is reset to 000.0 for the next run.
                case TestingStataus.Ready:
                case TestingStataus.Ready_NewDut:
                    if (dut.m_mainWindow != null)
                    {
                        if (dut.m_mainWindow.CurrentSetting.AutoRun)//判断是否auto run
                        {
                            dut.MainStart();
                        }
                    }
                    dut.TimeDecimalString = DefaultTimeDecimalString;
                    dut.TimeSecondString = DefaultTimeSecondString;
                    dut.desBorder.Template =
                                dut.FindResource(stataus.ToString() + "Template") as System.Windows.Controls.ControlTemplate;
                    dut.m_indicator.Fill = dut.FindResource(stataus.ToString() + "Brush") as SolidColorBrush;
                    break;
                // Running clears the logs, shows STOP and starts the 50 ms timer. The begin time
                // is taken here, so the elapsed time counts from when the status is seen, not from
                // when the start was requested.
                case TestingStataus.Running:
                    dut.button1.Content = "STOP";
                    dut.button1.Foreground = Brushes.Red;
                    dut.m_dutEnable = true;
                    dut.m_graph.Inlines.Clear();
                    dut.m_graphTitle.Inlines.Clear();
                    dut.m_timer.Start();
                    dut.m_beginTime = DateTime.Now;
                    dut.desBorder.Template =
                                 dut.FindResource(stataus.ToString() + "Template") as System.Windows.Controls.ControlTemplate;
                    dut.m_indicator.Fill = dut.FindResource(stataus.ToString() + "Brush") as SolidColorBrush;
                    break;
                // A result ends the run: the timer stops, the readout keeps the final time, the
                // button returns to START and the confirmation is cleared. The next run must be
                // confirmed again when the wrapper requires it.
                case TestingStataus.Pass:
                case TestingStataus.Fail:
                    dut.m_isPopUpOK = false;
                    dut.button1.Content = "START";
                    dut.button1.Foreground = Brushes.Blue;
                    dut.m_dutEnable = false;
                    dut.m_timer.Stop();
                    dut.desBorder.Template =
                                dut.FindResource(stataus.ToString() + "Template") as System.Windows.Controls.ControlTemplate;
                    dut.m_indicator.Fill = dut.FindResource(stataus.ToString() + "Brush") as SolidColorBrush;
					dut.m_isNeedClose = true;
                    break;
            }
        }
        #endregion Dependency Property

        #region Private Methods

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// The single button toggles on m_dutEnable: a pending or running test is stopped;
        /// otherwise a start is attempted, subject to the confirmation check. Focus then moves from
        /// the log to the element after checkBox1.
        /// </summary>
        private void btnFlag_Click(object sender, RoutedEventArgs e)
        {
            if (!m_WindowEnable)
            {
                return;
            }
            if (m_dutEnable)
            {
                button1.Content = "START";
                button1.Foreground = Brushes.Blue;
                Stop();
                m_isPopUpOK = false;
                m_dutEnable = false;
            }
            else
            {
                if (Program.mtWrapper.isStartTestByPopUpFrom() && !m_isPopUpOK)
                {
                    return;
                }
                button1.Content = "STOP";
                button1.Foreground = Brushes.Red;
                m_dutEnable = true;
                Start();
            }
            txtPrinting.Focus();
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            checkBox1.MoveFocus(tRequest);
        }
        /// <summary>
        /// Keyboard start: it does nothing while the checkbox is cleared, while a test is Running,
        /// before the required confirmation, or when a start is already pending.
        /// </summary>
        public void startUesKeyBoard()
        {
            if (!m_WindowEnable)
            {
                return;
            }
            if (m_testingStataus == TestingStataus.Running)
            {
                return;
            }
            if (Program.mtWrapper.isStartTestByPopUpFrom() && !m_isPopUpOK)
            {
                return;
            }
            if (m_dutEnable)
            {
                return;
            }
            button1.Content = "STOP";
            button1.Foreground = Brushes.Red;
            m_dutEnable = true;
            Start();
            txtPrinting.Focus();
        }
        /// <summary>
        /// A 50 ms interval gives the elapsed-time readout enough updates for its tenths digit. The
        /// three threads run until Program.disposing becomes true.
        /// </summary>
        private void InitWorkers()
        {
            m_timer = new System.Timers.Timer();
            m_timer.Interval = 50;
            m_timer.Elapsed += new ElapsedEventHandler(m_timer_Elapsed);
            new Thread(PrintingProcess).Start();
            new Thread(PrintingProcessTitle).Start();

            new Thread(UpdateDutInfo).Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the dependency properties are
        /// set through the dispatcher.
        /// </summary>
        void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TimeSpan span = DateTime.Now - m_beginTime;
                // The "000" format pads whole seconds to at least three digits; they are truncated
                // first, so 12.7 s shows as "012" while the tenths digit below shows 7.
                TimeSecondString = Math.Truncate(span.TotalSeconds).ToString(DefaultTimeSecondString);
                // Integer division keeps only the tenths: 740 ms becomes 7.
                TimeDecimalString = (span.Milliseconds / 100).ToString(DefaultTimeDecimalString);
            }));
        }
        /// <summary>
        /// Queues a coloured run onto the main log at Background priority, so log output does not
        /// get ahead of input and rendering work.
        /// </summary>
        private void PrintContent(string content, int color)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // The int is split into bytes and read as ARGB from the high byte down. On a
                // little-endian machine 0xFFFF0000 gives bytes 00,00,FF,FF, so A=FF, R=FF, G=00,
                // B=00.
                byte[] colorArray = System.BitConverter.GetBytes(color);
                Run run = new Run(content)
                {
                    Foreground = new SolidColorBrush()
                    {
                        Color = Color.FromArgb(colorArray[3], colorArray[2], colorArray[1], colorArray[0])
                    },
                    FontFamily = new FontFamily("Courier New")
                };
                m_graph.Inlines.Add(run);
                txtPrinting.ScrollToEnd();

            }));
        }
        /// <summary>
        /// Same as PrintContent, but it appends to the title paragraph and scrolls the title view.
        /// </summary>
        private void PrintContentTitle(string content, int color)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                byte[] colorArray = System.BitConverter.GetBytes(color);
                Run run = new Run(content)
                {
                    Foreground = new SolidColorBrush()
                    {
                        Color = Color.FromArgb(colorArray[3], colorArray[2], colorArray[1], colorArray[0])
                    },
                    FontFamily = new FontFamily("Courier New")
                };
                m_graphTitle.Inlines.Add(run);
                txtPrintingTitle.ScrollToEnd();
            }));
        }
        /// <summary>
        /// Polls the wrapper for main-log text about every 5 ms until shutdown. Only content
        /// flagged valid is appended.
        /// </summary>
        private void PrintingProcess()
        {
            // Three threads update the counter, so each change is atomic.
            Interlocked.Increment(ref m_activedThread);

            while (!Program.disposing)
            {
                Thread.Sleep(5);
                // Checked again after the sleep so that no wrapper call is made once shutdown has
                // begun during the wait.
                if (Program.disposing)
                {
                    break;
                }
                DemoWrapper.PrintingContent content = Program.mtWrapper.GetPrintingContent(m_dutHandle);
                if (content.bIsValide)
                {
                    PrintContent(content.NewContent,content.m_iColor);
                }
            }

            Interlocked.Decrement(ref m_activedThread);
        }

        /// <summary>
        /// Title-log counterpart of PrintingProcess. It uses GetPrinTitleContent and takes part in
        /// the same thread count.
        /// </summary>
        private void PrintingProcessTitle()
        {
            Interlocked.Increment(ref m_activedThread);

            while (!Program.disposing)
            {
                Thread.Sleep(5);
                if (Program.disposing)
                {
                    break;
                }
                DemoWrapper.PrintingContent content = Program.mtWrapper.GetPrinTitleContent(m_dutHandle);
                if (content.bIsValide)
                {
                    PrintContentTitle(content.NewContent,content.m_iColor);
                }
            }

            Interlocked.Decrement(ref m_activedThread);
        }
        /// <summary>
        /// Polls every 50 ms and pushes one snapshot of the task's state onto the UI thread.
        /// Because info is declared inside the loop, each queued lambda captures its own snapshot.
        /// </summary>
        private void UpdateDutInfo()
        {
            Interlocked.Increment(ref m_activedThread);

            while (!Program.disposing)
            {
                Thread.Sleep(50);
                if (Program.disposing)
                {
                    break;
                }
                DemoWrapper.DutTotalInfo info = Program.mtWrapper.GetDutInfo(m_dutHandle);

                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.PassCount = info.PassCount;
                    this.FailedCount = info.FailedCount;
                    this.TotalCount = info.TotalCount;
                    // With 45 passes out of 47 in total, 45/47 = 0.95744, times 100 rounds to
                    // 95.7, giving "95.7%". The number is formatted with the current culture.
                    if (TotalCount <= 0)
                    {
                        FPY = "NA";
                    }
                    else
                    {
                        double fpy = (double)PassCount / TotalCount;
                        fpy *= 100.0;
                        fpy = Math.Round(fpy, 1);
                        FPY = fpy.ToString() + "%";
                    }
                    this.MacUsed = info.IsMacUsed;
                    this.MacString = info.MacString;
                    this.SnString = info.SnString;
                    // The wrapper's validity flag overrides the enabled state set in the
                    // constructor.
                    this.IsEnabled = info.IsDutValid;
                    // Assigning the status here is what triggers OnTestStatausChanged on the UI
                    // thread.
                    this.CurrentStataus = (TestingStataus)info.RunStatus;
                    string ErrString = info.ErrString;
                    // A null error string leaves the displayed error unchanged; an empty one
                    // clears it.
                    if (ErrString != null)
                    {
                        if (ErrString.Length > 0)
                        {
                            // Width per character decides the layout: a 600 px box with 15
                            // characters gives 40, above 28, so one line at size 40; with 30
                            // characters it gives 20, so the double-line string at size 33.
                            int x = (int)(errPrinting.ActualWidth / ErrString.Length);
                            if (x > ErrorCodeSizeIndex)
                            {
                                errPrinting.FontSize = 40;
                                this.ErrString = info.ErrString;
                            }
                            else
                            {
                                errPrinting.FontSize = 33;
                                this.ErrString =info.ErrStringDoubleLine;
                            }
                        }
                        else
                        {
                            this.ErrString = info.ErrString;
                        }
                    }
                    this.PlannedSpeedString = info.PlannedSpeed;//返回计划速率
                }));
            }
            Interlocked.Decrement(ref m_activedThread);
        }


        #endregion Private Methods

        #region IDisposable Members
        /// <summary>
        /// Blocks until all three pollers have left their loops. They only leave once
        /// Program.disposing is true, so that flag must be set before this is called, or the call
        /// never returns.
        /// </summary>
        public void Dispose()
        {
            while (this.IsTesing)
            {
                Thread.Sleep(10);
            }
        }
        /// <summary>
        /// Blocks the calling thread until the status leaves Running. The field only changes in the
        /// status callback on the dispatcher, so this must not be called on the UI thread.
        /// </summary>
        public void isRuning()
        {
            while (m_testingStataus == TestingStataus.Running)
            {              
                Thread.Sleep(10);
            }
        }
        #endregion
       

        #region Display
        /// <summary>
        /// Fits m_maxNumber characters across the view, with a font size kept between 10 and 20. A
        /// 925 px view gives page width 900 and size 900/79*1.5 ≈ 17.1. A 300 px view gives about
        /// 5.2, which is raised to 10, and the page width grows to 10/1.5*79 ≈ 527 px, so lines
        /// still hold 79 characters and scroll sideways.
        /// </summary>
        private void txtPrinting_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            txtPrinting.Document.PageWidth = txtPrinting.ActualWidth - 25;
            double size = txtPrinting.Document.PageWidth / m_maxNumber * WidthToSizeIndex;
            if (size > 20)
            {
                size = 20;
            }
            if (size < 10)
            {
                size = 10;
                txtPrinting.Document.PageWidth = size / WidthToSizeIndex * m_maxNumber;
            }
            txtPrinting.FontSize = size;
        }

        private void txtPrintingTitle_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The 25 px reduction leaves room for the view's chrome. The size is clamped to
            // 17..32; below 17 the page is set to 850 px wide.
            txtPrintingTitle.Document.PageWidth = txtPrintingTitle.ActualWidth - 25;
            // The title view fits about 75 characters on a line, at the minimum size too.
            double size = txtPrintingTitle.Document.PageWidth / 75 * WidthToSizeIndex;
            if (size > 32)
            {
                size = 32;
            }
            if (size < 17)
            {
                size = 17;
                txtPrintingTitle.Document.PageWidth = size / WidthToSizeIndex * 75;
            }
            txtPrintingTitle.FontSize = size;
        }

        public static readonly DependencyProperty ErrStringProperty = DependencyProperty.Register(
            "ErrString", typeof(string), typeof(DutContainer), new UIPropertyMetadata(string.Empty));
        public string ErrString
        {
            get { return (string)GetValue(ErrStringProperty); }
            set { SetValue(ErrStringProperty, value); }
        }

        private void ErrPrinting_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Handles both checking and unchecking. Unchecking first stops any test through MainStop,
        /// because MainStop returns early once m_WindowEnable is false. The control is then dimmed
        /// and its start paths are disabled.
        /// </summary>
        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            if (cb.IsChecked == false)
            {
                this.MainStop();
                this.Opacity = 0.5;             
                m_WindowEnable = false;
            }
            else
            {
                this.Opacity = 1;
                m_WindowEnable = true;
            }
            // From the second call on, the enable state is also sent to the wrapper for this
            // handle.
            if (m_Flag == true)
            {
                Program.mtWrapper.vSetDutEnable(m_dutHandle, m_WindowEnable);
            }
            m_Flag = true;

            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            checkBox1.MoveFocus(tRequest);

        }

       
        /// <summary>
        /// Raises the size event with the previous mode and Normal before recording Normal, so
        /// handlers can compare the old and new modes.
        /// </summary>
        private void txtPrinting_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DutSizeChangedEvent != null)
            {
                DutSizeChangedEvent(this, new DutSizeChangedEventArgs(m_sizeMode, DutSizeMode.Normal));
            }
            m_sizeMode = DutSizeMode.Normal;
            txtPrinting.Focus();          
        }

        /// <summary>
        /// Same pattern as the main log's double-click, but it requests the Maximized mode.
        /// </summary>
        private void txtPrintingTitle_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DutSizeChangedEvent != null)
            {
                DutSizeChangedEvent(this, new DutSizeChangedEventArgs(m_sizeMode, DutSizeMode.Maximized));
            }
            m_sizeMode = DutSizeMode.Maximized;
            txtPrintingTitle.Focus();
            
        }

        /// <summary>
        /// Shows the main log view and records Maximized without raising DutSizeChangedEvent, so
        /// listeners are not told of this change.
        /// </summary>
        public void switchToTxtPrinting()
        {
            txtPrinting.Visibility = System.Windows.Visibility.Visible;
            txtPrintingTitle.Visibility = System.Windows.Visibility.Hidden;
            m_sizeMode = DutSizeMode.Maximized;
            txtPrinting.Focus();
        }
      
   

        #endregion Display

    }
}
