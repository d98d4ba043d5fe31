/*
 * Lets the player drag this object's rigidbody with the pointer. On wake it makes a hidden
 * kinematic hook body, hinge-joined to this body. While dragging, the hook is switched on and
 * pushed toward the pointer each frame, pulling the body along; otherwise it sits on the object.
 */
using UnityEngine;

public abstract class DragController : MonoBehaviour {

    protected Vector2 lastVelocity;
    protected GameObject hook;

    public bool isDragging {
        get;
        set;
    }

    protected virtual void Start() {
    }

    protected virtual void CreateHook() {
        hook = new GameObject();
        hook.SetActive(false);
        hook.name = "Hook-" + name;
        Rigidbody2D rigidbody = hook.AddComponent<Rigidbody2D>();
        rigidbody.isKinematic = true;

        HingeJoint2D joint = hook.AddComponent<HingeJoint2D>();
        joint.connectedBody = rigidbody2D;
    }

    protected virtual void Awake() {
        CreateHook();
    }

    protected virtual void Update() {
        // Blocked touches cancel any drag at once, even without a mouse-up.
        if (Singleton<SlowMotionController>.Instance.hud.weaponGenerator.BlockTouches()) {
            isDragging = false;
        }
        hook.SetActive(isDragging);
        if (isDragging) {
            Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            p.z = -2f;

            Vector3 me = hook.transform.position;
            // Pointer offset times 360, then times deltaTime: a 1-unit gap at 1/60 s gives 6 units
            // per second.
            lastVelocity = (p - me) * 360f;
            hook.rigidbody2D.velocity = lastVelocity * Time.deltaTime;
        } else {
            hook.transform.position = transform.position;
        }
    }

    protected virtual void OnMouseDown() {
        if (TouchAbsorber.TouchWasAbsorbed)
            return;
        isDragging = true;

        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        p.z = -2f;
        hook.transform.position = p;
    }

    protected virtual void OnMouseDrag() {
    }

    protected virtual void OnMouseUp() {
        if (TouchAbsorber.TouchWasAbsorbed)
            return;
        isDragging = false;
    }

    protected virtual void OnDestroy() {
        // The hook is a separate scene object, so it must be destroyed alongside its owner.
        Destroy(hook);
    }
}
