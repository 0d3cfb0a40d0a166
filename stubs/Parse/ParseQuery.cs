// Stand-in for the Parse SDK's ParseQuery<T>: a chained query over one class of the stored object set (100 results
// unless Limit says otherwise, at most 1000, as the server does).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string _className;
		readonly List<Func<Dictionary<string, object>, bool>> _where = new List<Func<Dictionary<string, object>, bool>>();
		readonly List<string> _includes = new List<string>();
		int _limit = 100;
		string _orderBy;

		internal ParseQuery(string className)
		{
			_className = className;
		}

		ParseQuery<T> With(Action<ParseQuery<T>> change)
		{
			var query = new ParseQuery<T>(_className) { _limit = _limit, _orderBy = _orderBy };
			query._where.AddRange(_where);
			query._includes.AddRange(_includes);
			change(query);
			return query;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return With(q => q._where.Add(row => Store.Matches(Store.Value(row, key), value)));
		}

		public ParseQuery<T> WhereExists(string key)
		{
			return With(q => q._where.Add(row => Store.Value(row, key) != null));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var list = values.Cast<object>().ToList();
			return With(q => q._where.Add(row => list.Any(v => Store.Matches(Store.Value(row, key), v))));
		}

		public ParseQuery<T> Include(string key)
		{
			return With(q => q._includes.Add(key));
		}

		public ParseQuery<T> Limit(int count)
		{
			return With(q => q._limit = Math.Min(count, 1000));
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return With(q => q._orderBy = key);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Store.Run<IEnumerable<T>>(() => Store.Find(_className, row => _where.All(w => w(row)), _orderBy, _limit, _includes).Cast<T>().ToList());
		}
	}
}
