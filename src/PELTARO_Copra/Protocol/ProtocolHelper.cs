using System;

namespace PELTARO
{
	/// <summary>Helpers of the Copra protocol calls.</summary>
	public class ProtocolHelper
	{
		/// <summary>The device's time zone offset from UTC at that time, in hours.</summary>
		public float GetLocalOffset(DateTime time)
		{
			return (float)TimeZoneInfo.Local.GetUtcOffset(time).TotalHours;
		}
	}
}
