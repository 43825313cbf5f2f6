/*
 * Declares a UIScreen subclass that adds no members of its own.
 */
using UnityEngine;

public class TeamMatchScreen : UIScreen 
{
    
}
