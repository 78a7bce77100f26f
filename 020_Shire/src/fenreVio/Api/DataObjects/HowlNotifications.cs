/*
 * Groups trigger-based notification texts; each TriggerMessage hands out its messages in rotation
 * and can substitute a token across all of them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class HowlNotifications
	{
		public List<TriggerMessage> TriggerBasedNotifications { get; set; }
		public class TriggerMessage
		{
			[JsonIgnore]
			private int next;
			public string TriggerName { get; set; }
			public string TriggerType { get; set; }
			public string ActionMessage { get; set; }
			public List<string> Messages { get; set; }
			public string NextMessage()
			{
				// With three messages, calls return indices 0, 1, 2, 0; Messages must not be
				// empty, as the index is taken modulo its count.
				return Messages[next++ % Messages.Count];
			}
			public void LanguageTokenizing(string token, string value)
			{
				// Replacement happens in place, so it carries over to every later NextMessage
				// call.
				for (int i = 0; i < Messages.Count; i++)
				{
					Messages[i] = Messages[i].Replace(token, value);
				}
			}
		}
	}
}
