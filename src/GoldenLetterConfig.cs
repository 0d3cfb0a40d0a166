/*
 * Settings for golden letters. GoldenLetterConfig holds the number of words needed, a range of
 * letter scores and a type. NumWordsNeededForLevel can lower the word count by one, based on the
 * level's difficulty factor. GoldenLettersConfig turns a list of these into a string and back:
 * blocks separated by ';', each with four integers separated by '-'.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GoldenLetterConfig
{
	public int numWordsNeeded;
	public int minLetterScore;
    public int maxLetterScore;
    public GoldenLetterType type;

    public int NumWordsNeededForLevel(int level)
    {
        int wordsNeeded = this.numWordsNeeded;

        float factor = DifficultyManager.Instance.GetDifficultyFactor(level);
        // A factor of zero or less never lowers the count. For example, a factor of 0.25 lowers it
        // by one on about a quarter of calls, and a factor of 1 or more always does. Each call
        // rolls again, so repeated calls can differ.
        if(factor > 0.0f)
        {
            float v = UnityEngine.Random.Range(0.0f, 1.0f);

            if(v <= factor)
            {
                wordsNeeded = wordsNeeded - 1;
            }
        }

        return wordsNeeded;
    }
}

public class GoldenLettersConfig
{
    public List<GoldenLetterConfig> configurations;

    public GoldenLettersConfig()
    {
        this.configurations = new List<GoldenLetterConfig>();
    }

    public static GoldenLettersConfig Deserialize(string serializedConfig)
    {
        GoldenLettersConfig config = new GoldenLettersConfig();

        // A null or empty string gives an empty list.
        if(!String.IsNullOrEmpty(serializedConfig))
        {
            string[] blocks = serializedConfig.Split(new char[] {';'});
            foreach(string block in blocks)
            {
                GoldenLetterConfig configuration = new GoldenLetterConfig();

                // For example, "3-1-5-0" gives 3 words needed, a score range of 1 to 5 and type 0.
                // Every block must hold four integers; Convert.ToInt32 throws on bad text.
                string[] values = block.Split(new char[] {'-'});
                configuration.numWordsNeeded = System.Convert.ToInt32(values[0]);
                configuration.minLetterScore = System.Convert.ToInt32(values[1]);
                configuration.maxLetterScore = System.Convert.ToInt32(values[2]);
                configuration.type = (GoldenLetterType)System.Convert.ToInt32(values[3]);

                config.configurations.Add(configuration);
            }
        }

        return config;
    }

    public static string Serialize(GoldenLettersConfig config)
    {
        // An empty list gives an empty string, which Deserialize turns back into an empty list.
        string serialized = string.Empty;
        foreach(GoldenLetterConfig configuration in config.configurations)
        {
            serialized += configuration.numWordsNeeded.ToString() + "-" + configuration.minLetterScore.ToString() + "-" + configuration.maxLetterScore.ToString() + "-" + ((int)configuration.type).ToString() + ";";
        }

        // The trailing separator is trimmed so Deserialize can read the result back without an empty
        // block.
        return serialized.TrimEnd(new char[] {';'});
    }
}
