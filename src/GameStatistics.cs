/*
 * Holds the counters for one game. numWords counts words by their length, and wordsUsed keeps the
 * overall total.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStatistics
{
    public int remainingWords;
    public float remainingTime;
    public int score;
    public int wordsUsed;
    public float completionPercentage;

    private Dictionary<int, int> numWords;
   
    public GameStatistics()
    {
        numWords = new Dictionary<int, int>();
        remainingWords = 0;
        remainingTime = 0.0f;

        wordsUsed = 0;
    }

    public void IncrementWords(int length)
    {
        // The first word of a given length creates its entry at 0, and the entry is then
        // incremented. For example, two 4-letter words give numWords[4] = 2 and wordsUsed = 2.
        if(!numWords.ContainsKey(length))
        {
            numWords.Add(length, 0);
        }

        numWords[length] = numWords[length] + 1;
        wordsUsed = wordsUsed + 1;
    }

    public int NumWords(int length)
    {
        int count = 0;

        // Lengths that were never recorded return 0.
        if(numWords.ContainsKey(length))
        {
            count = numWords[length];
        }

        return count;
    }
}
