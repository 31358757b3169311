// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: no Java VM runs here, so making one throws, as Unity does
// where there is no Android player.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args) { throw new Exception("No Java VM: AndroidJavaObject " + className); }
		public T Get<T>(string fieldName) { throw new Exception("No Java VM"); }
		public T Call<T>(string methodName, params object[] args) { throw new Exception("No Java VM"); }
		public T GetStatic<T>(string fieldName) { throw new Exception("No Java VM"); }
		public void CallStatic(string methodName, params object[] args) { throw new Exception("No Java VM"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw new Exception("No Java VM: AndroidJavaClass " + className); }
	}
}
