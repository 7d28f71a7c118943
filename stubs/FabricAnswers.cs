// Replacement for Fabric Answers (outside library, Fabric.Answers): custom events recorded for the host and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
	public class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
			Host.Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, customAttributes));
			string text = "Answers: " + eventName;
			if (customAttributes != null)
			{
				foreach (KeyValuePair<string, object> pair in customAttributes)
				{
					text += " " + pair.Key + "=" + pair.Value;
				}
			}
			Debug.Log(text);
		}
	}
}
