/// <summary>
/// Schedules a native notification, passing title, message and seconds to NativeManager.
/// </summary>
public class Notification : BRIVONOR.Singleton<Notification> 
{

	public void SetNotification(string title, string msg, long second )
	{
		NativeManager.Instance.Call ("system.setNotification", title, msg, second);
	}
}
