/*
 * Runs the upgrade shop. Each time the object is enabled, it deals three random cards from the
 * cards pool into shopPanel, sets the shuffle button and its cost label, and renders the player's
 * stat summary. Every card it instantiates goes into cardList, and disabling the object destroys
 * them all. Buying a card charges its price, hands its stats to StatsManager, removes the card and
 * refreshes both the button states and the summary. Shuffling replaces the dealt cards, charges
 * the current shuffle cost and then raises it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public List<BaseStats> cards;
    public RectTransform shopPanel;
    public Card carPrefab;
    /// <summary>
    /// Tracks every card this manager created, in either panel, so ClearCards and UpdatePrices can
    /// reach them.
    /// </summary>
    List<Card> cardList = new List<Card>();
    public Button shuffleButton;
    public TextMeshProUGUI shuffleCostText;
    public RectTransform statsPanel;
    public RectTransform cardsPanel;
    public TextMeshProUGUI statsText;

    public float shuffleCost = 15f;
    /// <summary>
    /// Applied only after a shuffle is paid, so each click charges the cost shown before it.
    /// </summary>
    public float shuffleCostMultiplier = 1.1f;

    public void OnEnable()
    {
        CreateCards();
        // The comparison is strict, so with funds of 15 and a cost of 15 the button stays
        // disabled.
        shuffleButton.interactable = GameManager.Instance.funds > shuffleCost;
        shuffleCostText.text = "Shuffle Cards: $" + shuffleCost.ToString();
        UpdateStats();
    }

    public void OnDisable()
    {
        ClearCards();
    }

    private void ClearCards()
    {
        // Cards that are already destroyed compare equal to null under Unity's overloaded ==. They
        // are dropped here so card.gameObject is not read on them.
        cardList.RemoveAll(x => x == null);
        foreach (Card card in cardList)
        {
            Destroy(card.gameObject);
        }
        cardList.Clear();
    }

    /// <summary>
    /// Mods start at 0, and each entry in StatsManager.Instance.stats gets the running total
    /// through GetStat, whose result becomes the new total.
    /// </summary>
    public void UpdateStats()
    {
        PlayerStats basePlayerStats = StatsManager.Instance.baseStats;
        float totalSteeringSpeedMod = 0;
        float totalMoveSpeedMod = 0;
        float totalHealthMod = 0;
        float totalArmorMod = 0;
        float totalDamageMod = 0;
        float totalAttackSpeedMod = 0;
        float totalRangeMod = 0;
        float totalKnockbackMod = 0;
        float totalAreaOfEffectRangeMod = 0;
        float totalBulletSpeedMod = 0;
        float totalBulletAmountMod = 0;

        foreach (PlayerStats playerStats in StatsManager.Instance.stats)
        {
            totalSteeringSpeedMod = playerStats.SteeringSpeed.GetStat(totalSteeringSpeedMod);
            totalMoveSpeedMod = playerStats.MoveSpeed.GetStat(totalMoveSpeedMod);
            totalHealthMod = playerStats.Health.GetStat(totalHealthMod);
            totalArmorMod = playerStats.Armor.GetStat(totalArmorMod);
            totalDamageMod = playerStats.Damage.GetStat(totalDamageMod);
            totalAttackSpeedMod = playerStats.AttackSpeed.GetStat(totalAttackSpeedMod);
            totalRangeMod = playerStats.Range.GetStat(totalRangeMod);
            totalKnockbackMod = playerStats.Knockback.GetStat(totalKnockbackMod);
            totalAreaOfEffectRangeMod = playerStats.AreaOfEffectRange.GetStat(totalAreaOfEffectRangeMod);
            totalBulletSpeedMod = playerStats.BulletSpeed.GetStat(totalBulletSpeedMod);
            totalBulletAmountMod = playerStats.BulletAmount.GetStat(totalBulletAmountMod);
        }

        // The text is rebuilt from scratch on every call, in three sections: base values, summed
        // mods, and their totals.
        statsText.text = "Base Stats:\n";
        statsText.text += $"Steering Speed: {basePlayerStats.SteeringSpeed.value}\n";
        statsText.text += $"Move Speed: {basePlayerStats.MoveSpeed.value}\n";
        statsText.text += $"Health: {basePlayerStats.Health.value}\n";
        statsText.text += $"Armor: {basePlayerStats.Armor.value}\n";
        statsText.text += $"Damage: {basePlayerStats.Damage.value}\n";
        statsText.text += $"Attack Speed: {basePlayerStats.AttackSpeed.value}\n";
        statsText.text += $"Range: {basePlayerStats.Range.value}\n";
        statsText.text += $"Knockback: {basePlayerStats.Knockback.value}\n";
        statsText.text += $"Area of Effect Range: {basePlayerStats.AreaOfEffectRange.value}\n";
        statsText.text += $"Bullet Speed: {basePlayerStats.BulletSpeed.value}\n";
        statsText.text += $"Bullet Amount: {basePlayerStats.BulletAmount.value}\n";

        statsText.text += $"\nMods:\n";
        statsText.text += $"Steering Speed: {totalSteeringSpeedMod}\n";
        statsText.text += $"Move Speed: {totalMoveSpeedMod}\n";
        statsText.text += $"Health: {totalHealthMod}\n";
        statsText.text += $"Armor: {totalArmorMod}\n";
        statsText.text += $"Damage: {totalDamageMod}\n";
        statsText.text += $"Attack Speed: {totalAttackSpeedMod}\n";
        statsText.text += $"Range: {totalRangeMod}\n";
        statsText.text += $"Knockback: {totalKnockbackMod}\n";
        statsText.text += $"Area of Effect Range: {totalAreaOfEffectRangeMod}\n";
        statsText.text += $"Bullet Speed: {totalBulletSpeedMod}\n";
        statsText.text += $"Bullet Amount: {totalBulletAmountMod}\n";

        // Each total is plain addition: a base Health of 100 with a mod of 20 shows 120.
        statsText.text += $"\nTotal:\n";
        statsText.text += $"Steering Speed: {basePlayerStats.SteeringSpeed.value + totalSteeringSpeedMod}\n";
        statsText.text += $"Move Speed: {basePlayerStats.MoveSpeed.value + totalMoveSpeedMod}\n";
        statsText.text += $"Health: {basePlayerStats.Health.value + totalHealthMod}\n";
        statsText.text += $"Armor: {basePlayerStats.Armor.value + totalArmorMod}\n";
        statsText.text += $"Damage: {basePlayerStats.Damage.value + totalDamageMod}\n";
        statsText.text += $"Attack Speed: {basePlayerStats.AttackSpeed.value + totalAttackSpeedMod}\n";
        statsText.text += $"Range: {basePlayerStats.Range.value + totalRangeMod}\n";
        statsText.text += $"Knockback: {basePlayerStats.Knockback.value + totalKnockbackMod}\n";
        statsText.text += $"Area of Effect Range: {basePlayerStats.AreaOfEffectRange.value + totalAreaOfEffectRangeMod}\n";
        statsText.text += $"Bullet Speed: {basePlayerStats.BulletSpeed.value + totalBulletSpeedMod}\n";
        statsText.text += $"Bullet Amount: {basePlayerStats.BulletAmount.value + totalBulletAmountMod}\n";
    }

    private void CreateCards()
    {
        // Each pick is independent, so one deal can hold duplicates.
        for (int i = 0; i < 3; i++)
        {
            CreateRandomCard();
        }
    }

    /// <summary>
    /// Call this after funds change. Only cards still parented to shopPanel can become buyable, so
    /// cards in cardsPanel stay disabled.
    /// </summary>
    private void UpdatePrices()
    {
        shuffleButton.interactable = GameManager.Instance.funds > shuffleCost;
        shuffleCostText.text = "Shuffle Cards: $" + shuffleCost.ToString();
        cardList.RemoveAll(x => x == null);
        foreach (Card card in cardList)
        {
            card.buyButton.interactable = card.transform.parent == shopPanel && GameManager.Instance.funds > card.playerStats.Price;
        }
    }

    public void Shuffle()
    {
        // ClearCards destroys every tracked card, including any that CreateCard placed in
        // cardsPanel.
        ClearCards();
        CreateCards();
        // Funds are not checked here. The shuffle button's interactable state is what gates this
        // call.
        GameManager.Instance.RemoveFunds(shuffleCost);
        // Grows by a factor: 15, then 16.5, then 18.15.
        shuffleCost *= shuffleCostMultiplier;
        // The new cards had their buy state set from funds before the charge, so this call
        // recomputes it from the reduced funds.
        UpdatePrices();
    }

    public void CreateRandomCard()
    {
        // Parented under shopPanel, which is the parent UpdatePrices requires before it enables
        // buying.
        Card card = Instantiate(carPrefab, shopPanel);
        cardList.Add(card);
        // Random.Range with int arguments excludes the maximum, so the index runs from 0 to Count
        // - 1. The cards list must not be empty.
        card.SetCard(cards[Random.Range(0, cards.Count)]);
        card.buyButton.interactable = GameManager.Instance.funds > card.playerStats.Price;
        // The lambda captures this card, so each button buys its own card.
        card.buyButton.onClick.AddListener(() => BuyCard(card));
    }

    /// <summary>
    /// Shows a given stat in cardsPanel with buying disabled. UpdatePrices keeps it disabled
    /// because its parent is not shopPanel.
    /// </summary>
    public void CreateCard(BaseStats stat)
    {
        Card card = Instantiate(carPrefab, cardsPanel);
        cardList.Add(card);
        card.SetCard(stat);
        card.buyButton.interactable = false;
        card.buyButton.onClick.AddListener(() => BuyCard(card));
    }

    /// <summary>
    /// Order matters: charge the price, record the stat, remove the card, then refresh.
    /// </summary>
    public void BuyCard(Card card)
    {

        GameManager.Instance.RemoveFunds(card.playerStats.Price);
        StatsManager.Instance.AddStat(card.playerStats);
        // Destroy takes effect at the end of the frame, so UpdatePrices still sees this card in
        // cardList and prunes it on a later pass.
        Destroy(card.gameObject);
        UpdatePrices();
        // StatsManager now includes the bought stat, so the summary is redrawn to show it.
        UpdateStats();
    }
}
