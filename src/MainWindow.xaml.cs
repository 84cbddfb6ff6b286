using System;
using System.Windows;
using System.Windows.Controls;

using System.Xml.Serialization;
using System.Windows.Threading;

using Wrapper;

using MessageBox = System.Windows.MessageBox;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Automation.Peers;

namespace Facility.Express
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window, INotifyPropertyChanged
    {
        #region >>> Properties

        public bool DutLoaded { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
 
        #endregion

        #region >>> Primary methods

        public MainWindow()
        {
            
                // Registers with the splash window before InitializeComponent, so polling of
                // DutLoaded begins during construction.
                App.SplashForm.ParentMainWindow = this;
                DataContext = this;
                // The splash window stays open while this is false.
                DutLoaded = false;
                InitializeComponent();
        }

        private void Load_Designated_DUT(Object obj)
        {
            // Setting this lets the splash window close on its next timer tick; no PropertyChanged
            // is raised here.
            DutLoaded = true;
        }

        #endregion
    }
}
