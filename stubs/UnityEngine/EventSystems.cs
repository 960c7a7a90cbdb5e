// Stand-in for Unity (UnityEngine): not the real engine. EventSystem, pointer event data and handler interfaces; the host points at UI objects by name instead of by pixel.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public InputButton button;
    }

    // The scene's EventSystem; the last one awoken or enabled is `current`.
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; internal set; }

        void Awake() { current = this; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        // True while the host's pointer is on an active UI object (set by PointerEnter/PointerClick/Drag, cleared by PointerExit).
        public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.activeInHierarchy; }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

        // ---- host side: the host names the UI object the pointer is on ----

        static GameObject pointerOver;
        static readonly List<GameObject> entered = new List<GameObject>();

        // Moves the pointer onto target (its object and parents get OnPointerEnter; the ones left get OnPointerExit).
        public static void PointerEnter(GameObject target) { MoveTo(target, PointerEventData.InputButton.Left); }

        // Moves the pointer off the UI.
        public static void PointerExit() { MoveTo(null, PointerEventData.InputButton.Left); }

        // Enter, down and click on target; the pointer then stays on it until it moves or exits.
        public static void PointerClick(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Usable(target)) return;
            MoveTo(target, button);
            PointerEventData data = NewData(button);
            Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            if (!Usable(target)) return;
            Execute<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
        }

        // Drags from `from` onto `to`: the object from `from` upward that handles drags gets begin-drag and drag,
        // the pointer moves to `to`, `to` gets the drop, the source gets end-drag. A null `to` drops it off the UI (onto the world).
        public static void Drag(GameObject from, GameObject to, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Usable(from)) return;
            MoveTo(from, button);
            PointerEventData data = NewData(button);
            GameObject source = HandlerObject<IDragHandler>(from);
            if (source == null) { MoveTo(to, button); return; }
            Send<IBeginDragHandler>(source, data, (h, d) => h.OnBeginDrag(d));
            Send<IDragHandler>(source, data, (h, d) => h.OnDrag(d));
            MoveTo(to, button);
            if (pointerOver != null) Execute<IDropHandler>(pointerOver, data, (h, d) => h.OnDrop(d));
            Send<IEndDragHandler>(source, data, (h, d) => h.OnEndDrag(d));
        }

        static bool Usable(GameObject go) { return go != null && go.activeInHierarchy; }

        static PointerEventData NewData(PointerEventData.InputButton button) { return new PointerEventData { button = button }; }

        // The chain from go up to the root.
        static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        static void MoveTo(GameObject target, PointerEventData.InputButton button)
        {
            if (!Usable(target)) target = null;
            entered.RemoveAll(g => g == null);
            List<GameObject> next = Chain(target);
            PointerEventData data = NewData(button);
            foreach (GameObject go in entered.ToArray())
                if (!next.Contains(go)) { entered.Remove(go); Send<IPointerExitHandler>(go, data, (h, d) => h.OnPointerExit(d)); }
            pointerOver = target;
            foreach (GameObject go in next)
                if (!entered.Contains(go)) { entered.Add(go); Send<IPointerEnterHandler>(go, data, (h, d) => h.OnPointerEnter(d)); }
        }

        // The enabled components on go that handle T (Unity sends only to active, enabled behaviours).
        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null) return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T h)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(h);
            }
            return list;
        }

        // The first object from go upward that has a handler for T (as Unity bubbles an event to the parents).
        static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            foreach (GameObject g in Chain(go)) if (Handlers<T>(g).Count > 0) return g;
            return null;
        }

        // Sends the event to every handler on go; a handler that throws is logged and the others still run.
        static void Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            foreach (T h in Handlers<T>(go))
            {
                try { call(h, data); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        // Sends the event to the handlers on the first object from go upward that has any.
        static void Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            GameObject handlerObject = HandlerObject<T>(go);
            if (handlerObject != null) Send(handlerObject, data, call);
        }
    }
}
