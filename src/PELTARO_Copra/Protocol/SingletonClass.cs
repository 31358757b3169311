namespace PELTARO
{
	/// <summary>Plain singleton: one instance made on first use.</summary>
	public class SingletonClass<T> where T : class, new()
	{
		private static T m_instance;

		public static T instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new T();
				}
				return m_instance;
			}
		}
	}
}
