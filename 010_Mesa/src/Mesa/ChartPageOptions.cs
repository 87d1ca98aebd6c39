/*
 * Chart page option flags, with vertical display as the only bit.
 */
using System;

namespace Mesa
{
	[Flags]
	public enum ChartPageOptions
	{
		None                    = 0x00,
		DisplayVertically       = 0x01,
	}
}
