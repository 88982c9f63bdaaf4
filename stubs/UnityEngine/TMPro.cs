// Stand-in for the engine's TextMeshPro package: text labels and the dropdown, as plain holders of what
// the scripts set and read. Written from what the scripts call, not from the package's source.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string textValue = "";

        public string text
        {
            get => textValue;
            set => textValue = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> optionList = new List<OptionData>();
        [SerializeField] private int current;
        [SerializeField] private TMP_Text caption;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options => optionList;

        public TMP_Text captionText
        {
            get => caption;
            set => caption = value;
        }

        /// <summary>
        /// Clamped to the options; a change raises onValueChanged and shows the chosen option.
        /// </summary>
        public int value
        {
            get => current;
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, optionList.Count - 1));
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> newOptions)
        {
            optionList.AddRange(newOptions);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (caption != null) caption.text = current < optionList.Count ? optionList[current].text : "";
        }
    }
}
