/*
 * Serializable enum of two mission scopes: one game or global.
 */
using System;

[System.Serializable]
public enum MissionScope
{
    Game,
    Global
}
