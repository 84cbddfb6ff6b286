/*
 * Declares shared types for laying out units on a board: layout choices, the signatures of two
 * events (a unit changing size, a board applying a template), their argument classes and status
 * enums. Both argument classes set their values only in their constructors and give handlers
 * read-only access.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Facility.Express
{
    /// <summary>
    /// The numeric values run in order but are not the unit count: FourDut2_2 is 5 and EightDut is
    /// 10, so the count cannot be read from the value.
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

    /// <summary>
    /// Handlers get the container whose size mode changes, along with its old and new modes.
    /// </summary>
    public delegate void DutSizeChagedEventHandler(DutContainer sender, DutSizeChangedEventArgs e);

    public delegate void DutLayoutTemplateChangedEventHandler(DutTemplateBoard sender, DutLayoutTemplateChangedEventArgs e);

    /// <summary>
    /// The mode a unit leaves and the mode it asks for.
    /// </summary>
    public class DutSizeChangedEventArgs : EventArgs
    {
        public DutSizeChangedEventArgs(DutSizeMode oldMode, DutSizeMode newMode)
        {
            OldMode = oldMode;
            NewMode = newMode;
        }

        public DutSizeMode OldMode { get; private set; }
        public DutSizeMode NewMode { get; private set; }
    }

    /// <summary>
    /// The units a board laid out, and the grid that holds them.
    /// </summary>
    public class DutLayoutTemplateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Keeps the list reference it is given, so later changes to that list show through
        /// NewControls.
        /// </summary>
        public DutLayoutTemplateChangedEventArgs(bool templateApplied, List<DutContainer> newControls, Grid parentGrid)
        {
            TemplateApplied = templateApplied;
            NewControls = newControls;
            ParentGrid = parentGrid;
        }

        public bool TemplateApplied { get; private set; }
        public List<DutContainer> NewControls { get; private set; }
        public Grid ParentGrid { get; private set; }
    }

    /// <summary>
    /// Normal is 0, so it is the default value of any unset field of this type.
    /// </summary>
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
    /// Idle is 0 and is therefore the default; Pass and Fail come after Running in numeric order.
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
