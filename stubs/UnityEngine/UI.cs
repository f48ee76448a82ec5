// A plain stand-in for Unity's UI, events and ad service, with only the members the game's scripts and
// the host call. No ad network is rebuilt: the service is always ready, and showing an ad writes a
// line to the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    /// <summary>The host wires onClick, as a scene does, and clicks it through Host.Press.</summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToList()) call();
        }

        // A listener on an object inside a copied hierarchy is bound to that object's copy.
        internal UnityEvent Remap(Dictionary<object, object> map)
        {
            var copy = new UnityEvent();
            foreach (var call in calls)
                copy.AddListener(call.Target != null && map.TryGetValue(call.Target, out var target) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
            return copy;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Debug.Log("Advertisement.Show: an ad is shown");
    }
}
