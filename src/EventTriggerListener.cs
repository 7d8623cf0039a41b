/*
 * Turns EventSystem pointer and selection callbacks into per-GameObject delegates, and adds two
 * made-up events: press-held and double-click. Each callback fires only when its delegate is
 * assigned and the object's Selectable, if it has one, is interactable. Pointer-down and
 * pointer-up set flags that Update reads every frame. A held flag repeats onPress(true) until
 * release, while a click counter and a real-time total decide whether a second down lands within
 * 0.25 seconds. OnDisable clears that state so a half-finished press or click does not carry over.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//UGUI事件处理
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onEndDrag;
    public VoidDelegate onDoubleDown;
    public VoidDelegate onDoubleUp;
    public delegate void BoolDelegate(GameObject go, bool flag);
    public BoolDelegate onPress;
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public VectorDelegate onDrag;
    public object parameter;

    /// <summary>
    /// Returns the existing listener or adds one, so repeated calls on the same object share one
    /// set of delegates.
    /// </summary>
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    bool m_bIsPressed;

    bool m_bIsClick;
    bool m_bIsDoubleClick;
    /// <summary>
    /// Window in seconds within which a second down counts as a double click. It is measured with
    /// realtimeSinceStartup, so time scale does not affect it.
    /// </summary>
    const float M_FDOUBLECLICK = 0.25f;
    float m_fTimeCount;
    int m_uClickCount;
    float m_fLastFrameTime;//用来表示上一帧的时间

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null && IsInteractable()) onClick(gameObject);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null && IsInteractable()) onDown(gameObject);

        // Only sets the flag; Update then calls onPress(gameObject, true) every frame until
        // pointer-up sends false.
        if (onPress != null && IsInteractable()) m_bIsPressed = true;

        if (onDoubleDown != null && IsInteractable())
        {
            m_uClickCount++;
            // The first down stamps the clock, so Update measures the gap from this press and not
            // from an older frame.
            if (m_uClickCount == 1)
            {
                m_fLastFrameTime = Time.realtimeSinceStartup;
            }

            m_bIsClick = true;
            // Example: a down at 0 s, then Update adds up 0.1 s; the second down sees count 2 and
            // 0.1 ≤ 0.25, so onDoubleDown fires and the counters reset. Had 0.3 s passed, Update
            // would already have zeroed the count, and this down would start a new pair.
            if (m_fTimeCount <= M_FDOUBLECLICK && m_uClickCount == 2)
            {
                OnDoubleDown();
                m_bIsClick = false;
                m_fTimeCount = 0;
                m_uClickCount = 0;
                // Arms the next pointer-up to fire onDoubleUp once.
                m_bIsDoubleClick = true;
            }
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null && IsInteractable()) onEnter(gameObject);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null && IsInteractable()) onExit(gameObject);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null && IsInteractable()) onUp(gameObject);

        if (onPress != null && IsInteractable())
        {
            m_bIsPressed = false;
            OnPress(false);
        }

        if (onDoubleUp != null && IsInteractable() && m_bIsDoubleClick == true)
        {
            m_bIsDoubleClick = false;
            OnDoubleUp();
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null && IsInteractable()) onSelect(gameObject);
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null && IsInteractable()) onUpdateSelect(gameObject);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null && IsInteractable()) onDrag(gameObject, eventData.delta);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null && IsInteractable()) onEndDrag(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    /// <summary>
    /// There is no null check here; both callers test the delegate first.
    /// </summary>
    void OnDoubleDown()
    {
        onDoubleDown(gameObject);
    }

    void OnDoubleUp()
    {
        onDoubleUp(gameObject);
    }

    /// <summary>
    /// Objects without a Selectable always count as interactable.
    /// </summary>
    bool IsInteractable()
    {
        bool bIsIntera = true;
        Selectable tempSelect= this.gameObject.GetComponent<Selectable>();
        if (tempSelect != null)
            bIsIntera = tempSelect.interactable;

        return bIsIntera;
    }

    void OnDisable()
    {
        m_bIsClick = false;
        m_bIsDoubleClick = false;
        m_fTimeCount = 0;
        m_uClickCount = 0;
        m_bIsPressed = false;
    }

    void OnEnable()
    {
        m_fLastFrameTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (m_bIsPressed == true)
        {
            OnPress(true);
        }

        if (m_bIsClick)
        {
            float current = Time.realtimeSinceStartup;
            float deltaTime = current - m_fLastFrameTime;
            // Moving the stamp forward each frame makes m_fTimeCount a running total of real time
            // since the first down.
            m_fLastFrameTime = Time.realtimeSinceStartup;
            m_fTimeCount += deltaTime;
            if (m_fTimeCount > M_FDOUBLECLICK)
            {
                m_bIsClick = false;
                m_fTimeCount = 0;
                m_uClickCount = 0;
            }
        }
    }
}
