// Stand-in for the Google Analytics plug-in: prints what it would log.
using System;

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics Instance = new GoogleAnalytics();

	public void LogScreen(string _screen) { Console.WriteLine("analytics: screen " + _screen); }

	public void LogEvent(string _category, string _action, string _label, long _value)
	{
		Console.WriteLine("analytics: event " + _category + " / " + _action + " / " + _label + " / " + _value);
	}
}
