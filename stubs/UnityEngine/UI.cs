// A stand-in for Unity's UI, not the engine itself: only the members that the game's scripts and
// the host call. Nothing is drawn; the host prints what is visible.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class RawImage : Behaviour
    {
        public Color color = Color.white;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public bool interactable = true;
        public Text captionText;
        private int m_value;

        public int value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                RefreshShownValue();
            }
        }

        public void RefreshShownValue()
        {
            captionText.text = options[m_value].text;
        }
    }
}
