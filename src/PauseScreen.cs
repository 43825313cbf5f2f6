/*
 * Adds no behaviour beyond what SingletonScript provides to this type.
 */
using UnityEngine;

public class PauseScreen : SingletonScript<PauseScreen>
{  
}
