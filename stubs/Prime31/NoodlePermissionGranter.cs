// Stand-in for the Android runtime-permission plugin (NoodlePermissionGranter): the device asks at runtime and every permission is
// granted, then kept granted (Granted, read by the Android classes' stand-in).
using System;
using System.Collections.Generic;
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

	internal static readonly HashSet<NoodleAndroidPermission> Granted = new HashSet<NoodleAndroidPermission>();

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		Granted.Add(permission);
		Record.Add("NoodlePermissionGranter", "GrantPermission " + permission + " -> granted");
		PermissionRequestCallback?.Invoke(true);
	}

	// Tests: subscribers of forgotten objects go with them, and the device grants nothing yet.
	internal static void ResetState()
	{
		APILevelCheckCallback = null;
		PermissionRequestCallback = null;
		Granted.Clear();
	}
}
