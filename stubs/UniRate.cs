// Stands in for UniRate (rate-this-app prompt): a plain stand-in written for this project; calls are recorded, no prompt is shown.
using System.Collections.Generic;

public class UniRate {
	public static readonly UniRate Instance = new UniRate();
	public List<string> Calls = new List<string>();
	public void LogEvent(bool canPrompt) { Calls.Add("LogEvent " + canPrompt); }
	public void OpenRatePage() { Calls.Add("OpenRatePage"); }
}
