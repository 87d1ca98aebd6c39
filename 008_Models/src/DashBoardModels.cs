/*
 * Declares named integer constants for deposit slip printing, e-mail formats, calendar and
 * timeline views, chart kinds, form designer edits, notifications and actions. The enums hold no
 * methods or state, and several reserve -1 as an invalid value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models
{
    /// <summary>
    /// No member is 0, so default(PrintDepositSlip) matches no name.
    /// </summary>
    public enum PrintDepositSlip
    {
        INVALID = -1,
        SLIPANDSUMMARY =1,
        SUMMARYONLY =2
    }
    public enum EmailFormatTypes
    {
        Invalid=-1,
        Text=0,
        HTML=1
    }
    public enum CalendarViewType
    {
        Day,
        Week,
        Month,
        Timeline,
        List,
        Unit,
        Tasks
    }
    public enum TimelineRange
    {
        Day = 0,
        Week,
        Month,   
    }

    public enum TimelineLayout
    {
        Vertical = 0,
        Horizontal
    }

    //Flot chart codes-------
    public enum FlotChartType
    {
        InValid=-1,
        BarFlotChart = 1,
        BarsStackedFlotChart,
        BarsNotStackedFlotChart,
        LineFlotChart,
        LinesStackedFlotChart,
        LinesNotStackedFlotChart,
        PieFlotChart,
        DonutFlotChart,
        PyramidFlotChart,
        FunnelFlotChart,
    }
    /// <summary>
    /// Numbering starts at 1 and counts up, so EditProperties is 8 and 0 matches no member.
    /// </summary>
    public enum FormDesignerActions
    {
        ClearCell = 1,
        InsertRowAfter,
        InsertRowBefore,
        InsertColumnAfter,
        InsertColumnBefore,
        DeleteRow,
        DeleteColumn,
        EditProperties
    }
    /// <summary>
    /// Reminder follows -1 with no number, so it is 0, Disconnected is 1 and SystemMessage is 2.
    /// </summary>
    public enum NotificationType
    {
        Invalid =-1,
        Reminder,
        Disconnected,
        SystemMessage
    }
    public enum ActionType
    {
        Custom = -1,
        CreateNew = 0,
        Edit,
        CreateNewLinked,
        Delete,
        Refresh,
        Complete,
        Reopen,
        GoBack,
        Security,
        FormLayout,
        ViewNotification,
        ActivityReminder,
        OpenReminders
    }
}
