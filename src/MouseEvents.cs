/*
 * Forwards the event system's pointer click, down and up callbacks to UnityEvents assigned in the
 * inspector. Each event passes this GameObject, so one handler can serve several objects, and the
 * methods are virtual so subclasses can extend them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MouseEvents : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    [SerializeField]
    public OnMouseClickEvent OnMouseClick;

    [SerializeField]
    public OnMouseDownEvent OnMouseDown;

    [SerializeField]
    public OnMouseUpEvent OnMouseUp;

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (this.OnMouseClick != null)
        {
            this.OnMouseClick.Invoke(base.gameObject);
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (this.OnMouseDown != null)
        {
            this.OnMouseDown.Invoke(base.gameObject);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (this.OnMouseUp != null)
        {
            this.OnMouseUp.Invoke(base.gameObject);
        }

    }

    /// <summary>
    /// Unity needs these non-generic subclasses to serialize the events and show them in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class OnMouseClickEvent : UnityEvent<GameObject>
    {
    }

    [Serializable]
    public class OnMouseDownEvent : UnityEvent<GameObject>
    {
    }

    [Serializable]
    public class OnMouseUpEvent : UnityEvent<GameObject>
    {
    }
}
