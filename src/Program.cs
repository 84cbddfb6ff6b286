/*
 * Shared state used by every thread (the splash screen, the FacilityWrapper and the disposing
 * flag) lives in one static holder. Main shows the splash and runs App, which refuses a second
 * copy of the same executable and kills the process on exit.
 */
using System;
using System.Windows;
using DemoWrapper;
using System.Diagnostics;

namespace Facility.Express
{
    public static class Program
    {
        internal static SplashScreen splash = new SplashScreen();
        internal static FacilityWrapper mtWrapper = new FacilityWrapper();
        internal static volatile bool disposing = false;

        [STAThread]
        public static void Main()
        {
            // show spalsh text
            splash.Show();

            App a = new App();
            a.Run();
        }
    }

    public class App : Application
    {
        public static System.Globalization.CultureInfo CurrentCulture; 

        public App()
        {
            //获取当前系统语言
            CurrentCulture = CultureManager.Instance;
            #region 确保单一实例
            bool killMyself=false;
			// A second copy is any other process with the same name and executable path; finding
			// one makes this process show a message and kill itself.
			string current=Process.GetCurrentProcess().MainModule.FileName;
			Process me =Process.GetCurrentProcess();
			Process[] ps =Process.GetProcessesByName(me.ProcessName);
			foreach(Process pp in ps)
			{    
			    //得到所有打开的进程
			    if(pp.Id!=me.Id&&pp.MainModule.FileName==current)
			    {   
					//检查是否已经运行
					MessageBox.Show("程序已经运行！"); //程序已经运行的信息提示
					Process.GetCurrentProcess().Kill();
					killMyself=true;
				}
			}
            #endregion
            if(killMyself == false)
            {
			    // The main window is loaded only when no other copy was found.
			    StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            }

        }


        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // The process is then killed, which also ends foreground threads that are still
            // polling.
            GC.Collect();

            // 没杀死线程， 太折腾了，  杀了整个 程序
            Process.GetCurrentProcess().Kill();
        }
    }
}
