/*
 * Turns a refresh time into a short age phrase by comparing it with the current UTC time through a
 * ladder of thresholds, from seconds up to 30 days.
 */
using System;
using TALROVEX;

public class RelativeTime {
	public static String ToString(DateTime t) {
		// Compared with UtcNow, so t must be in UTC; a local time would shift every bucket.
		DateTime now 		= DateTime.UtcNow;
		TimeSpan s 			= now.Subtract(t);
		double dTotal 		= s.TotalSeconds;
		
		if (dTotal < 0)
			return Kernel._("not yet");
		
		if (dTotal < 60) 
			return Kernel._("just updated" );
		
		if (dTotal < 60*2) 
			return Kernel._("a minute ago" );
		
		// Below 45 minutes, s.Minutes is the whole minute count: 30 m 40 s gives 30.
		if (dTotal < 60*45 )
			return s.Minutes +" "+ Kernel._("minutes ago");
		
		if (dTotal < 60*90 )
			return Kernel._("an hour ago");
		
		// Here s.Hours is the whole hour count: 5 h 10 m gives 5.
		if (dTotal < 60*60*24 )
			return s.Hours +" "+ Kernel._("hours ago");
		
		if (dTotal < 60*60*48 )
			return Kernel._("yesterday");
		
		// 3 days 4 hours gives 3. From 30 days on, the time falls through to the final not-updated
		// phrase.
		if (dTotal < 60*60*24*30 )
			return s.Days +" "+ Kernel._("days ago");
		
		return Kernel._("not updated");
	}
}
