/*
 * Tracks the remaining letter goals of the selected level and draws them in a single or double
 * layout. AddGoal counts goals per letter type, at most two types, and per grid. RemoveGoal lowers
 * both counts and then redraws, either at once or after GoalIndicatorEffects has flown the letter
 * to its slot. UpdateGoal reads the selected level from LevelsManager and draws from the counters.
 * The completion queries read the same counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class GoalIcon
{
    public GameObject icon;
    public LevelType type;
    public LetterType letterType;
}

public class GoalIndicator : MonoBehaviour 
{
    public GoalIndicatorEffects effects;
		
	public GoalIcon[] iconsSingle;
    public GoalIcon[] iconsDouble;

    public Transform singleIconPosition;
    public Transform firstIconPosition;
    public Transform secondIconPosition;

    //containers
	public GameObject containerSingle;
	public GameObject containerDouble;

    // texts
	public TMPro.TextMeshPro textSingle;
	public TMPro.TextMeshPro textDouble1;
    public TMPro.TextMeshPro textDouble2;

    public GameObject checkSingle;
    public GameObject checkDouble1;
    public GameObject checkDouble2;

    /// <summary>
    /// The enumeration order of these keys decides which type takes the first slot and which the
    /// second, both in UpdateGoal and in RemoveGoal.
    /// </summary>
    private Dictionary<LetterType, int> _totals;
    /// <summary>
    /// Has the same keys as _totals. RemoveGoal lowers these counts without a floor, so a count can
    /// go below zero.
    /// </summary>
    private Dictionary<LetterType, int> _remaining;

    /// <summary>
    /// Keys are the type's integer value and the grid joined by "_", built by KeyString.
    /// </summary>
    private Dictionary<string, int> _remainingByGrid;

    // Use this for initialization
    void Awake ()
    {
        // Dictionaries are built in Awake, before any Start (GameManager.Start calls AddGoal).
        _totals = new Dictionary<LetterType, int>();
        _remaining = new Dictionary<LetterType, int>();
        _remainingByGrid = new Dictionary<string, int>();
    }

    public void UpdateGoal()
    {
        LevelData level = LevelsManager.Instance.selectedLevel;
        // Score and Countdown levels show scoreGoal with the default single icon.
        if(level.type == LevelType.Score || level.type == LevelType.Countdown)
        {
            textSingle.text = level.scoreGoal.ToString();

            //single icon 
            GameObject icon = GetIconForLetterType(LetterType.DEFAULT, true);
            icon.SetActive(true);
        }
        else if(level.type == LevelType.Ink || level.type == LevelType.Ice || level.type == LevelType.Breaker || level.type == LevelType.Collectibles
			|| level.type == LevelType.GoldenLetters)
        {
            int index = 0;
            LetterType firstType = LetterType.DEFAULT;
            LetterType secondType = LetterType.DEFAULT;
            // Takes the first two keys. AddGoal allows no more than two.
            foreach(LetterType type in _totals.Keys)
            {
                if(index == 0)
                {
                    firstType = type;
                }
                else if(index == 1)
                {
                    secondType = type;
                }
                index++;
            }

            //not the best way to do it, but baby steps...
            
            if(_totals.Count > 1)
            {
                GameObject icon = GetIconForLetterType(firstType, false);
                icon.SetActive(true);
                icon.transform.position = firstIconPosition.position;

                icon = GetIconForLetterType(secondType, false);
                icon.SetActive(true);
                icon.transform.position = secondIconPosition.position;

                // A count is written only while it is positive. At zero or below, the text is
                // hidden and the check is shown instead.
                if(_remaining[firstType] > 0)
                {
                    textDouble1.text = _remaining[firstType].ToString();
                }

                if(_remaining[secondType] > 0)
                {
                    textDouble2.text = _remaining[secondType].ToString();
                }

                textDouble1.gameObject.SetActive(_remaining[firstType] > 0);
                textDouble2.gameObject.SetActive(_remaining[secondType] > 0);

                checkDouble1.SetActive(_remaining[firstType] <= 0);
                checkDouble2.SetActive(_remaining[secondType] <= 0);
            }
            else
            {
                GameObject icon = GetIconForLetterType(firstType, true);
                icon.SetActive(true);

                if(_remaining[firstType] > 0)
                {
                    textSingle.text = _remaining[firstType].ToString();
                }
                textSingle.gameObject.SetActive(_remaining[firstType] > 0);
                // As in the double layout, the check shows once nothing remains (zero or below).
                checkSingle.SetActive(_remaining[firstType] <= 0);
            }
        }
        else 
        {
            // Other level types hide the whole indicator, but the two container toggles below
            // still run.
            this.gameObject.SetActive(false);
        }

        // The container is chosen only by the number of goal types.
        this.containerSingle.SetActive(_totals.Count <= 1);
        this.containerDouble.SetActive(_totals.Count > 1);
    }

    public void AddGoal(LetterType type, int grid, int amount = 1)
    {
        // A third new type is ignored completely, including its grid counter.
        if (!_totals.ContainsKey(type))
        {
            //there can only be two type of goals at a time, so avoid blowing the indicator.
            if(_totals.Count == 2)
            {
                return;
            }

            _totals.Add(type, 0);
            _remaining.Add(type, 0);
        }

        // The grid entry starts at 0 and then grows by amount. For example, AddGoal(INK, 0, 3)
        // called twice gives a total of 6, a remaining count of 6 and a grid count of 6.
        if(!_remainingByGrid.ContainsKey(KeyString(type, grid)))
        {
            _remainingByGrid.Add(KeyString(type, grid), 0);
        }

        _totals[type] = _totals[type] + amount;
        _remaining[type] = _remaining[type] + amount;
        _remainingByGrid[KeyString(type, grid)] = _remainingByGrid[KeyString(type, grid)] + amount;
    }

    public void RemoveGoal(LetterType type, int grid, Transform originalPosition = null)
    {
        // A type or grid that was never added is ignored, and nothing is redrawn.
        if(_remaining.ContainsKey(type) && _remainingByGrid.ContainsKey(KeyString(type, grid)))
        {
            _remaining[type]  = _remaining[type] - 1;
            _remainingByGrid[KeyString(type, grid)] = _remainingByGrid[KeyString(type, grid)] - 1;

            if (originalPosition == null)
            {
                UpdateGoal();
            }
            else
            { 
                //not so clean...
                List<LetterType> types = new List<LetterType>(_totals.Keys);
                // The target is the single slot when there is one type. Otherwise it is the first
                // slot if this type is the first key, or the second slot if not. UpdateGoal runs
                // only once the effect ends, and only if GoalIndicatorEffects has a configuration
                // for this type.
                effects.GoalRemoved(type, originalPosition, _totals.Count == 1 ? this.singleIconPosition : types[0] == type ? this.firstIconPosition : this.secondIconPosition, delegate {
                    UpdateGoal();
                });
            }
        }
    }

    /// <summary>
    /// For example, totals of 10 and 4 remaining give 0.6. Remaining counts below zero push the
    /// result above 1, and with no goals the float division 0/0 gives NaN.
    /// </summary>
    public float CompletionPercentage()
    {
        float total = 0.0f;
        foreach(int value in _totals.Values)
        {
            total += value;
        }

        float remaining = 0.0f;
        foreach(int value in _remaining.Values)
        {
            remaining += value;
        }

        return (total - remaining) / total;
    }

    public int TotalRemainingGoals()
    {
        int remaining = 0;
        foreach(int r in _remaining.Values)
        {
            remaining += r;
        }

        return remaining;
    }

    /// <summary>
    /// The result starts true only for letter-goal level types, and every remaining count must then
    /// be zero or below. Score and Countdown levels always give false. A letter-goal level with no
    /// goals gives true.
    /// </summary>
    public bool GoalCompleted()
    {
        LevelData level = LevelsManager.Instance.selectedLevel;
        bool completed = level.type == LevelType.Ink || level.type == LevelType.Ice || level.type == LevelType.Breaker|| level.type == LevelType.Collectibles
            || level.type == LevelType.GoldenLetters;
        foreach(int remaining in _remaining.Values)
        {
            completed = completed && remaining <= 0;
        }

        return completed;
    }

    public bool GridGoalCompleted(int grid)
    {
        LevelData level = LevelsManager.Instance.selectedLevel;
        bool completed = level.type == LevelType.Ink || level.type == LevelType.Ice || level.type == LevelType.Breaker|| level.type == LevelType.Collectibles
            || level.type == LevelType.GoldenLetters;
        // Only keys whose grid part matches are checked. A grid with no keys returns the
        // level-type result unchanged.
        foreach(string key in _remainingByGrid.Keys)
        {
            string[] parts = key.Split('_');
            int gridFromKey = Int32.Parse(parts[1]);
            if (grid == gridFromKey)
            {
                completed = completed && _remainingByGrid[key] <= 0;
            }
        }

        return completed;
    }

    //first pass with the one goal check, a single icon for all types of crushed goals.
    GameObject GetIconForLetterType(LetterType type, bool single)
    {
        LevelType levelType = LevelType.Score;
        LetterType letterType = LetterType.DEFAULT;
        // Maps a letter type to the (level type, icon letter type) pair used to find the icon.
        // ICE_BROKEN shares the ICE icon, and collectible letters keep their own type. Unlisted
        // types stay at (Score, DEFAULT). If no icon in the chosen list matches, the method
        // returns null.
        switch(type)
        {
            //Chests contain an INK letter, but it changes to DOUBLE_INK in gridFactory.
            //which never makes it to the goal indicator, therefore the case needs to be tied.
            case LetterType.DOUBLE_INK:
            case LetterType.INK: {
                levelType = LevelType.Ink;
                letterType = LetterType.INK;
                break; 
            }
			case LetterType.ICE:
            case LetterType.ICE_BROKEN: { 
                levelType = LevelType.Ice; 
                letterType = LetterType.ICE;
                break; 
            }
            case LetterType.COCONUT: { 
                levelType = LevelType.Breaker; 
                letterType = LetterType.COCONUT;
                break;
            }
            case LetterType.GOLDEN: {
				levelType = LevelType.GoldenLetters; 
                letterType = LetterType.GOLDEN;
				break;
			}
			case LetterType.DOUBLE:
            case LetterType.TRIPLE: 
            case LetterType.DOUBLEWORD: 
            case LetterType.CROSS:
            case LetterType.VERTICAL:
            case LetterType.BOMB:
            {
                levelType = LevelType.Collectibles;
                letterType = type;
                break;
            }
        }

        GameObject icon = null;
        GoalIcon[] iconList = single ? this.iconsSingle : this.iconsDouble;
        foreach(GoalIcon goalIcon in iconList)
        {
            if(goalIcon.type == levelType && goalIcon.letterType == letterType)
            {
                icon = goalIcon.icon;
                break;
            }
        }

        return icon;
    }

    string KeyString(LetterType type, int grid)
    {
        return ((int)type).ToString() + "_" + grid;
    }
}
