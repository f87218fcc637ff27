using System;

namespace BRIVONOR
{
	/// <summary>
	/// This creates the instance lazily on first access. It has no locking, so it is intended for
	/// main-thread use only.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T _instance;

		public static T Instance =>
			GetInstance();

		public static T I =>
			GetInstance();

		public static T GetInstance()
		{
			if (_instance == null)
			{
				_instance = Activator.CreateInstance<T>();
			}
			return _instance;
		}
	}
}
