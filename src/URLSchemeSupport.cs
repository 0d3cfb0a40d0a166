/*
 * Asks native iOS code whether a URL scheme can be opened; every other platform gets false.
 */
using System.Runtime.InteropServices;
using UnityEngine;
 
public static class URLSchemeSupport
{
	/// <summary>
	/// "__Internal" binds to a function linked into the iOS player itself.
	/// </summary>
	[DllImport("__Internal", EntryPoint = "_isURLSchemeSupported")]
	private static extern bool _isURLSchemeSupported(string urlScheme);

	public static bool isURLSchemeSupported(string urlScheme)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return _isURLSchemeSupported(urlScheme);
		}
		return false;
	}
}
