// Stand-in for Unity's WWWForm: keeps the fields added, for a request that the offline device never sends.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
	}
}
