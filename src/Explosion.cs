/*
 * Plays a one-shot explosion. Spawn places it at a target, multiplies the target's scale by the
 * scale captured in Awake, and restarts the clock. Each frame the normalised time drives the scale
 * curve and the material parameters. The object destroys itself once Duration has passed.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public AnimationCurve ScaleCurve;
	public AnimationCurve DisplacementCurve;
	public AnimationCurve ClipCurve;
	public AnimationCurve RampMinCurve;
	public AnimationCurve RampMaxCurve;

	public float Duration = 1f;

	private float m_ElapsedTime;
	private Vector3 m_Scale_Awake;
	private Vector3 m_Scale_At;

	private void Awake()
	{
		m_Scale_Awake = this.transform.localScale;
	}

	public void Spawn(Transform at)
	{
		this.transform.position = at.position;
		this.transform.localScale = at.localScale;
		m_Scale_At = at.localScale;
		m_Scale_At.x *= m_Scale_Awake.x;
		m_Scale_At.y *= m_Scale_Awake.y;
		m_Scale_At.z *= m_Scale_Awake.z;
		m_ElapsedTime = 0f;
	}

	public void Update()
	{
		float t = Mathf.Clamp01(m_ElapsedTime / Duration);

		// Three sine waves a third of a cycle apart cancel out, so the three values always sum to
		// 0.75 and factor is 4/3; the weights then add up to 1, and at t = 0 red is 0.25 / 0.75 =
		// 1/3.
		float sr = Mathf.Sin((t + 0.000f) * Mathf.PI * 2f) * 0.5f + 0.25f;
		float sg = Mathf.Sin((t + 1f / 3f) * Mathf.PI * 2f) * 0.5f + 0.25f;
		float sb = Mathf.Sin((t + 2f / 3f) * Mathf.PI * 2f) * 0.5f + 0.25f;

		float factor = 1f / (sr + sg + sb);
		sr *= factor;
		sg *= factor;
		sb *= factor;

		this.transform.localScale = m_Scale_At * ScaleCurve.Evaluate(t);
		this.GetComponent<Renderer>().material.SetVector("_ChannelFactor", new Vector4(sr, sg, sb, 0f));
		this.GetComponent<Renderer>().material.SetFloat("_Displacement", DisplacementCurve.Evaluate(t));
		this.GetComponent<Renderer>().material.SetFloat("_ClipRange", ClipCurve.Evaluate(t));
		this.GetComponent<Renderer>().material.SetVector("_Range", new Vector4(RampMinCurve.Evaluate(t), RampMaxCurve.Evaluate(t)));

		m_ElapsedTime += Time.deltaTime;

		if (m_ElapsedTime >= Duration)
		{
			Destroy(gameObject);
		}
	}
}
