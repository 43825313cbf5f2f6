/*
 * Adds no behaviour of its own beyond being a UIScreen of this type.
 */
using UnityEngine;

public class Playerboard : UIScreen {
}
