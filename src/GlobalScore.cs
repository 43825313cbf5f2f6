/*
 * Plain data holder for one score entry: alias, player id, score and metadata.
 */
using UnityEngine;

public class GlobalScore
{
    public string alias;
    public string playerId;
    public int score;
    public string metadata;

    public GlobalScore(string n, string id, int s, string md)
    {
        alias = n;
        playerId = id;
        score = s;
        metadata = md;
    }
}
