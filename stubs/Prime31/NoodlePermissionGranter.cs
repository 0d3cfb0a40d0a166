// Stand-in for the Android runtime-permission plugin (NoodlePermissionGranter): the device asks at runtime and every permission is granted.
using System;
using StandIn;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission
	{
		WRITE_EXTERNAL_STORAGE,
		GET_ACCOUNTS
	}

	public static event Action<bool> APILevelCheckCallback;
	public static event Action<bool> PermissionRequestCallback;

	public static void CheckAPILevel()
	{
		Record.Add("NoodlePermissionGranter", "CheckAPILevel -> runtime permissions");
		APILevelCheckCallback?.Invoke(true);
	}

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		Record.Add("NoodlePermissionGranter", "GrantPermission " + permission + " -> granted");
		PermissionRequestCallback?.Invoke(true);
	}
}
