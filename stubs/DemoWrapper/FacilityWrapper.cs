// Stand-in for the station's test engine and its DUT hardware: it runs simulated tests of
// simulated units so that the program runs without the station. The real engine is not
// available on these machines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using WLAN.Facility;

namespace DemoWrapper
{
    /// <summary>
    /// The settings read from FacilitySetting.xml beside the program; a missing file or element
    /// keeps the value given here.
    /// </summary>
    public class FacilitySetting
    {
        public int DutCount = 4;
        public int DutStartTestNo = 1;
        public bool IsNeedRestart = false;
        public bool StartTestByPopUpFrom = false;
        public bool NeedInputDutID = false;
        public int InputBarCodeNum = 1;
        public int PopUpScene = 0;
        public string DutName = "Demo WLAN DUT";
        public string PlannedSpeed = "Planned speed: 120 UPH";
        public RunSetting RunSetting = new RunSetting();
    }

    public class FacilityWrapper : IDisposable
    {
        private const int Ready = 1;
        private const int Running = 3;
        private const int Pass = 4;
        private const int Fail = 5;
        private const int Black = unchecked((int)0xFF000000);
        private const int Blue = unchecked((int)0xFF0000C0);
        private const int Green = unchecked((int)0xFF008000);
        private const int Red = unchecked((int)0xFFFF0000);

        private static readonly string SettingFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FacilitySetting.xml");
        private static readonly string[] Steps = { "TX power", "RX sensitivity", "Throughput" };

        /// <summary>
        /// One unit: its state, its counts and the log lines the program has not read yet.
        /// </summary>
        private class DutTask
        {
            public int Status = Ready;
            public bool Enabled = true;
            /// <summary>
            /// Raised by every start and stop; a worker whose run is no longer current ends.
            /// </summary>
            public int Run = 0;
            public bool IsMsgBox = false;
            public bool MsgBoxResult = false;
            public string Sn = "";
            public string Mac = "";
            public string Err = "";
            public string ErrDoubleLine = "";
            public int Pass = 0;
            public int Fail = 0;
            public Queue<PrintingContent> Lines = new Queue<PrintingContent>();
            public Queue<PrintingContent> Titles = new Queue<PrintingContent>();
        }

        private readonly object m_lock = new object();
        private readonly List<DutTask> m_tasks = new List<DutTask>();
        private readonly Random m_random = new Random();
        private readonly FacilitySetting m_setting = new FacilitySetting();
        private bool m_disposed = false;

        public FacilityWrapper()
        {
            if (File.Exists(SettingFile))
            {
                using (FileStream s = File.OpenRead(SettingFile))
                {
                    m_setting = (FacilitySetting)new XmlSerializer(typeof(FacilitySetting)).Deserialize(s);
                }
            }
        }

        public int GetDutCount() { return m_setting.DutCount; }
        public int GetDutStartTestNo() { return m_setting.DutStartTestNo; }
        public bool GetIsNeedRestart() { return m_setting.IsNeedRestart; }
        public bool isStartTestByPopUpFrom() { return m_setting.StartTestByPopUpFrom; }
        public bool isNeedInputDutID() { return m_setting.NeedInputDutID; }
        public int inputBarCodeNum() { return m_setting.InputBarCodeNum; }
        public int iGetPopUpScene() { return m_setting.PopUpScene; }

        public RunSetting GetConfig()
        {
            lock (m_lock)
            {
                return m_setting.RunSetting;
            }
        }

        public void SetConfig(RunSetting setting)
        {
            lock (m_lock)
            {
                m_setting.RunSetting = setting;
                using (FileStream s = File.Create(SettingFile))
                {
                    new XmlSerializer(typeof(FacilitySetting)).Serialize(s, m_setting);
                }
            }
        }

        public VersionInfo GetVersion()
        {
            VersionInfo info = new VersionInfo();
            info.SoftVerion = "DemoWrapper " + typeof(FacilityWrapper).Assembly.GetName().Version;
            info.DutName = m_setting.DutName;
            info.DutNameSize = info.DutName.Length;
            return info;
        }

        /// <summary>
        /// Hands out the next unit's handle, 0, 1, 2… up to the DUT count, then -1. The program
        /// passes -1 for the next free unit.
        /// </summary>
        public int CreatDutTask(int dutNo)
        {
            lock (m_lock)
            {
                if (m_tasks.Count >= m_setting.DutCount)
                {
                    return -1;
                }
                m_tasks.Add(new DutTask());
                return m_tasks.Count - 1;
            }
        }

        public bool DutHandleValid(int handle)
        {
            lock (m_lock)
            {
                return handle >= 0 && handle < m_tasks.Count;
            }
        }

        public bool isStartPopUpFromReday()
        {
            lock (m_lock)
            {
                return m_tasks.Count > 0;
            }
        }

        public void vSetDutEnable(int handle, bool enable)
        {
            lock (m_lock)
            {
                if (DutHandleValid(handle))
                {
                    m_tasks[handle].Enabled = enable;
                }
            }
        }

        /// <summary>
        /// Keeps a non-empty barcode as the unit's SN.
        /// </summary>
        public bool setInputData(int handle, string data)
        {
            lock (m_lock)
            {
                if (!DutHandleValid(handle) || string.IsNullOrEmpty(data))
                {
                    return false;
                }
                m_tasks[handle].Sn = data;
                return true;
            }
        }

        public void StartDutTest(int handle)
        {
            lock (m_lock)
            {
                if (!DutHandleValid(handle) || !m_tasks[handle].Enabled || m_tasks[handle].Status == Running)
                {
                    return;
                }
                DutTask task = m_tasks[handle];
                task.Status = Running;
                task.Run++;
                task.IsMsgBox = false;
                task.Err = "";
                task.ErrDoubleLine = "";
                task.Lines.Clear();
                task.Titles.Clear();
                int run = task.Run;
                Thread t = new Thread(() => RunTest(handle, task, run));
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// Ends a running test; the unit is Ready again for a new device.
        /// </summary>
        public void StopDutTest(int handle)
        {
            lock (m_lock)
            {
                if (!DutHandleValid(handle))
                {
                    return;
                }
                DutTask task = m_tasks[handle];
                task.Run++;
                task.Status = Ready;
                task.IsMsgBox = false;
                task.Sn = "";
                task.Err = "";
                task.ErrDoubleLine = "";
            }
        }

        public bool vGetIsMsgBox(int handle)
        {
            lock (m_lock)
            {
                return DutHandleValid(handle) && m_tasks[handle].IsMsgBox;
            }
        }

        public void vSetMsgBoxResult(int handle, bool result)
        {
            lock (m_lock)
            {
                if (vGetIsMsgBox(handle))
                {
                    m_tasks[handle].MsgBoxResult = result;
                    m_tasks[handle].IsMsgBox = false;
                }
            }
        }

        public DutTotalInfo GetDutInfo(int handle)
        {
            lock (m_lock)
            {
                DutTask task = m_tasks[handle];
                DutTotalInfo info = new DutTotalInfo();
                info.PassCount = task.Pass;
                info.FailedCount = task.Fail;
                info.TotalCount = task.Pass + task.Fail;
                info.IsMacUsed = task.Mac != "";
                info.MacString = task.Mac;
                info.SnString = task.Sn;
                info.IsDutValid = true;
                info.RunStatus = task.Status;
                info.ErrString = task.Err;
                info.ErrStringDoubleLine = task.ErrDoubleLine;
                info.PlannedSpeed = m_setting.PlannedSpeed;
                return info;
            }
        }

        public PrintingContent GetPrintingContent(int handle)
        {
            lock (m_lock)
            {
                return Next(m_tasks[handle].Lines);
            }
        }

        public PrintingContent GetPrinTitleContent(int handle)
        {
            lock (m_lock)
            {
                return Next(m_tasks[handle].Titles);
            }
        }

        public Statistics_CLR GetStatistics()
        {
            Statistics_CLR statistics = new Statistics_CLR();
            lock (m_lock)
            {
                foreach (DutTask task in m_tasks)
                {
                    statistics.PassCount += task.Pass;
                    statistics.FailedCount += task.Fail;
                }
            }
            statistics.TotalCount = statistics.PassCount + statistics.FailedCount;
            statistics.TesterSN = Environment.MachineName;
            return statistics;
        }

        /// <summary>
        /// Stops the workers; each ends at its next step.
        /// </summary>
        public void Dispose()
        {
            lock (m_lock)
            {
                m_disposed = true;
            }
        }

        private static PrintingContent Next(Queue<PrintingContent> lines)
        {
            return lines.Count > 0 ? lines.Dequeue() : new PrintingContent();
        }

        /// <summary>
        /// A simulated test: a title line, a few steps some hundreds of milliseconds apart, one
        /// question to the operator, then Pass or Fail.
        /// </summary>
        private void RunTest(int handle, DutTask task, int run)
        {
            // The program clears the log when it sees Running, so the first line waits for that.
            Thread.Sleep(300);
            lock (m_lock)
            {
                if (Ended(task, run))
                {
                    return;
                }
                task.Mac = string.Format("00:1A:2B:{0:X2}:{1:X2}:{2:X2}", m_random.Next(256), m_random.Next(256), m_random.Next(256));
                Print(task.Titles, "DUT " + (handle + 1) + "  SN: " + task.Sn + "\r\n", Blue);
                Print(task.Lines, "DUT " + (handle + 1) + " test start, SN: " + task.Sn + "\r\n", Blue);
                Print(task.Lines, "MAC " + task.Mac + "\r\n", Black);
            }
            string err = "";
            for (int i = 0; i < Steps.Length && err == ""; i++)
            {
                Thread.Sleep(400);
                lock (m_lock)
                {
                    if (Ended(task, run))
                    {
                        return;
                    }
                    // The device's verdict on this step.
                    if (m_random.Next(8) == 0)
                    {
                        err = "E" + (101 + i) + " " + Steps[i] + " FAIL";
                    }
                    Print(task.Lines, Steps[i] + (err == "" ? " ... PASS\r\n" : " ... FAIL\r\n"), err == "" ? Green : Red);
                    if (err == "" && i == Steps.Length - 1)
                    {
                        task.IsMsgBox = true;
                        Print(task.Lines, "Is the LED on? Space/Enter: Yes, Esc: No\r\n", Black);
                    }
                }
            }
            bool asking = err == "";
            while (true)
            {
                Thread.Sleep(50);
                lock (m_lock)
                {
                    if (Ended(task, run))
                    {
                        return;
                    }
                    if (asking && task.IsMsgBox)
                    {
                        continue;
                    }
                    if (asking && !task.MsgBoxResult)
                    {
                        err = "E104 LED FAIL";
                    }
                    task.Err = err;
                    task.ErrDoubleLine = string.Join("\r\n", err.Split(new char[] { ' ' }, 2));
                    if (err == "")
                    {
                        task.Pass++;
                        task.Status = Pass;
                    }
                    else
                    {
                        task.Fail++;
                        task.Status = Fail;
                    }
                    Print(task.Lines, err == "" ? "PASS\r\n" : "FAIL " + err + "\r\n", err == "" ? Green : Red);
                    return;
                }
            }
        }

        /// <summary>
        /// Under the lock: the run was stopped or restarted, or the engine was disposed.
        /// </summary>
        private bool Ended(DutTask task, int run)
        {
            return task.Run != run || m_disposed;
        }

        private static void Print(Queue<PrintingContent> lines, string text, int color)
        {
            PrintingContent line = new PrintingContent();
            line.bIsValide = true;
            line.NewContent = text;
            line.m_iColor = color;
            lines.Enqueue(line);
        }
    }
}
