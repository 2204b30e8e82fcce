/*
 * Component holding one mission's menu text, dialogues, lock and attention flags, required seeds,
 * and progress.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
	public bool Locked = false;
	public string MenuName;
	public string FlavorText;
	public int RequiredSeeds;
	public float DistanceToEnd;
	public MissionSet MissionSet;
	public Dialogue EatFoodDialogue;
	public Dialogue SeedRunnerDialogue;
	public Dialogue SeedRunnerSuccessDialogue;
	public Dialogue SeedRunnerFailureDialogue;
	[ HideInInspector ]
	public bool Attention = false;

	private float m_DistanceTraveled;
	/// <summary>
	/// Starts true; MissionStart_Click sets it to true and the R cheat can set it to false before a
	/// mission starts.
	/// </summary>
	private bool m_PlayEatFoodStage = true;

	public bool PlayEatFoodStage
	{
		get
		{
			return m_PlayEatFoodStage;
		}
		set
		{
			m_PlayEatFoodStage = value;
		}
	}

	public float DistanceTraveled
	{
		get
		{
			return m_DistanceTraveled;
		}
		set
		{
			// Progress is clamped to 0..DistanceToEnd. With DistanceToEnd 100, setting 130 stores
			// 100 and setting -5 stores 0.
			m_DistanceTraveled = Mathf.Clamp(value, 0, DistanceToEnd);
		}
	}
}
