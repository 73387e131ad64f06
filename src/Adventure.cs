using System.Collections.Generic;

/// <summary>
/// An adventure met when arriving at a star: a text and its choices, or a trip report with one set
/// of results.
/// </summary>
public class Adventure
{
    public int Id;
    public AdventureType Type;
    public string Text;
    public List<Choice> ListChoices = new List<Choice>();
}

/// <summary>
/// One choice of an adventure, offered when its condition holds.
/// </summary>
public class Choice
{
    public string Text;
    public string ConditionKey;
    public string ConditionValue;
    public string ResultText;
    public List<Result> ListResults = new List<Result>();
}

/// <summary>
/// One result of a choice: an action ("get", "break", "learn", ...) on a key with a value.
/// ResultName is what applying it gave, shown to the player; empty when nothing happened.
/// </summary>
public class Result
{
    public string Action;
    public string Key;
    public string Value;
    public string ResultName;

    public Result(string action, string key)
    {
        Action = action;
        Key = key;
    }

    public Result(string action, string key, string value)
        : this(action, key)
    {
        Value = value;
    }
}
