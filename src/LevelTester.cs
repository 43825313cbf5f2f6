/*
 * Empty component whose only content is what it inherits from SingletonScript<LevelTester>.
 */
using UnityEngine;

public class LevelTester : SingletonScript<LevelTester>
{
}
