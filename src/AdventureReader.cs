/*
 * Builds one Adventure from the adventures JSON in Resources in the player's current language,
 * picking an entry at random or the debug id, then copying its text, choices and results.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Reads the adventures from the Resources folder, in the player's language.
/// </summary>
public static class AdventureReader
{
    /// <summary>
    /// The adventure DebugMode.NextAdventureId names when set, otherwise one drawn at random.
    /// </summary>
    public static Adventure ReadRandAdventure()
    {
        // The file is loaded and parsed again on every call, and root is read as an array of
        // adventures.
        JSONNode root = JSON.Parse(Resources.Load<TextAsset>("Text/adventures").text);
        string language = GameplayManager.Instance.Parameters.Language.ToString();

        // The random index is drawn first, so a debug id with no match keeps the random pick, and
        // if several entries share the id the last one wins.
        int index = Dice.Range(0, root.Count);
        if (DebugMode.Instance != null && DebugMode.Instance.NextAdventureId > 0)
        {
            for (int i = 0; i < root.Count; i++)
            {
                if (root[i]["id"].Value == DebugMode.Instance.NextAdventureId.ToString())
                {
                    index = i;
                }
            }
        }

        JSONNode node = root[index];
        Adventure adventure = new Adventure();
        adventure.Id = int.Parse(node["id"].Value);
        // The type text must match an AdventureType name exactly, or Enum.Parse throws.
        adventure.Type = (AdventureType)System.Enum.Parse(typeof(AdventureType), node["type"].Value);
        adventure.Text = node["text"][language].Value;

        JSONNode choices = node["choices"];
        for (int i = 0; i < choices.Count; i++)
        {
            JSONNode choiceNode = choices[i];
            Choice choice = new Choice();
            choice.Text = choiceNode["text"][language].Value;
            choice.ResultText = choiceNode["resultText"][language].Value;
            // With an empty condition key, ConditionKey and ConditionValue stay null and the
            // choice carries no condition.
            if (choiceNode["condition"]["key"].Value != string.Empty)
            {
                choice.ConditionKey = choiceNode["condition"]["key"].Value;
                choice.ConditionValue = choiceNode["condition"]["value"].Value;
            }

            JSONNode results = choiceNode["results"];
            for (int j = 0; j < results.Count; j++)
            {
                choice.ListResults.Add(new Result(results[j]["action"].Value, results[j]["key"].Value, results[j]["value"].Value));
            }
            adventure.ListChoices.Add(choice);
        }
        return adventure;
    }
}
