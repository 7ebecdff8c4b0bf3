/*
 * Counts whole seconds from a fixed UTC base instant and compares two such counts by calendar day.
 */
using System;
using UnityEngine;

public static class DateTimeUtil
{
	public static readonly DateTime BaseDateTime = new DateTime (2010, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
	public static long BaseTicks;
	static DateTimeUtil()
	{
		BaseTicks = BaseDateTime.Ticks;

	}
	public static long CurrentTimeLong()
	{
		System.DateTime now = DateTime.Now;
		System.TimeSpan ts = now - BaseDateTime;
		double sec = ts.TotalSeconds;
		long ut = Convert.ToInt64 (sec);
		return ut;
	}
	/// <summary>
	/// Each count becomes ticks as count × 10,000,000 + BaseTicks; the result is true only when src
	/// falls on an earlier calendar day than now, e.g. day 40 against day 41 of the same year.
	/// </summary>
	public static bool CheckFuture(long src, long now)
	{
		// GML:ds_dateから受け取ったデータは UTCその物なのでDatekind.Utcを設定する
		DateTime start = DateTime.SpecifyKind (new DateTime (src * 10000 * 1000 + BaseTicks, DateTimeKind.Utc), DateTimeKind.Local);
		DateTime now_t = DateTime.SpecifyKind (new DateTime (now * 10000 * 1000 + BaseTicks, DateTimeKind.Utc), DateTimeKind.Local);

		if(start.Year<now_t.Year)
		{
			return true;
		}

		return start.Year==now_t.Year && start.DayOfYear<now_t.DayOfYear;
	}
}
