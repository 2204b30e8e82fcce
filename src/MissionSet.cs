/*
 * Tracks the asteroids, coins and seeds under this object. Reset moves the set back to its origin
 * and reactivates every tracked item. SetDistance moves the set along negative z by the given
 * distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSet : MonoBehaviour
{
	public Transform LeftLane;
	public Transform CenterLane;
	public Transform RightLane;
	private List<Asteroid> m_Asteroids = new List<Asteroid>();
	private List<Coin> m_Coins = new List<Coin>();
	private List<Seed> m_Seeds = new List<Seed>();
	
	// Use this for initialization
	void Start()
	{
		// GetComponentsInChildren without arguments skips inactive objects, so only children that
		// are active at Start are tracked and restored by Reset.
		foreach (Asteroid asteroid in GetComponentsInChildren<Asteroid>())
		{
			m_Asteroids.Add(asteroid);
		}
		foreach (Coin coin in GetComponentsInChildren<Coin>())
		{
			m_Coins.Add(coin);
		}
		foreach (Seed seed in GetComponentsInChildren<Seed>())
		{
			m_Seeds.Add(seed);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	// Public
	public void Reset()
	{
		// Moving back to the origin undoes any earlier SetDistance.
		transform.localPosition = Vector3.zero;
		
		foreach(Asteroid asteroid in m_Asteroids)
		{
			asteroid.gameObject.SetActive(true);
		}
		foreach(Coin coin in m_Coins)
		{
			coin.gameObject.SetActive(true);
		}
		foreach(Seed seed in m_Seeds)
		{
			seed.gameObject.SetActive(true);
		}
	}

	public void SetDistance(float distance)
	{
		// x and y are kept, and z becomes the negated distance: a distance of 12 puts the set at z
		// = -12.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -distance);
	}
}
