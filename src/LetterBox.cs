using UnityEngine;

/// <summary>
/// A class that letter boxes the scene when the aspect ratio differs from 16:9
/// </summary>
[RequireComponent (typeof (Camera))]
public class LetterBox : MonoBehaviour {

	// Constants
	private const float NORMAL_ASPECT		= (800f / 600f);	// 4/3
	private const float COMPUTER_WIDE_ASPECT= (16f / 10.0f);	// 16/10 - Common computer wide-screen aspect
	private const float EPSILON 			= 0.01f;
	
	void Update ()
	{
		// Letterboxing at 16:9: a narrower screen gets bars at top and bottom, a wider one gets
		// bars at the sides.
		float inAspect = (float) Screen.width / Screen.height;

        float aspect = 16f / 9f;
        if (inAspect < aspect) {
            // Example: a 1280x1024 screen has aspect 1.25, so the height is 1.25/1.778, about
            // 0.70, leaving about 0.15 above and below.
            float normalizedHeight = Screen.width / (aspect * Screen.height);
            GetComponent<Camera>().rect = new Rect(0f, (1f - normalizedHeight) / 2, 1f, normalizedHeight);
        }
        else {
            float normalizedWidth = Screen.height * aspect / Screen.width;
            GetComponent<Camera>().rect = new Rect((1f - normalizedWidth) / 2, 0f, normalizedWidth, 1f);
        }
    }
}
