/*
 * Empty singleton component with no members beyond what SingletonScript provides.
 */
using UnityEngine;

public class KiipManager : SingletonScript<KiipManager>
{

}
