// Stand-in for the Unity engine: the UI components that the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public readonly List<Action> onClick = new List<Action>();

        /// <summary>Makes the button's calls if it is shown and interactable.</summary>
        public void Click()
        {
            if (gameObject.activeInHierarchy && interactable)
                foreach (var call in onClick.ToList())
                    call();
        }
    }
}
