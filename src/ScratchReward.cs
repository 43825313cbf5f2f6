/*
 * Grants a reward chosen by its number. Numbers below 2000 unlock the store item with that ID, the
 * two coin codes give coins, and any other number from 2000 up gives nothing.
 */
using UnityEngine;

public class ScratchReward : MonoBehaviour 
{
    public int number;
    public Transform transform;
    public CCText text;

    public ScratchReward(int n, Transform t)
    {
        number = n;
        transform = t;
    }

    public void Give()
    {
        if (number < 2000)
        {
			SingletonScript<StoreManager>.i.UnlockItem(SingletonScript<StoreManager>.i.ItemForID(number));
        }
        else if (number == 2002) // give 25 coins
        {
			SingletonScript<CurrencyManager>.i.Give(25);
        }
        else if (number == 2001) // give 5 coins
        {
			SingletonScript<CurrencyManager>.i.Give(5);
        }
    }
}
