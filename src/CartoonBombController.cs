/*
 * Bomb whose fuse spark moves along a set of points as its animation raises events, and which
 * explodes once the event index passes the last point.
 */
using UnityEngine;

public class CartoonBombController : ExplosiveWeaponController
{
    public tk2dSpriteAnimator anim;
	public GameObject spark;
	public Transform[] steps;

    protected override void Awake()
    {
        base.Awake();
        anim.AnimationEventTriggered = MoveStep;
    }

    protected override void InitWeaponType()
    {
        weaponType = WeaponType.CartoonBomb;
    }

	void MoveStep(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
		tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
		int nextStep = frame.eventInt;
		// The frame's eventInt is used as an index into steps. For example, with 3 steps, events 0
		// to 2 move the spark and event 3 explodes the bomb.
		if (nextStep >= steps.Length) {
			Explode();
		}
		else {
			spark.transform.localPosition = steps[nextStep].localPosition;
		}
	}
}
