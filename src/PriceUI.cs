using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Price block of a garage slot.
/// </summary>
public class PriceUI : MonoBehaviour
{
    [SerializeField] private Text priceText;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetPrice(int price)
    {
        priceText.text = price.ToString();
    }
}
