// Stand-in for the UnbiasedTime plugin (a clock the device's time setting cannot move): the machine's time plus a test's Offset.
using System;

public class UnbiasedTime
{
	static UnbiasedTime _instance;

	/// <summary>Stand-in only: added to the current time, so a test can move the clock.</summary>
	public static TimeSpan Offset = TimeSpan.Zero;

	public static UnbiasedTime Instance
	{
		get { return _instance ?? (_instance = new UnbiasedTime()); }
	}

	public DateTime Now()
	{
		return DateTime.Now + Offset;
	}
}
