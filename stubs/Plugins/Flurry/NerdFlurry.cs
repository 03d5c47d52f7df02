// Stand-in for the NerdFlurry analytics bridge: sends nothing; every call it was given is kept in Events.
using System.Collections.Generic;

public class NerdFlurry
{
	public class Event
	{
		public string call;       // StartSession, EndSession, LogEvent or EndTimedEvent
		public string id;         // the event id (the api key for StartSession)
		public Dictionary<string, string> parameters;
		public bool timed;
	}

	public static readonly List<Event> Events = new List<Event>();

	public void StartSession(string apiKey)
	{
		Events.Add(new Event { call = "StartSession", id = apiKey });
	}

	public void EndSession()
	{
		Events.Add(new Event { call = "EndSession" });
	}

	public void LogEvent(string eventId, bool timed)
	{
		Events.Add(new Event { call = "LogEvent", id = eventId, timed = timed });
	}

	public void LogEvent(string eventId, Dictionary<string, string> parameters, bool timed)
	{
		Events.Add(new Event { call = "LogEvent", id = eventId, parameters = parameters, timed = timed });
	}

	public void EndTimedEvent(string eventId)
	{
		Events.Add(new Event { call = "EndTimedEvent", id = eventId });
	}
}
