/*
 * A UIScreen subclass that adds no fields or behaviour of its own.
 */
using UnityEngine;

public class Scoreboard : UIScreen {

}
