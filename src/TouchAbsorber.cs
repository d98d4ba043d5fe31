/*
 * While focusObject is active in the hierarchy, shows a grey layer and enables a collider whose
 * mouse presses and releases set a shared static flag, which LateUpdate clears every frame.
 */
using UnityEngine;

public class TouchAbsorber : MonoBehaviour {
    public GameObject focusObject;

    /// <summary>
    /// Shared by every instance, so one absorbed touch sets it for all.
    /// </summary>
    public static bool TouchWasAbsorbed = false;

    public GameObject greyLayer;
    public Collider absorbCollider;

    void Update () {
        absorbCollider.enabled = focusObject.activeInHierarchy;
        greyLayer.SetActive(focusObject.activeInHierarchy);
    }

    void OnMouseDown() {
        if (TouchWasAbsorbed) {
            return;
        }

        if (focusObject.activeInHierarchy) {
            TouchWasAbsorbed = true;
        }
    }

    void OnMouseUp() {
        if (TouchWasAbsorbed) {
            return;
        }

        if (focusObject.activeInHierarchy) {
            TouchWasAbsorbed = true;
        }
    }

    /// <summary>
    /// Unity runs this after mouse events and Update, so the flag lasts only one frame.
    /// </summary>
    void LateUpdate() {
        TouchWasAbsorbed = false;
    }   
}
