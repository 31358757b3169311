// Stand-in for UnityEngine.Events: an event whose listeners run when it is invoked (the inspector's calls are added
// by the host as AddListener).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_listeners.Add(call); }

		public void Invoke() { foreach (UnityAction call in m_listeners.ToArray()) call(); }
	}
}
