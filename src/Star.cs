/*
 * Belongs to a PlanetarySystem and is unlocked unless Locked is set.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public PlanetarySystem PlanetarySystem;
    public bool Locked = false;
}
