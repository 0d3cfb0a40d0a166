/*
 * Holds a level's collection targets, a list of letter type and amount pairs plus a flag for
 * collecting blockers. It converts this to and from a compact string of semicolon-separated parts.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CollectibleConfig
{
	public LetterType type;
	public int amount;
}

public class CollectiblesConfig
{
	public List<CollectibleConfig> configurations;
	public bool collectBlockers;

	/// <summary>
	/// Starts with no entries and the flag off, the same result Deserialize returns for an empty
	/// string.
	/// </summary>
	public CollectiblesConfig()
	{
		configurations = new List<CollectibleConfig>();
		collectBlockers = false;
	}

	/// <summary>
	/// A ";" part of length one sets the flag, "1" meaning true. Longer parts are read as
	/// "type-amount", with the type as the enum's integer, so "3-10;5-2;1" gives two entries and a
	/// true flag. A null or empty string gives an empty, flag-off config, and an empty or malformed
	/// part throws.
	/// </summary>
	public static CollectiblesConfig Deserialize(string serializedConfig)
	{
		CollectiblesConfig config = new CollectiblesConfig();

		if (!String.IsNullOrEmpty(serializedConfig))
		{
			string[] configs = serializedConfig.Split(";".ToCharArray());

			for (int i = 0; i < configs.Length; i++)
			{
				string serializedConfiguration = configs[i];

				if (serializedConfiguration.Length == 1)
				{
					config.collectBlockers = serializedConfiguration == "1";
				}
				else
				{
					CollectibleConfig configuration = new CollectibleConfig();

					string[] propertiesConfiguration = serializedConfiguration.Split("-".ToCharArray());

					configuration.type = (LetterType)int.Parse(propertiesConfiguration[0]);
					configuration.amount = int.Parse(propertiesConfiguration[1]);

					config.configurations.Add(configuration);
				}
			}
		}

		return config;
	}

	/// <summary>
	/// Writes each entry as "type-amount;" and then the flag, so the output round-trips through
	/// Deserialize. With no entries the result is just "0" or "1".
	/// </summary>
	public static string Serialize(CollectiblesConfig config)
	{
		string serialized = string.Empty;

		for (int i = 0; i < config.configurations.Count; i++)
		{
			CollectibleConfig configuration = config.configurations[i];

			serialized += (int)configuration.type + "-" + configuration.amount + ";";
		}
		
		serialized += config.collectBlockers ? "1" : "0";

		return serialized;
	}
}
