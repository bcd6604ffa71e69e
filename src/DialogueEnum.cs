/*
 * Shared base that gives the dialogue classes the action and choice-count enums and the
 * serializable Action node that conversations are built from.
 */
using UnityEngine;

public class DialogueEnum : MonoBehaviour
{
    public enum ActionType
    {
        DialogueBox, DialogueChoice, Finish
    }

    public enum NumberOfChoices
    {
        One, Two, Three
    }

    [System.Serializable]
    public class Action
    {
        public string name = string.Empty;
        public bool startingBox;
        public ActionType type;

        public string dialogue;

        /// <summary>
        /// Indices into the conversation's action list; entry 0 is followed after a plain box,
        /// entry i after choice i.
        /// </summary>
        public int[] goToIndex;

        public NumberOfChoices numOfChoices = NumberOfChoices.Two;
        public string[] choices;

        public NumberOfChoices lastNumOfChoices = NumberOfChoices.Two;

        public bool beingDragged;
        public Vector2 boxPosition;
        public Rect grabRect;
        

        /// <summary>
        /// numOfChoices arrives as an int and is cast to the enum, so 0 gives One, 1 gives Two and
        /// 2 gives Three; the current and last counts start equal.
        /// </summary>
        public Action(string name, bool startingBox, ActionType type, string dialogue,
            int[] goToIndex, int numOfChoices, string[] choices, Vector2 boxPosition, Rect grabRect)
        {
            this.name = name;
            this.startingBox = startingBox;
            this.type = type;
            this.dialogue = dialogue;
            this.goToIndex = goToIndex;
            this.choices = choices;
            this.numOfChoices = (NumberOfChoices)numOfChoices;
            this.lastNumOfChoices = (NumberOfChoices)numOfChoices;
            beingDragged = false;
            this.boxPosition = boxPosition;
            this.grabRect = grabRect;
        }
    }
}
