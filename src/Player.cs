/*
 * Inspector settings for the player: food and cursor references, pickup and drop clips, hover
 * times for each interaction, and two Skeleton instances created up front so they are never null.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public NewFood NewFood;
	public Cursor Cursor;
	public AudioClip Pickup;
	public AudioClip Drop;
	
	public float ButtonHoverTime = 1;
	public float PickupFoodBarHoverTime = 1;
	public float PickupTableHoverTime = 1;
	public float DropFoodHoverTime = 1;
	public float EatNowHoverTime = 1;
	public float NewFoodHoverTime = 1;
	public bool ShowHoverProgress = true;
	
	public Skeleton Skeleton = new Skeleton();
	public Skeleton WorldSkeleton = new Skeleton();
}
