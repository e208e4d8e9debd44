using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A garage button that can be shown, hidden and made interactable.
/// </summary>
public class SelectableUI : MonoBehaviour
{
    [SerializeField] private Button button;

    public bool Active
    {
        set => gameObject.SetActive(value);
    }

    public bool Interactable
    {
        set => button.interactable = value;
    }
}
