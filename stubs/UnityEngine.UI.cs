// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): the fields that the scripts read and
// write, and events that the host raises for the user's touches.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0, T1, T2>
    {
        readonly List<UnityAction<T0, T1, T2>> calls = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => calls.Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var call in calls.ToArray()) call(arg0, arg1, arg2); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        /// <summary>
        /// In this stub the field is plain, so setting it raises no event; Unity's InputField.text
        /// setter sends onValueChanged.
        /// </summary>
        public string text = string.Empty;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}
