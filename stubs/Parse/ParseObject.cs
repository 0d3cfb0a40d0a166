// Stand-in for the Parse SDK's ParseObject and ParseUser: objects of the game's server, kept in the stored object
// set of StandIn.Settings.ParsePath; saves send the changed keys, tasks complete at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		internal Dictionary<string, object> Data = new Dictionary<string, object>();
		internal readonly HashSet<string> Dirty = new HashSet<string>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }

		public string ObjectId { get; internal set; }

		public object this[string key]
		{
			get { return Data[key]; }
			set
			{
				Data[key] = value;
				Dirty.Add(key);
			}
		}

		public bool ContainsKey(string key)
		{
			return Data.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			object value = this[key];
			if (value is T || (value == null && default(T) == null))
			{
				return (T)value;
			}
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Add(string key, object value)
		{
			if (Data.ContainsKey(key))
			{
				throw new ArgumentException("Key already exists", key);
			}
			this[key] = value;
		}

		public Task SaveAsync()
		{
			return Store.Run(() => Store.Save(new[] { this }));
		}

		public Task FetchAsync()
		{
			return Store.Run(() => Store.Fetch(this));
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public static Task SaveAllAsync<T>(IEnumerable<T> objects) where T : ParseObject
		{
			return Store.Run(() => Store.Save(objects));
		}

		public override string ToString()
		{
			return ClassName + " " + ObjectId;
		}
	}

	public class ParseUser : ParseObject
	{
		public ParseUser() : base(Store.UserClass)
		{
		}

		public static ParseUser CurrentUser { get; internal set; }

		public static ParseQuery<ParseUser> Query
		{
			get { return new ParseQuery<ParseUser>(Store.UserClass); }
		}

		internal static void ResetState()
		{
			CurrentUser = null;
		}
	}
}
