/*
 * Declares a UI screen that adds nothing to UIScreen's behavior.
 */
using UnityEngine;

public class StatsScreen : UIScreen
{
}
