/*
 * Shows a splash window that closes itself once its main window reports a loaded unit. Setting
 * ParentMainWindow starts a 200 ms DispatcherTimer, and each tick checks DutLoaded. The first true
 * result stops the timer and closes the window. Until a parent is set, no timer runs and the
 * window stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Facility.Express
{
    /// <summary>
    /// SplashScreen.xaml 的交互逻辑
    /// </summary>
    public partial class SplashScreen : Window
    {
        MainWindow m_parent = null;
        DispatcherTimer m_statusTimer = new DispatcherTimer();

        public SplashScreen()
        {
                InitializeComponent();

        }

        public MainWindow ParentMainWindow { 
            get { 
                return m_parent; 
            }
            set { 
                // Accepts only the first non-null window, so the timer starts once and the Tick
                // handler is never attached twice.
                if (value != null && m_parent == null) { 
                    m_parent = value;
                    InitTimer();
                } 
            } 
        } 

        private void InitTimer()
        {
            m_statusTimer.Interval = TimeSpan.FromMilliseconds(200);
            m_statusTimer.Tick += new EventHandler(StatusTimer_Tick);
            m_statusTimer.Start();
        }

        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            // m_parent is not null here, because the timer starts only after it is set.
            if (m_parent.DutLoaded)
            {
                // Stopping first ends the polling, so Close is reached only once.
                m_statusTimer.Stop();
                this.Close();
            }
        }
    }
}
