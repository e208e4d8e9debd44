// Stand-in for the DoozyUI plug-in: named UI elements shown and hidden by activation, and buttons.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string elementName;
        public string elementCategory;
    }

    public static class UIManager
    {
        public static void ShowUiElement(string elementName, string elementCategory) => SetActive(elementName, elementCategory, true);

        public static void HideUiElement(string elementName, string elementCategory) => SetActive(elementName, elementCategory, false);

        /// <summary>
        /// Showing or hiding here only toggles activation at once, without the animations DoozyUI
        /// plays.
        /// </summary>
        static void SetActive(string elementName, string elementCategory, bool active)
        {
            foreach (var go in Engine.Objects)
            {
                var element = go.GetComponent<UIElement>();
                if (element != null && element.elementName == elementName && element.elementCategory == elementCategory)
                    go.SetActive(active);
            }
        }
    }

    /// <summary>A tap invokes OnClick only while Interactable.</summary>
    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        public bool Interactable = true;
        public UnityEvent OnClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Interactable) OnClick.Invoke();
        }
    }
}
