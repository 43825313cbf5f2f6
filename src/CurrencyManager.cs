/*
 * Keeps the coin balance, saved in PlayerPrefsx under "Currency", along with a display value that
 * counts toward it. Give, Spend and SetCurrency change amount and save it at once. Update then
 * moves visibleAmount toward amount while playing the UI counting sound, and stops the sound once
 * they match or display updates are turned off. Spend and SetCurrency also stamp "CurrencyChange",
 * which LastAmountStamp reads back, but Give does not.
 */
using UnityEngine;
using System;

public class CurrencyManager : SingletonScript<CurrencyManager> {
    public static event Action<int> giveCoinsEvent;
    public static event Action<int> spendCoinsEvent;

    public int defaultAmount = 500;
    private int amount;
    public int Amount
    {
        get { return amount; }
    }
    public DateTime? LastAmountStamp
    {
        get { return SingletonScript<TimestampManager>.i.DateTimeForTimeStamp("CurrencyChange"); }
    }

    private float visibleAmount;
    public int VisibleAmount
    {
        get { return (int)visibleAmount; }
    }
    private bool shouldUpdateDisplay = true;
    public bool ShouldUpdateDisplay
    {
        get { return shouldUpdateDisplay; }
        set { shouldUpdateDisplay = value; }
    }
    private bool doubleCoins;
    public bool DoubleCoins
    {
        get { return doubleCoins; }
    }
    /// <summary>
    /// Starts at 10 so that CoinsAreUpdating is false until a count actually runs.
    /// </summary>
    private float secondsSinceLastUpdate = 10;

    void Awake()
    {
        amount = PlayerPrefsx.GetInt("Currency", defaultAmount);
        doubleCoins = (PlayerPrefsx.GetInt("DoubleCoins", 0) == 1);
        visibleAmount = amount;
    }

    void Update()
    {
        if (!shouldUpdateDisplay)
        {
            if (SingletonScript<UIManager>.i.countCoinsSource.isPlaying)
            {
                SingletonScript<UIManager>.i.countCoinsSource.Stop();
            }
            return;
        }

        if (visibleAmount != amount)
        {
            // Counts 40 coins per second, or 120 when the gap is over 100. For example, 500 toward
            // 700 runs at 120/s until within 100, then at 40/s. MoveTowards never overshoots.
            float increment = 40;
            if (Mathf.Abs((int)visibleAmount - amount) > 100)
            {
                increment = 120;
            }

            visibleAmount = Mathf.MoveTowards(visibleAmount, amount, Time.deltaTime * increment);
            if (!SingletonScript<UIManager>.i.countCoinsSource.isPlaying)
            {
                SingletonScript<UIManager>.i.countCoinsSource.Play();
            }

            secondsSinceLastUpdate = 0;
        }
        else
        {
            if (SingletonScript<UIManager>.i.countCoinsSource.isPlaying)
            {
                SingletonScript<UIManager>.i.countCoinsSource.Stop();
            }
            secondsSinceLastUpdate += Time.deltaTime;
        }
    }

    public bool CoinsAreUpdating()
    {
        // True while counting and for 0.2 seconds after the count stops.
        return secondsSinceLastUpdate < 0.2f;
    }

    public void Give(int coins)
    {
        // Adds exactly the coins passed in; DoubleCoins is not applied here.
        amount += coins;
        PlayerPrefsx.SetInt("Currency", amount);

        if (giveCoinsEvent != null)
        {
            giveCoinsEvent(coins);
        }

        SingletonScript<UIManager>.i.storeBuyCoins.Play();
    }

    public void Spend(int coins)
    {
        amount -= coins;
        PlayerPrefsx.SetInt("Currency", amount);
        SingletonScript<TimestampManager>.i.StampTime("CurrencyChange");

        if (spendCoinsEvent != null)
        {
            spendCoinsEvent(coins);
        }
    }

    public void SetCurrency(int coins)
    {
        amount = coins;
        PlayerPrefsx.SetInt("Currency", coins);
        SingletonScript<TimestampManager>.i.StampTime("CurrencyChange");
        // Snaps the display to the new value, skipping the count-up and raising no event.
        visibleAmount = amount;
    }
    public void SetDoubleCoins()
    {
        doubleCoins = true;
        PlayerPrefsx.SetInt("DoubleCoins", 1);
        SingletonScript<UIManager>.i.storeBuyCoins.Play();
    }
}
