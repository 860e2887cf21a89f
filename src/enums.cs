/*
 * Defines the resource codes as an enum nested in a serializable class, each with an explicit
 * integer value.
 */
using System;
using UnityEngine;

[Serializable]
public class enums
{
    public enum ResourceCodes
    {
        Water = 0,
        Uranium = 1,
        Gold = 2,
        Silicon = 3,
        Iron = 4,
        Soil = 5,
        Rock = 6,
        NCards = 100,        
    }
}
