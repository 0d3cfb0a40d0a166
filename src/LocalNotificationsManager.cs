using UnityEngine;

// Owner of the platform's local notifications.
public class LocalNotificationsManager : Singleton<LocalNotificationsManager>
{
	protected LocalNotificationsManager()
	{
	}

	public void Init()
	{
	}
}
