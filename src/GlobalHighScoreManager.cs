/*
 * Declares FacebookScore, a plain holder for an id, a score and an optional icon, and a singleton
 * that exposes only a static scoresUpdated event.
 */
using UnityEngine;
using System;

public class FacebookScore {
    public string id;
    public int score;
    public Texture2D icon;

    public FacebookScore()
    {

    }

    public FacebookScore(string i, int s)
    {
        id = i;
        score = s;
    }

    public FacebookScore(string i, int s, Texture2D t)
    {
        id = i;
        score = s;
        icon = t;
    }
}

public class GlobalHighScoreManager : SingletonScript<GlobalHighScoreManager> {
    public static event Action scoresUpdated;
}
