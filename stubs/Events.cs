// Stand-in for the Unity engine's events (UnityEngine.Events): UnityAction and UnityEvent.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			calls.RemoveAll(c => c == call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		// Calls the listeners present when Invoke starts, in the order they were added.
		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
			{
				call();
			}
		}
	}
}
