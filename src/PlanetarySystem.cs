/*
 * Holds the missions that MapPage turns into buttons when this system's star is opened.
 */
using UnityEngine;

public class PlanetarySystem : MonoBehaviour
{
	public Mission[] Missions;
}
