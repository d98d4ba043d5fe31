/*
 * Passes physics contact messages received on this object on to other components. Each of the
 * twelve 3D and 2D trigger and collision callbacks checks its own flag, and when the flag is set
 * it passes this GameObject and the contact data to one of four delegate components. The delegates
 * are stored as plain MonoBehaviour fields so the inspector can hold them, and each callback casts
 * its delegate to the matching interface only when it forwards. A set flag with an unassigned
 * delegate, or with a delegate of the wrong type, throws instead of forwarding. A cleared flag
 * makes the callback do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class ContactDelegator : MonoBehaviour
{
    /// <summary>
    /// Receives the 3D trigger enter, stay and exit messages. It must implement
    /// IContactDelegate3DTrigger, or every forwarded trigger message throws.
    /// </summary>
    [SerializeField]
    public MonoBehaviour triggerDelegate3D;
    [SerializeField]
    public bool ForwardOnTriggerEnter;
    [SerializeField]
    public bool ForwardOnTriggerStay;
    [SerializeField]
    public bool ForwardOnTriggerExit;

    /// <summary>
    /// Receives the 3D collision messages and must implement IContactDelegate3DCollision. It is
    /// separate from the trigger delegate, so triggers and collisions can go to different
    /// components.
    /// </summary>
    [SerializeField]
    public MonoBehaviour collisionDelegate3D;
    [SerializeField]
    public bool ForwardOnCollisionEnter;
    [SerializeField]
    public bool ForwardOnCollisionStay;
    [SerializeField]
    public bool ForwardOnCollisionExit;

    /// <summary>
    /// Receives the 2D trigger messages and must implement IContactDelegate2DTrigger. 2D messages
    /// never reach the 3D delegates, so 2D contacts need this field set even when the 3D ones are.
    /// </summary>
    [SerializeField]
    public MonoBehaviour triggerDelegate2D;
    [SerializeField]
    public bool ForwardOnTriggerEnter2D;
    [SerializeField]
    public bool ForwardOnTriggerStay2D;
    [SerializeField]
    public bool ForwardOnTriggerExit2D;

    /// <summary>
    /// Receives the 2D collision messages and must implement IContactDelegate2DCollision.
    /// </summary>
    [SerializeField]
    public MonoBehaviour collisionDelegate2D;
    [SerializeField]
    public bool ForwardOnCollisionEnter2D;
    [SerializeField]
    public bool ForwardOnCollisionStay2D;
    [SerializeField]
    public bool ForwardOnCollisionExit2D;

    /// <summary>
    /// Every callback follows the same order: flag check, then null check, then type check, then
    /// the cast call that passes this GameObject and the contact.
    /// </summary>
    void OnTriggerEnter(Collider c)
    {
        if (ForwardOnTriggerEnter)
        {
            // Unity's overloaded == also treats a destroyed component as null, so a delegate
            // destroyed at runtime throws here as well.
            if (triggerDelegate3D == null)
            {
                throw new UnassignedReferenceException("Missing 3d trigger delegate");
            }
            // The type is checked on every message rather than once at startup, so a delegate
            // reassigned while running is still validated.
            if (!(triggerDelegate3D is IContactDelegate3DTrigger))
            {
                throw new UnityException("3D Trigger delegate is not the correct type");
            }
            ((IContactDelegate3DTrigger)triggerDelegate3D).ForwardedOnTriggerEnter(gameObject, c);
        }
    }

    void OnTriggerStay(Collider c)
    {
        if (ForwardOnTriggerStay)
        {
            if (triggerDelegate3D == null)
            {
                throw new UnassignedReferenceException("Missing 3d trigger delegate");
            }
            if (!(triggerDelegate3D is IContactDelegate3DTrigger))
            {
                throw new UnityException("3D Trigger delegate is not the correct type");
            }
            ((IContactDelegate3DTrigger)triggerDelegate3D).ForwardedOnTriggerStay(gameObject, c);
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (ForwardOnTriggerExit)
        {
            if (triggerDelegate3D == null)
            {
                throw new UnassignedReferenceException("Missing 3d trigger delegate");
            }
            if (!(triggerDelegate3D is IContactDelegate3DTrigger))
            {
                throw new UnityException("3D Trigger delegate is not the correct type");
            }
            ((IContactDelegate3DTrigger)triggerDelegate3D).ForwardedOnTriggerExit(gameObject, c);
        }
    }

    /// <summary>
    /// Collision callbacks receive a Collision rather than a Collider and go to
    /// collisionDelegate3D, with the same three checks.
    /// </summary>
    void OnCollisionEnter(Collision c)
    {
        if (ForwardOnCollisionEnter)
        {
            if (collisionDelegate3D == null)
            {
                throw new UnassignedReferenceException("Missing 3d collision delegate");
            }
            if (!(collisionDelegate3D is IContactDelegate3DCollision))
            {
                throw new UnityException("3D Collision delegate is not the correct type");
            }
            ((IContactDelegate3DCollision)collisionDelegate3D).ForwardedOnCollisionEnter(gameObject, c);
        }
    }

    void OnCollisionStay(Collision c)
    {
        if (ForwardOnCollisionStay)
        {
            if (collisionDelegate3D == null)
            {
                throw new UnassignedReferenceException("Missing 3d collision delegate");
            }
            if (!(collisionDelegate3D is IContactDelegate3DCollision))
            {
                throw new UnityException("3D Collision delegate is not the correct type");
            }
            ((IContactDelegate3DCollision)collisionDelegate3D).ForwardedOnCollisionStay(gameObject, c);
        }
    }

    void OnCollisionExit(Collision c)
    {
        if (ForwardOnCollisionExit)
        {
            if (collisionDelegate3D == null)
            {
                throw new UnassignedReferenceException("Missing 3d collision delegate");
            }
            if (!(collisionDelegate3D is IContactDelegate3DCollision))
            {
                throw new UnityException("3D Collision delegate is not the correct type");
            }
            ((IContactDelegate3DCollision)collisionDelegate3D).ForwardedOnCollisionExit(gameObject, c);
        }
    }

    /// <summary>
    /// The 2D messages take a Collider2D or Collision2D and are sent by the 2D physics engine only.
    /// </summary>
    void OnTriggerEnter2D(Collider2D c)
    {
        if (ForwardOnTriggerEnter2D)
        {
            if (triggerDelegate2D == null)
            {
                throw new UnassignedReferenceException("Missing 2d trigger delegate");
            }
            if (!(triggerDelegate2D is IContactDelegate2DTrigger))
            {
                throw new UnityException("2D Trigger delegate is not the correct type");
            }
            ((IContactDelegate2DTrigger)triggerDelegate2D).ForwardedOnTriggerEnter2D(gameObject, c);
        }
    }

    void OnTriggerStay2D(Collider2D c)
    {
        if (ForwardOnTriggerStay2D)
        {
            if (triggerDelegate2D == null)
            {
                throw new UnassignedReferenceException("Missing 2d trigger delegate");
            }
            if (!(triggerDelegate2D is IContactDelegate2DTrigger))
            {
                throw new UnityException("2D Trigger delegate is not the correct type");
            }
            ((IContactDelegate2DTrigger)triggerDelegate2D).ForwardedOnTriggerStay2D(gameObject, c);
        }
    }

    void OnTriggerExit2D(Collider2D c)
    {
        if (ForwardOnTriggerExit2D)
        {
            if (triggerDelegate2D == null)
            {
                throw new UnassignedReferenceException("Missing 2d trigger delegate");
            }
            if (!(triggerDelegate2D is IContactDelegate2DTrigger))
            {
                throw new UnityException("2D Trigger delegate is not the correct type");
            }
            ((IContactDelegate2DTrigger)triggerDelegate2D).ForwardedOnTriggerExit2D(gameObject, c);
        }
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        if (ForwardOnCollisionEnter2D)
        {
            if (collisionDelegate2D == null)
            {
                throw new UnassignedReferenceException("Missing 2d collision delegate");
            }
            if (!(collisionDelegate2D is IContactDelegate2DCollision))
            {
                throw new UnityException("2D Collision delegate is not the correct type");
            }
            ((IContactDelegate2DCollision)collisionDelegate2D).ForwardedOnCollisionEnter2D(gameObject, c);
        }
    }

    /// <summary>
    /// Unity sends Stay messages repeatedly for as long as the contact lasts, so this check and
    /// call run that often.
    /// </summary>
    void OnCollisionStay2D(Collision2D c)
    {
        if (ForwardOnCollisionStay2D)
        {
            if (collisionDelegate2D == null)
            {
                throw new UnassignedReferenceException("Missing 2d collision delegate");
            }
            if (!(collisionDelegate2D is IContactDelegate2DCollision))
            {
                throw new UnityException("2D Collision delegate is not the correct type");
            }
            ((IContactDelegate2DCollision)collisionDelegate2D).ForwardedOnCollisionStay2D(gameObject, c);
        }
    }

    /// <summary>
    /// Exit is sent once, when the contact ends, and is forwarded only if its own flag is set,
    /// independent of the Enter and Stay flags.
    /// </summary>
    void OnCollisionExit2D(Collision2D c)
    {
        if (ForwardOnCollisionExit2D)
        {
            if (collisionDelegate2D == null)
            {
                throw new UnassignedReferenceException("Missing 2d collision delegate");
            }
            if (!(collisionDelegate2D is IContactDelegate2DCollision))
            {
                throw new UnityException("2D Collision delegate is not the correct type");
            }
            ((IContactDelegate2DCollision)collisionDelegate2D).ForwardedOnCollisionExit2D(gameObject, c);
        }
    }	
}
