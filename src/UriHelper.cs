using System;
using System.Collections.Generic;
using System.Linq;

public static class UriHelper
{
	public static Dictionary<string, string> DecodeQueryParameters(this Uri uri)
	{
		if (uri == null || uri.Query.Length == 0)
			return new Dictionary<string, string>();
		
		// Drops the leading '?'. Values stay encoded; a name without '=' maps to null.
		return uri.Query.Substring(1)
			.Split('&')
			.Select(q => q.Split('='))
			.ToDictionary(q => q.FirstOrDefault(), q => q.Skip(1).FirstOrDefault());
	}
}
