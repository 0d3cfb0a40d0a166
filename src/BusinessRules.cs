/*
 * Evaluates a text condition to true or false. Each brace placeholder such as {currentLevel>=10}
 * is compared against a known integer and replaced with the result text. {payer} becomes the payer
 * flag, and || and && become or and and. The resulting text is tokenized and parsed with the
 * BooleanLogicParser classes, and any exception along the way makes the whole check false.
 */
using BooleanLogicParser;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class BusinessRules : Singleton<BusinessRules>
{
    /// <summary>
    /// intParams supplies extra placeholder names, each handled like currentLevel. For example,
    /// "{lives&gt;0} and {payer}" with lives=2 and a non-payer becomes "True and False" before
    /// parsing.
    /// </summary>
    public bool CheckCondition(string condition, Dictionary<string, int> intParams = null)
    {
        try
        {
            condition = condition.Trim();
            condition = Regex.Replace(condition, @"\|\|", "or");
            condition = Regex.Replace(condition, @"&&", "and");

            int currentLevel = AnalyticsManager.Instance.MaxUserLevel();
            // currentLevel is replaced before intParams, so a parameter of that name finds no
            // placeholder left.
            condition = ReplaceIntConditions(condition, "currentLevel", currentLevel);

            condition = Regex.Replace(condition, @"\{payer\}", AnalyticsManager.Instance.IsPayer().ToString());

            if (intParams != null)
            {
                foreach (string key in intParams.Keys)
                {
                    int value = intParams[key];
                    condition = ReplaceIntConditions(condition, key, value);
                }
            }

            var tokens = new Tokenizer(condition).Tokenize();
            var parser = new Parser(tokens);

            return parser.Parse();
        }
        catch
        {
            // A null condition, an unclosed brace, a non-numeric bound and a parser error all end
            // here.
            return false;
        }
    }

    /// <summary>
    /// Finds the next "{key", cuts the text up to the following "}", and replaces every identical
    /// copy of that snippet with True or False. It then searches again from the start until no
    /// placeholder remains.
    /// </summary>
    private string ReplaceIntConditions(string condition, string key, int value)
    {
        key = "{" + key;
        int startIndex = condition.IndexOf(key);
        int endIndex = 0;
        string replacedText = string.Empty;
        while (startIndex != -1)
        {
            // The search for "}" starts at the placeholder, so for "{currentLevel>=5}" the snippet
            // includes both braces.
            endIndex = condition.IndexOf("}", startIndex);
            replacedText = condition.Substring(startIndex, endIndex - startIndex + 1);
            condition = condition.Replace(replacedText, CompareIntElement(replacedText, value).ToString());

            startIndex = condition.IndexOf(key);
        }
        return condition;
    }

    /// <summary>
    /// Reads the number between the operator and the closing brace of a snippet such as
    /// "{x&gt;=5}". Two-character operators are tested first, so "&gt;=" is not taken as "&gt;"
    /// followed by "=5". A snippet with no known operator yields false.
    /// </summary>
    private bool CompareIntElement(string subCondition, int element)
    {
        int startIndex = 0;
        int value = 0;
        bool isTrue = false;

        if ((startIndex = subCondition.IndexOf("==")) != -1)
        {
            // Length minus startIndex minus 3 drops the two operator characters and the closing
            // brace. In "{x==12}" the operator is at 2, so the substring starts at 4 with length 2
            // and reads 12.
            value = int.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element == value;
        }
        else if ((startIndex = subCondition.IndexOf("!=")) != -1)
        {
            value = int.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element != value;
        }
        else if ((startIndex = subCondition.IndexOf(">=")) != -1)
        {
            value = int.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element >= value;
        }
        else if ((startIndex = subCondition.IndexOf("<=")) != -1)
        {
            value = int.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element <= value;
        }
        else if ((startIndex = subCondition.IndexOf(">")) != -1)
        {
            // One-character operators drop one operator character and the brace: in "{x>3}" the >
            // is at 2, giving a substring from 3 of length 1.
            value = int.Parse(subCondition.Substring(startIndex + 1, subCondition.Length - startIndex - 2));
            isTrue = element > value;
        }
        else if ((startIndex = subCondition.IndexOf("<")) != -1)
        {
            value = int.Parse(subCondition.Substring(startIndex + 1, subCondition.Length - startIndex - 2));
            isTrue = element < value;
        }
        return isTrue;
    }

    /// <summary>
    /// Works the same way as the integer replacement, but compares against a float.
    /// </summary>
    private string ReplaceFloatConditions(string condition, string key, float value)
    {
        key = "{" + key;
        int startIndex = condition.IndexOf(key);
        int endIndex = 0;
        string replacedText = string.Empty;
        while (startIndex != -1)
        {
            endIndex = condition.IndexOf("}", startIndex);
            replacedText = condition.Substring(startIndex, endIndex - startIndex + 1);
            condition = condition.Replace(replacedText, CompareFloatElement(replacedText, value).ToString());

            startIndex = condition.IndexOf(key);
        }
        return condition;
    }

    private bool CompareFloatElement(string subCondition, float element)
    {
        int startIndex = 0;
        float value = 0f;
        bool isTrue = false;

        if ((startIndex = subCondition.IndexOf("==")) != -1)
        {
            // float.Parse follows the current culture, so the decimal separator in the bound must
            // match it.
            value = float.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element == value;
        }
        else if ((startIndex = subCondition.IndexOf("!=")) != -1)
        {
            value = float.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element != value;
        }
        else if ((startIndex = subCondition.IndexOf(">=")) != -1)
        {
            value = float.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element >= value;
        }
        else if ((startIndex = subCondition.IndexOf("<=")) != -1)
        {
            value = float.Parse(subCondition.Substring(startIndex + 2, subCondition.Length - startIndex - 3));
            isTrue = element <= value;
        }
        else if ((startIndex = subCondition.IndexOf(">")) != -1)
        {
            value = float.Parse(subCondition.Substring(startIndex + 1, subCondition.Length - startIndex - 2));
            isTrue = element > value;
        }
        else if ((startIndex = subCondition.IndexOf("<")) != -1)
        {
            value = float.Parse(subCondition.Substring(startIndex + 1, subCondition.Length - startIndex - 2));
            isTrue = element < value;
        }
        return isTrue;
    }
}
