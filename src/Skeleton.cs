/*
 * Plain data class of joint positions stored as Vector3 values, each zero until assigned. As a
 * class, it is shared by reference, so code that copies a Skeleton field changes the same object.
 */
using UnityEngine;

public class Skeleton
{
    public Vector3 Head;
    public Vector3 Hips;
    public Vector3 Spine;
	
    public Vector3 RightHand;
    public Vector3 LeftHand;
    public Vector3 LeftFoot;
    public Vector3 RightFoot;
	
    public Vector3 LeftKnee;
    public Vector3 RightKnee;
    public Vector3 LeftAnkle;
    public Vector3 RightAnkle;
	
    public Vector3 CenterShoulders;
    public Vector3 RightShoulder;
    public Vector3 LeftShoulder;
    public Vector3 RightElbow;
    public Vector3 LeftElbow;
    public Vector3 RightHip;
    public Vector3 LeftHip;
    public Vector3 LeftWrist;
    public Vector3 RightWrist;
}
