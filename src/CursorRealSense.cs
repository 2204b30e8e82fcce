using UnityEngine;

/// <summary>
/// Plays its animated texture once at start, then keeps following the tracked hand each frame.
/// </summary>
public class CursorRealSense : MonoBehaviour
{

  // Use this for initialization
  void Start( )
  {
    AnimatedUITexture animTex = GetComponent<AnimatedUITexture>();
    animTex.Play( AnimatedUITexture.PlaybackType.Once, 0, 0 );
  }

  // Update is called once per frame
  void Update( )
  {
    Vector3 screenPosition = Core.Instance.RealSense.HandScreenPosition;
    // The hand's screen position is used directly as the local position, so the parent's space
    // must match screen coordinates.
    this.transform.localPosition = screenPosition;
  }
}
