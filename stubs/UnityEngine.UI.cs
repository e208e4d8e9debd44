// Stand-in for Unity's UI and event modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): the members the game and its start use, with no drawing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>A tap invokes onClick only while interactable.</summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>Horizontal only. A fling (velocity, pixels a second) moves the position over
    /// scrollWidth pixels, slows by decelerationRate a second and stops at either end;
    /// onValueChanged fires whenever the position changes, also when code sets it.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public Transform content;
        public float scrollWidth = 2000;
        public float decelerationRate = 0.135f;
        public Vector2 velocity;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        float position;

        public float horizontalNormalizedPosition
        {
            get => position;
            set
            {
                var clamped = Mathf.Clamp01(value);
                if (clamped == position) return;
                position = clamped;
                onValueChanged.Invoke(new Vector2(position, 0));
            }
        }

        void LateUpdate()
        {
            if (velocity.x == 0) return;
            velocity.x *= (float)Math.Pow(decelerationRate, Time.deltaTime);
            if (Mathf.Abs(velocity.x) < 1) velocity.x = 0;
            var next = position - velocity.x * Time.deltaTime / scrollWidth;
            if (next <= 0 || next >= 1) velocity.x = 0;
            horizontalNormalizedPosition = next;
        }
    }
}
