/*
 * Serializable enums describing reports: their type, column data types and alignment, sort
 * direction, aggregates, filter input kinds, and stored procedure roles.
 */
using System;

namespace MesaUtilities
{
	/// <summary>
	/// In each enum here the 0 member is INVALID or NONE, which is also the value of a new field of
	/// that type.
	/// </summary>
	[Serializable]
	public enum ReportTypes
	{
		INVALID = 0,
		BASIC = 1,
		CUSTOM = 2,
		SYSTEM = 3
	}

	[Serializable]
	public enum ReportColumnDataType
	{
		INVALID = 0,
		TEXT = 1,
		INTEGER = 2,
		DECIMAL = 3,
		DATE = 4,
		DATETIME = 5,
		BOOL = 6,
		GUID = 7
	}

	[Serializable]
	public enum ReportSortDirection
	{
		NONE = 0,
		ASC = 1,
		DESC = 2
	}

    [Serializable]
    public enum ReportAggregateTypes
    {
        NONE = 0,
        SUM = 1, 
        AVG = 2,
        MIN = 3,
        MAX = 4, 
        COUNT = 5
    }

	[Serializable]
	public enum ReportFilterTypes
	{
		NONE = 0,
		TEXT = 1,
		NUMBER = 2,
		NUMBERPICKER = 3,
		CHECKBOX = 4,
		RADIO = 5,
		BOOL = 6,
		DROPDOWN = 7,
		ACCOUNTSDROPDOWN = 8,
		LOOKUP = 9,
		DATE = 10,
		TAGMANAGER = 11,
		SIMPLEDATE = 12,
		HIDDEN = 13
	}

	[Serializable]
	public enum ReportStoredProcType
	{
		INVALID = 0,
		FILTER = 1,
		DATA = 2
	}

    [Serializable]
    public enum ReportAlignment
    {
        NONE = 0,
        LEFT = 1,
        CENTER = 2,
        RIGHT = 3
    }

    /// <summary>
    /// Same members and values as ReportAlignment, yet a distinct type, so converting between the
    /// two needs a cast.
    /// </summary>
    [Serializable]
    public enum ReportColumnAlignment
    {
        NONE = 0,
        LEFT = 1,
        CENTER = 2,
        RIGHT = 3
    }
}
