/*
 * Button that shows a food's image, loaded from Resources by the food's image name, and can fly
 * that image toward another transform. SetFood cancels any flight and puts the image back at its
 * local origin. A null food or a missing resource hides the image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FoodButton : MonoBehaviour
{
    public Button Button;
    public Transform FoodAttach;
    public RawImage FoodImage;

    private Food m_Food;
    public Food Food { get { return m_Food; } }

    public void SetFood(Food food)
    {
        StopCoroutine("Co_MoveFoodTo");

        m_Food = food;
        FoodImage.transform.localPosition = Vector3.zero;
        FoodImage.transform.localRotation = Quaternion.identity;

        if (m_Food == null)
        {
            FoodImage.enabled = false;
        }
        else
        {
            Object loaded = Resources.Load(food.ImageName);
            FoodImage.enabled = (loaded != null);
            FoodImage.texture = loaded as Texture;
        }
    }

    public void MoveFoodTo(Transform to, float duration)
    {
        StopCoroutine("Co_MoveFoodTo");
        StartCoroutine("Co_MoveFoodTo", new object[] { to, duration });
    }

    private IEnumerator Co_MoveFoodTo(object[] args)
    {
        Transform to = (Transform)args[0];
        // The start point is read from FoodAttach each frame, not from the image itself, so the
        // flight always begins at the attach point wherever the image was when called.
        Transform from = FoodAttach;

        float elapsedTime = 0f;
        float duration = (float)args[1];
        while (true)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            if (t >= 1f) break;

            FoodImage.transform.position = Vector3.Lerp(from.position, to.position, t);
            yield return null;
        }

        FoodImage.transform.position = to.position;
    }
}
