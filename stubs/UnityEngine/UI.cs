// Stand-in for the Unity engine's UI: controls hold their values; the host's input fires their
// events, a script setting a value does not.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float _value, _max = 1;
        /// <summary>
        /// Setting minValue here leaves value as it is, unlike Unity's Slider, which clamps value
        /// into the new range when minValue changes.
        /// </summary>
        public float minValue;
        public float maxValue { get { return _max; } set { _max = value; this.value = _value; } }
        public float value { get { return _value; } set { _value = value < minValue ? minValue : value > _max ? _max : value; } }
        public UnityEvent onValueChanged = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        public bool isOn = true;
        public UnityEvent onValueChanged = new UnityEvent();
    }

    public class Dropdown : Behaviour
    {
        public int value;
        public List<string> options = new List<string>();
        public void AddOptions(List<string> labels) { options.AddRange(labels); }
        public UnityEvent onValueChanged = new UnityEvent();
    }
}
