/*
 * Reads the version text from StreamingAssets into appVersion, then runs callback. It must be run
 * as a coroutine.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class AppVersion
{
  public readonly static string pathToVersionFile = Path.Combine( Application.streamingAssetsPath, "AppVersion.txt");
  public static string appVersion;

  public static IEnumerator LoadVersion( Action callback )
  {
    if ( pathToVersionFile.Contains( "://" ) )
    {
      var www = new WWW( pathToVersionFile );
      yield return www;
      appVersion = www.text;
    }
    else
    {
      appVersion = File.ReadAllText( pathToVersionFile );
    }
    callback();
  }
}
