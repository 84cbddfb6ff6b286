/*
 * Adds two members to the main window's partial class: the property-change event and a loader
 * callback that marks a unit as loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Xml.Serialization;
using System.Windows.Threading;

using DemoWrapper;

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

        /// <summary>
        /// Required by INotifyPropertyChanged; WPF bindings subscribe to it to refresh their
        /// values.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
 
        #endregion

        #region >>> Primary methods

        /// <summary>
        /// The argument is not read here; setting m_loaded is the method's only effect.
        /// </summary>
        private void Load_Designated_DUT(Object obj)
        {
            m_loaded = true;
        }

        #endregion
    }
}
