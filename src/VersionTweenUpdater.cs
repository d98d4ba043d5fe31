/*
 * Holds one public tween reference and defines no behaviour of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VersionTweenUpdater : MonoBehaviour {

	public TweenPosition tween;
}
