// Stand-in for the station's test engine and its DUT hardware: the data types it hands to the
// program. The real engine is not available on these machines.
namespace DemoWrapper
{
    /// <summary>
    /// One line of a unit's log; bIsValide is false when no line was waiting.
    /// </summary>
    public class PrintingContent
    {
        public bool bIsValide;
        public string NewContent;
        /// <summary>
        /// The line's colour as 0xAARRGGBB.
        /// </summary>
        public int m_iColor;
    }

    /// <summary>
    /// A snapshot of one unit's task.
    /// </summary>
    public class DutTotalInfo
    {
        public int PassCount;
        public int FailedCount;
        public int TotalCount;
        public bool IsMacUsed;
        public string MacString;
        public string SnString;
        public bool IsDutValid;
        /// <summary>
        /// 0 Idle, 1 Ready, 2 Ready_NewDut, 3 Running, 4 Pass, 5 Fail.
        /// </summary>
        public int RunStatus;
        public string ErrString;
        public string ErrStringDoubleLine;
        public string PlannedSpeed;
    }

    /// <summary>
    /// The station's totals over all units.
    /// </summary>
    public class Statistics_CLR
    {
        public int PassCount;
        public int FailedCount;
        public int TotalCount;
        public string TesterSN;
    }
}

namespace WLAN.Facility
{
    public class RunSetting
    {
        public bool AutoRun;
        public bool SavePassFailNumberEnable;
    }

    public class VersionInfo
    {
        public string SoftVerion;
        public string DutName;
        public int DutNameSize;
    }
}
