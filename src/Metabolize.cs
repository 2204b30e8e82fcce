/*
 * Stage that holds inspector settings for exercises, music, repetition counts and animation
 * timing.
 */
using UnityEngine;

public class Metabolize : Stage
{
	public Exercise[] Exercises;
	private Exercise m_ExerciseLeft;
	private Exercise m_ExerciseRight;
	public AudioClip Music;
	
	public int ExerciseReps = 2;
	public float FoodEatAnimationTime = 1;
	public float OuttroAnimationSpeed = 1;
}
