/*
 * Plain data for one city: its population, sprite and destroyed flag.
 */
using UnityEngine;

public class city : MonoBehaviour {
    public int population;
    public tk2dSprite citysprite;
    public bool destroyed;
}
