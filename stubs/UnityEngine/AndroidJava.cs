// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: the few Android classes the scripts call by name, answered as a phone that grants the permissions the game asks for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>
		/// Only these names answer; SDK_INT is always 28 here, where Unity reads the device's
		/// value.
		/// </summary>
		static readonly Dictionary<string, Func<object[], object>> _members = new Dictionary<string, Func<object[], object>>
		{
			{ "com.unity3d.player.UnityPlayer.currentActivity", args => new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") },
			{ "com.cytera.maleficent.PermissionsActivity.hasAllPermissionsGranted", args => NoodlePermissionGranter.Granted.Count == Enum.GetValues(typeof(NoodlePermissionGranter.NoodleAndroidPermission)).Length },
			{ "android.os.Build$VERSION.SDK_INT", args => 28 },
		};

		readonly string _className;

		/// <summary>
		/// The arguments are ignored, unlike Unity, which passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)Member(fieldName, new object[0]);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)Member(methodName, args);
		}

		public void Dispose()
		{
		}

		object Member(string name, object[] args)
		{
			Func<object[], object> member;
			if (!_members.TryGetValue(_className + "." + name, out member))
			{
				throw new InvalidOperationException("No Android member " + _className + "." + name + " in the stand-in");
			}
			StandIn.Record.Add("Android", _className + "." + name);
			return member(args);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
