/*
 * Declares a subclass of SingletonScript that adds no members of its own.
 */
using UnityEngine;

public class BallHooperUI : SingletonScript<BallHooperUI>
{

}
