/*
 * Holds fixed integer constants 8 through 11, named for puck, puck holder, floor and walls.
 */
using UnityEngine; 


public class Layers
{
    public const int PUCK = 8;
    public const int PUCK_HOLDEr = 9;
    public const int FLOOR = 10;
    public const int WALLS = 11;
}
