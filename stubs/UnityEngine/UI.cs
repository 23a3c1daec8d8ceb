// Stand-in for the engine's UI (UnityEngine.UI), events (UnityEngine.Events), analytics
// (UnityEngine.Analytics) and the namespaces that the game only names in its usings
// (SceneManagement, Rendering, EventSystems). The UI keeps state only; events really call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<Delegate> listeners = new List<Delegate>();
        protected void Call(params object[] args)
        {
            foreach (var l in listeners.ToList())
            {
                // A listener on a destroyed object is skipped, as the engine skips a missing target.
                if (l.Target is Object o && o == null) continue;
                // DynamicInvoke wraps an exception from a listener in a TargetInvocationException,
                // so callers see that type rather than the listener's own exception as in Unity.
                l.DynamicInvoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 a) => Call(a);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void Invoke(T0 a, T1 b) => Call(a, b);
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => listeners.Add(call);
        public void Invoke(T0 a, T1 b, T2 c) => Call(a, b, c);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    public class Button : Behaviour
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>The analytics service is not here: an event is printed.</summary>
    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Debug.Log("[analytics] " + customEventName +
                      (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
            // This is always Ok here, while Unity can also report results such as the service
            // being disabled or the event being too large.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}

namespace UnityEngine.SceneManagement { internal static class Namespace { } }
namespace UnityEngine.Rendering { internal static class Namespace { } }
