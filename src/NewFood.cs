using UnityEngine;
using UnityEngine.UI;

public class NewFood : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Toggles the whole object active or inactive.
	/// </summary>
	public void Show(bool visible)
	{
		gameObject.SetActive(visible);
	}
}
