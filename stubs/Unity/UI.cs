// Stand-in for UnityEngine.UI: the Text, Button and InputField members the game's scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        /// <summary>
        /// A plain writable field here, whereas Unity's isFocused is read-only and set by the input
        /// system.
        /// </summary>
        public bool isFocused;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) { call(); }
            }
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
