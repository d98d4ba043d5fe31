// Stand-in for the Android analytics plugin: keeps the events the game logs and its last page view.
using System.Collections.Generic;

public class GoogleAnalyticsAndroid : GoogleAnalytics
{
	public class LoggedEvent
	{
		public string category;
		public string action;
		public string label;
		public long value;
	}

	public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

	// There is no tracker session to start.
	public override void OnStart()
	{
	}

	public override void LogEvent(string category, string action, string opt_label = null, long opt_value = 0)
	{
		LoggedEvent e = new LoggedEvent();
		e.category = category;
		e.action = action;
		e.label = opt_label;
		e.value = opt_value;
		Events.Add(e);
	}

	public override void LogPageView(string page)
	{
		LastPageView = page;
	}
}
