/*
 * A Level subclass that adds nothing to Level's behaviour.
 */
using UnityEngine;

public class LevelKinect : Level {
 
}
