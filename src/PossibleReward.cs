/*
 * Holds one reward number, which the constructor sets.
 */
using UnityEngine;

public class PossibleReward
{
    public int number;
    public PossibleReward(int n)
    {
        number = n;
    }
}
