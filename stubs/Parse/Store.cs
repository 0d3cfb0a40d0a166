// Stand-in for the Parse server: the stored object set, one JSON file (StandIn.Settings.ParsePath)
// {"<Class>": [{"objectId": "...", "<key>": value | {"__pointer": "<Class>", "objectId": "..."}}]}, read at each query and written at each save.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StandIn;

namespace Parse
{
	static class Store
	{
		internal const string UserClass = "_User";
		static readonly string[] Hidden = { "objectId", "authData", "createdAt", "updatedAt", "ACL" };

		internal static Task Run(Action action)
		{
			return Run<object>(() => { action(); return null; });
		}

		internal static Task<T> Run<T>(Func<T> func)
		{
			try
			{
				return Task.FromResult(func());
			}
			catch (ParseException e)
			{
				return Task.FromException<T>(e);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e));
			}
		}

		internal static Dictionary<string, object> Load()
		{
			try
			{
				return Services.ReadJson(Settings.ParsePath) as Dictionary<string, object> ?? new Dictionary<string, object>();
			}
			catch (InvalidDataException e)
			{
				throw new ParseException(ParseException.ErrorCode.InternalServerError, e.Message, e);
			}
		}

		internal static List<object> Rows(Dictionary<string, object> root, string className)
		{
			object rows;
			if (!root.TryGetValue(className, out rows) || !(rows is List<object>))
			{
				root[className] = rows = new List<object>();
			}
			return (List<object>)rows;
		}

		internal static Dictionary<string, object> Row(Dictionary<string, object> root, string className, string objectId)
		{
			return Rows(root, className).OfType<Dictionary<string, object>>().FirstOrDefault(r => Value(r, "objectId") as string == objectId);
		}

		internal static object Value(Dictionary<string, object> row, string key)
		{
			object value;
			return row.TryGetValue(key, out value) ? value : null;
		}

		internal static string NewId()
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			byte[] bytes = Guid.NewGuid().ToByteArray();
			return new string(bytes.Take(10).Select(b => chars[b % chars.Length]).ToArray());
		}

		internal static void Save<T>(IEnumerable<T> objects) where T : ParseObject
		{
			Dictionary<string, object> root = Load();
			var saved = new List<ParseObject>();
			foreach (T obj in objects)
			{
				SaveInto(root, obj, saved);
			}
			Services.WriteJson(Settings.ParsePath, root);
			foreach (ParseObject obj in saved)
			{
				obj.Dirty.Clear();
			}
			Record.Add("Parse", "save " + string.Join(", ", saved));
		}

		static void SaveInto(Dictionary<string, object> root, ParseObject obj, List<ParseObject> saved)
		{
			if (saved.Contains(obj))
			{
				return;
			}
			saved.Add(obj);
			foreach (string key in obj.Dirty)
			{
				var pointer = obj.Data[key] as ParseObject;
				if (pointer != null && pointer.ObjectId == null)
				{
					SaveInto(root, pointer, saved);
				}
			}
			Dictionary<string, object> row;
			if (obj.ObjectId == null)
			{
				obj.ObjectId = NewId();
				row = new Dictionary<string, object> { { "objectId", obj.ObjectId } };
				Rows(root, obj.ClassName).Add(row);
			}
			else if ((row = Row(root, obj.ClassName, obj.ObjectId)) == null)
			{
				throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found: " + obj);
			}
			foreach (string key in obj.Dirty)
			{
				row[key] = Encode(obj.Data[key]);
			}
		}

		internal static void Fetch(ParseObject obj)
		{
			Dictionary<string, object> root = Load();
			Dictionary<string, object> row = obj.ObjectId != null ? Row(root, obj.ClassName, obj.ObjectId) : null;
			if (row == null)
			{
				throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found: " + obj);
			}
			Dictionary<string, object> data = Fill(Create(obj.ClassName), row, root, null).Data;
			foreach (string key in obj.Dirty)
			{
				data[key] = obj.Data[key];
			}
			obj.Data = data;
		}

		internal static List<ParseObject> Find(string className, Func<Dictionary<string, object>, bool> where, string orderBy, int limit, List<string> includes)
		{
			Dictionary<string, object> root = Load();
			IEnumerable<Dictionary<string, object>> rows = Rows(root, className).OfType<Dictionary<string, object>>().Where(where);
			if (orderBy != null)
			{
				rows = rows.OrderBy(r => Value(r, orderBy), Comparer<object>.Create(Compare));
			}
			List<ParseObject> found = rows.Take(limit).Select(r => Fill(Create(className), r, root, includes)).ToList();
			Record.Add("Parse", "find " + className + ": " + found.Count);
			return found;
		}

		internal static ParseObject Create(string className)
		{
			return className == UserClass ? new ParseUser() : new ParseObject(className);
		}

		internal static ParseObject Fill(ParseObject obj, Dictionary<string, object> row, Dictionary<string, object> root, List<string> includes)
		{
			obj.ObjectId = Value(row, "objectId") as string;
			foreach (KeyValuePair<string, object> field in row)
			{
				if (!Hidden.Contains(field.Key))
				{
					obj.Data[field.Key] = Decode(field.Value, root, includes != null && includes.Contains(field.Key));
				}
			}
			return obj;
		}

		static object Encode(object value)
		{
			var obj = value as ParseObject;
			if (obj != null)
			{
				return new Dictionary<string, object> { { "__pointer", obj.ClassName }, { "objectId", obj.ObjectId } };
			}
			if (value is DateTime)
			{
				return ((DateTime)value).ToString("o");
			}
			if (value is IDictionary)
			{
				var dict = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					dict[entry.Key.ToString()] = Encode(entry.Value);
				}
				return dict;
			}
			if (value is IList)
			{
				return ((IList)value).Cast<object>().Select(Encode).ToList();
			}
			return value;
		}

		static object Decode(object value, Dictionary<string, object> root, bool include)
		{
			var dict = value as Dictionary<string, object>;
			string className = dict != null ? Value(dict, "__pointer") as string : null;
			if (className != null)
			{
				ParseObject obj = Create(className);
				obj.ObjectId = Value(dict, "objectId") as string;
				Dictionary<string, object> row = include ? Row(root, className, obj.ObjectId) : null;
				return row != null ? Fill(obj, row, root, null) : obj;
			}
			if (dict != null)
			{
				return dict.ToDictionary(e => e.Key, e => Decode(e.Value, root, false));
			}
			var list = value as List<object>;
			return list != null ? list.Select(v => Decode(v, root, false)).ToList() : value;
		}

		/// <summary>Whether a stored value equals a query value: pointers by class and objectId, numbers by value, an array by any element.</summary>
		internal static bool Matches(object stored, object wanted)
		{
			var obj = wanted as ParseObject;
			var pointer = stored as Dictionary<string, object>;
			if (obj != null)
			{
				return pointer != null && obj.ObjectId != null && Value(pointer, "__pointer") as string == obj.ClassName && Value(pointer, "objectId") as string == obj.ObjectId;
			}
			if (pointer != null && pointer.ContainsKey("__pointer"))
			{
				return false;
			}
			if (stored is List<object>)
			{
				return ((List<object>)stored).Any(item => Matches(item, wanted));
			}
			if (IsNumber(stored) && IsNumber(wanted))
			{
				return Convert.ToDouble(stored) == Convert.ToDouble(wanted);
			}
			return Equals(stored, wanted);
		}

		static int Compare(object a, object b)
		{
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (IsNumber(a) && IsNumber(b))
			{
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			return string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b));
		}

		static bool IsNumber(object value)
		{
			return value is int || value is long || value is double || value is float || value is short || value is decimal;
		}
	}
}
