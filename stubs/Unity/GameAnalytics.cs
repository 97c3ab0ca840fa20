// Stand-in for the GameAnalytics plug-in: design, error and business events are written to the log (Debug.Log)
// and kept in GA_Queue.events; a submit only logs how many were sent. Nothing leaves the machine.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_Error Error = new GA_Error();
	public readonly GA_Business Business = new GA_Business();
}

public class GA_Design
{
	public void NewEvent(string eventName) { GA_Queue.Push("design " + eventName); }
}

public class GA_Error
{
	public enum SeverityType { critical, error, warning, info, debug }

	public void NewEvent(SeverityType severity, string message) { GA_Queue.Push("error " + severity + " " + message); }
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount) { GA_Queue.Push("business " + eventName + " " + amount + " " + currency); }
}

public static class GA_Queue
{
	// Every event so far, oldest first; `queued` of them wait for the next submit.
	public static readonly List<string> events = new List<string>();
	static int queued;

	internal static void Push(string e)
	{
		events.Add(e);
		queued++;
		Debug.Log("GA " + e);
	}

	public static void ForceSubmit()
	{
		if (queued > 0) Debug.Log("GA submitted " + queued + " event(s)");
		queued = 0;
	}
}
