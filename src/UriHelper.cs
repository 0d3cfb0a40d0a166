using System;
using System.Collections.Generic;
using System.Linq;

public static class UriHelper
{
	public static Dictionary<string, string> DecodeQueryParameters(this Uri uri)
	{
		if (uri == null || uri.Query.Length == 0)
			return new Dictionary<string, string>();
		
		// Drops the leading '?' and empty parts. Values stay encoded and may hold '='; a name without
		// '=' maps to null; a name given twice keeps its first value.
		return uri.Query.Substring(1)
			.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(q => q.Split(new[] { '=' }, 2))
			.GroupBy(q => q[0])
			.ToDictionary(g => g.Key, g => g.First().Skip(1).FirstOrDefault());
	}
}
