using UnityEngine;

/// <summary>
/// Screen with no behaviour of its own beyond UIScreen.
/// </summary>
public class AttributeScreen : UIScreen
{
}
