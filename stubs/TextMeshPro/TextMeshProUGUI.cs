// Stand-in for TextMeshPro's UI text: setting a new text on an active object prints "<object name>: <text>", the console being the screen.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        [SerializeField]
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                if (value != m_text && gameObject.activeInHierarchy)
                {
                    Debug.Log(name + ": " + value);
                }
                m_text = value;
            }
        }
    }
}
