/*
 * Serializable enum of four mission event kinds: score, dunk, round, chain.
 */
using System;

[System.Serializable]
public enum MissionEvent
{
    Score,
    Dunk,
    Round,
    Chain
}
