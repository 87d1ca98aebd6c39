/*
 * Change flags for a chart page. Information combines the four low bits, and All combines all six.
 */
using System;

namespace Mesa
{
	[Flags]
	public enum ChartPageChange
	{
      None        = 0x00,
      Name        = 0x01,
      Count       = 0x02,
      Options     = 0x04,
      IsSystemPage = 0x08,

      Information = 0x0F,

      Splitters   = 0x10,
      ChartList   = 0x20,

      All         = 0x3F
	}
}
