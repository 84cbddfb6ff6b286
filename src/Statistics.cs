/*
 * A user control that exposes a serial-number text, pass, fail and total counts, and a yield text
 * as dependency properties, so XAML can bind to them and code can set them. Each wrapper property
 * only calls GetValue and SetValue, with no validation or change callback. TotalCount and TotalFPY
 * are not computed from the other counts here and must be set separately.
 */
using System.Windows;
using System.Windows.Controls;

namespace Facility.Express
{
    /// <summary>
    /// Statistics.xaml 的交互逻辑
    /// </summary>
    public partial class Statistics : UserControl
    {
        public Statistics()
        {
            InitializeComponent();
        }
		
		/// <summary>
		/// XAML and GetValue find the property through this registered name, so the wrapper's name
		/// has to match it.
		/// </summary>
		public static readonly DependencyProperty SNStringProperty = DependencyProperty.Register(
            "SNString", typeof(string), typeof(Statistics), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// XAML bindings reach the dependency property directly and skip this wrapper, so logic
        /// added to the setter would not run for them.
        /// </summary>
        public string SNString
        {
            get { return (string)GetValue(SNStringProperty); }
            set { SetValue(SNStringProperty, value); }
        }

        public static readonly DependencyProperty PassCountProperty = DependencyProperty.Register(
            "PassCount", typeof(int), typeof(Statistics), new UIPropertyMetadata(0));
        public int PassCount
        {
            get { return (int)GetValue(PassCountProperty); }
            set { SetValue(PassCountProperty, value); }
        }

        public static readonly DependencyProperty FailedCountProperty = DependencyProperty.Register(
            "FailedCount", typeof(int), typeof(Statistics), new UIPropertyMetadata(0));
        public int FailedCount
        {
            get { return (int)GetValue(FailedCountProperty); }
            set { SetValue(FailedCountProperty, value); }
        }

        /// <summary>
        /// A string, not a number, whose default is the text NA, so the caller chooses its format.
        /// </summary>
        public static readonly DependencyProperty TotalFPYProperty = DependencyProperty.Register(
            "TotalFPY", typeof(string), typeof(Statistics), new UIPropertyMetadata("NA"));
        public string TotalFPY
        {
            get { return (string)GetValue(TotalFPYProperty); }
            set { SetValue(TotalFPYProperty,value); }
        }

        /// <summary>
        /// With the defaults, PassCount, FailedCount and TotalCount all read 0.
        /// </summary>
        public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register(
            "TotalCount", typeof(int), typeof(Statistics), new UIPropertyMetadata(0));

        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

    }
}
