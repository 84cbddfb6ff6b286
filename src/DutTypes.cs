namespace Facility.Express
{
    /// <summary>
    /// Values with a suffix such as 2_2 or 3_2 are the same device count as the plain entry before
    /// them, in a different arrangement.
    /// </summary>
    public enum DutLayoutType
    {
        None = 0,
        SingleOne = 1,
        TwoDut = 2,
        ThreeDut = 3,
        FourDut = 4,
        FourDut2_2 = 5,
        FiveDut = 6,
        SixDut = 7,
        SixDut3_2 = 8,
        SevenDut = 9,
        EightDut = 10,
    }

    public delegate void DutSizeChagedEventHandler(DutContainer sender, DutSizeChangedEventArgs e);

    public enum DutSizeMode
    {
        Normal = 0,
        Maximized = 1,
    }

    public enum DutTaskStataus
    {
        Normal = 0,
        Disposing = 1,
        Disposed = 2,
    }

    /// <summary>
    /// Ready_NewDut is a separate ready state from Ready.
    /// </summary>
    public enum TestingStataus
    {
        Idle = 0,
        Ready = 1,
        Ready_NewDut = 2,
        Running = 3,
        Pass = 4,
        Fail = 5,
    }
}
