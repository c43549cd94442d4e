/*
 * Calendar units as distinct powers of two, so they can combine as flags.
 */
using UnityEngine;

namespace PluginProps
{
	public enum CalendarUnit{
		Year = 4,
		Month = 8,
		Day = 16,
		Hour = 32,
		Minute = 64,
		Second = 128,
		Week = 256
	}
}
