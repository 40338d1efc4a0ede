// Replaces the Google Analytics V4 Unity plugin: each hit is printed and kept in GoogleAnalyticsV4.sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
	public static List<string> sent = new List<string>();

	void Send(string hit) {
		sent.Add(hit);
		System.Console.WriteLine("[analytics] " + hit);
	}

	public void StartSession() { Send("session start"); }
	public void StopSession() { Send("session stop"); }
	public void LogScreen(string title) { Send("screen " + title); }
	public void LogEvent(EventHitBuilder builder) { Send("event " + builder); }
}

public class EventHitBuilder {
	string category, action, label;
	long value;

	public EventHitBuilder SetEventCategory(string c) { category = c; return this; }
	public EventHitBuilder SetEventAction(string a) { action = a; return this; }
	public EventHitBuilder SetEventLabel(string l) { label = l; return this; }
	public EventHitBuilder SetEventValue(long v) { value = v; return this; }

	public override string ToString() { return category + "/" + action + "/" + label + "/" + value; }
}
