/*
 * Singleton component with no members beyond what SingletonScript provides.
 */
using UnityEngine;

public class StatsManager : SingletonScript<StatsManager>
{
}
