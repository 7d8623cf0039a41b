// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and its touch input module.
//
// The player delivers a person's input through these static calls (there is no screen to point at, so an
// object is named instead of a position):
//   EventSystem.Tap(GameObject go)            a whole tap on go: PointerDown(go) then PointerUp(), no frame between.
//   EventSystem.PointerDown(GameObject go)    the finger goes down on go; PointerUp() lifts it. A player that runs
//   EventSystem.PointerUp()                   one frame between the two gives press-and-hold handlers (Update
//                                             polling a pressed flag) the one frame of press that a real tap has.
//   EventSystem.Drag(GameObject go, Vector2 delta)  a swipe on go by delta: down, begin drag, drag, up, end drag.
//   EventSystem.TypeText(GameObject go, string text)   'type PATH TEXT': taps the InputField on go (or the first
//                                             one under it), replaces its contents by typing text character by
//                                             character (onValueChanged per change), then ends the edit
//                                             (onEndEdit).
// PointerDown returns false when go is missing or inactive or a CanvasGroup above it blocks raycasts (nothing
// is pressed then); Tap and PointerUp also return false when no down or click handler took the press;
// TypeText returns false when there is no active, interactable InputField.
// Delivery follows Unity's touch input module: PointerEnter up the hierarchy, deselect if the pressed object
// is not the selected one, PointerDown to the first object from go upwards with an IPointerDownHandler
// (else the click handler), PointerUp to it, PointerClick to it if it is also the first IPointerClickHandler
// from go upwards, then PointerExit. Handlers are every enabled component implementing the interface
// (EventTrigger entries, Button.onClick, Toggle flip respecting its ToggleGroup, the game's own handlers);
// Selectables ignore the events themselves while not interactable, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        // not filled in by default: nothing is selected first
        [NonSerialized]
        private GameObject m_FirstSelected;
        [SerializeField]
        private bool m_sendNavigationEvents = true;
        [SerializeField]
        private int m_DragThreshold = 5;

        [System.NonSerialized]
        private GameObject m_CurrentSelected;
        [System.NonSerialized]
        private bool m_SelectionGuard;

        // the pointer of the touch input module (one finger)
        private static PointerEventData s_Pressed;
        private static GameObject s_LastPress;
        private static float s_LastClickTime;
        private static int s_LastClickCount;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>No pointer hovers over anything in the stand-in: taps come by name.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        // ---- the player's input ----

        public static bool Tap(GameObject go)
        {
            if (!PointerDown(go))
            {
                return false;
            }
            return PointerUp();
        }

        public static bool PointerDown(GameObject go)
        {
            if (s_Pressed != null)
            {
                PointerUp();
            }
            if (go == null || !go.activeInHierarchy || !RaycastReaches(go))
            {
                return false;
            }
            EventSystem es = current;
            PointerEventData ev = new PointerEventData(es);
            ev.pointerId = 0;
            ev.button = PointerEventData.InputButton.Left;
            ev.position = ScreenPositionOf(go);
            ev.pressPosition = ev.position;
            ev.delta = Vector2.zero;
            ev.eligibleForClick = true;
            ev.dragging = false;
            ev.useDragThreshold = true;

            // deselect if the press lands on something that is not the selected object
            if (es != null)
            {
                GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
                if (selectHandler != es.currentSelectedGameObject)
                {
                    es.SetSelectedGameObject(null, ev);
                }
            }

            // enter: go and every ancestor
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, ev, ExecuteEvents.pointerEnterHandler);
                ev.hovered.Add(t.gameObject);
            }
            ev.pointerEnter = go;

            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, ev, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            }

            float time = Time.unscaledTime;
            if (pressed != null && pressed == s_LastPress && time - s_LastClickTime < 0.3f)
            {
                s_LastClickCount++;
            }
            else
            {
                s_LastClickCount = 1;
            }
            s_LastClickTime = time;
            s_LastPress = pressed;
            ev.clickCount = s_LastClickCount;
            ev.clickTime = time;
            ev.pointerPress = pressed;
            ev.rawPointerPress = go;
            ev.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (ev.pointerDrag != null)
            {
                ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.initializePotentialDrag);
            }
            s_Pressed = ev;
            return true;
        }

        public static bool PointerUp()
        {
            PointerEventData ev = s_Pressed;
            if (ev == null)
            {
                return false;
            }
            s_Pressed = null;
            GameObject go = ev.rawPointerPress;
            bool handled = ev.pointerPress != null;

            ExecuteEvents.Execute(ev.pointerPress, ev, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (ev.pointerPress != null && ev.pointerPress == clickHandler && ev.eligibleForClick)
            {
                ExecuteEvents.Execute(ev.pointerPress, ev, ExecuteEvents.pointerClickHandler);
            }
            ev.eligibleForClick = false;
            ev.pointerPress = null;
            ev.rawPointerPress = null;
            ev.pointerDrag = null;

            // a touch device leaves the objects when the finger lifts
            ExecuteEvents.ExecuteHierarchy(ev.pointerEnter, ev, ExecuteEvents.pointerExitHandler);
            ev.pointerEnter = null;
            ev.hovered.Clear();
            return handled;
        }

        // a swipe: the finger goes down on go, moves by delta and lifts (PointerDown, BeginDrag, Drag, PointerUp,
        // EndDrag to the drag handler found from go upwards, no click); false when nothing there takes a drag
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (!PointerDown(go))
            {
                return false;
            }
            PointerEventData ev = s_Pressed;
            GameObject dragged = ev.pointerDrag;
            if (dragged != null)
            {
                ev.eligibleForClick = false;
                ev.dragging = true;
                ev.delta = delta;
                ev.position = ev.pressPosition + delta;
                ExecuteEvents.Execute(dragged, ev, ExecuteEvents.beginDragHandler);
                ExecuteEvents.Execute(dragged, ev, ExecuteEvents.dragHandler);
            }
            PointerUp();
            if (dragged != null)
            {
                ExecuteEvents.Execute(dragged, ev, ExecuteEvents.endDragHandler);
                ev.dragging = false;
            }
            return dragged != null;
        }

        public static bool TypeText(GameObject go, string text)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            UI.InputField field = go.GetComponent<UI.InputField>();
            if (field == null)
            {
                field = go.GetComponentInChildren<UI.InputField>();
            }
            if (field == null || !field.IsActive() || !field.IsInteractable())
            {
                return false;
            }
            Tap(field.gameObject);
            if (field == null || !field.IsActive())
            {
                return false;
            }
            field.ActivateInputField();
            field.KeyboardInput(text ?? "");
            field.DeactivateInputField();
            return true;
        }

        // A CanvasGroup with blocksRaycasts off, on go or above it, keeps the pointer from reaching go.
        private static bool RaycastReaches(GameObject go)
        {
            return CanvasGroup.Allows(go.transform, g => g.blocksRaycasts);
        }

        private static Vector2 ScreenPositionOf(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }
    }
}
