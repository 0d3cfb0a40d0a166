/*
 * Init loads the last cached country at once and starts FindLocation. FindLocation fetches a CSV
 * line and, if the line has at least two comma-separated fields, stores the second field as
 * country and caches it. Until the request ends, country holds the cached value or null.
 */
using UnityEngine;
using System.Collections;

public class GeoIP : Singleton<GeoIP>
{
	public string country;

	GeoIP() 
	{
	}   

	public void Init()
	{
		if(MultiUserPlayerPrefs.HasKey("LastCountryDetected"))
		{
			country = MultiUserPlayerPrefs.GetString("LastCountryDetected");
		}

		StartCoroutine(FindLocation());
	}

	IEnumerator FindLocation()
	{
		WWW request = new WWW("http://freegeoip.net/csv/");

		yield return request;

		// A failed or empty reply leaves country and the cache unchanged.
		if(request != null && !string.IsNullOrEmpty(request.text) && request.text.Contains("," ))
		{
			string[] requestComponents = request.text.Split(",".ToCharArray());

			if(requestComponents != null && requestComponents.Length > 1)
			{
				country = requestComponents[1];
				MultiUserPlayerPrefs.SetString("LastCountryDetected", country);
			}
		}
	}
}
