/*
 * Stores a conversation as an ordered list of actions; Editor_AddAction appends, so each action's
 * index is its place in the order added, and the last flagged starting action is remembered.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueTree : DialogueEnum
{
    public List<Action> actions = new List<Action>();
    private Action startingAction = null;

    public void Editor_AddAction(string name, bool startingBox, int type, string dialogue, int[] goToIndex, int numOfChoices,
        string[] choices, Vector2 boxPosition, Rect grabRect)
    {
        Action newAction =
            new Action(name, startingBox, (ActionType)type, dialogue, goToIndex, numOfChoices, choices, boxPosition, grabRect);

        actions.Add(newAction);
        if(startingBox)
        { startingAction = newAction; }
    }
}
