/*
 * Shows one upgrade as a shop card and keeps its BaseStats so the shop can read its Price later.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public BaseStats playerStats;
    public RectTransform rectTransform;
    public Image image;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI statsText;
    public Button buyButton;

    /// <summary>
    /// Overwrites every displayed field. A Price of 20 shows as "Cost: $ 20".
    /// </summary>
    public void SetCard(BaseStats playerStats)
    {
        this.playerStats = playerStats;
        image.sprite = playerStats.Sprite;
        nameText.text = playerStats.Title;
        priceText.text = "Cost: $ " + playerStats.Price;
        statsText.text = playerStats.GetStats();
    }


}
