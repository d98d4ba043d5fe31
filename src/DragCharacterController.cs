/*
 * Extends DragController for one part of a character. Dragging the part lowers gravity on every
 * rigidbody under the character, and releasing it restores normal gravity. Any 2D collision on
 * this part is handed to the character's BaddieController. Start must run first, since it fills
 * the part list and finds the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragCharacterController : DragController
{
		private const float NormalGravityScale = 1f;
		public GameObject baddie;
		
		private BaddieController baddieController;
		private List<GameObject> bodyParts = new List<GameObject>();
		private List<DragController> dragControllers = new List<DragController>();
		private Vector3 lastMousePosition;
		public float lowGravityScale = 0.5f;
	
	protected override void Start()
	{
			base.Start();
			
			// GetComponentsInChildren includes the root itself, which is why it is skipped below.
			// Only the parts collected here are reached by later gravity changes.
			Transform[] bodyTransforms = baddie.GetComponentsInChildren<Transform>();
			foreach (var bodyTransform in bodyTransforms)
			{
					// Ignore baddie himself
					if (bodyTransform.gameObject == baddie)
					{
							continue;
					}
				
					bodyParts.Add(bodyTransform.gameObject);
			}
			
			DragController[] _dragControllers = baddie.GetComponentsInChildren<DragController>();
      foreach (var dragging in _dragControllers)
      {          
              dragControllers.Add(dragging);
      }
			
			baddieController = baddie.GetComponent<BaddieController>();
	}
		
		protected override void OnMouseDrag() 
		{
				base.OnMouseDrag();
				
				LowerGravityScale();
		}
	
		/// <summary>
		/// When the touch was absorbed, the base release is skipped and gravity stays lowered.
		/// </summary>
		protected override void OnMouseUp() 
		{
			// remove TouchAbsorber touch
			if (TouchAbsorber.TouchWasAbsorbed) 
			{
				return;
			}
			  
				base.OnMouseUp();
				
				ResetGravityScale();
		}
		
		private void SetGravityScale(float scale)
		{
				foreach (var part in bodyParts)
				{
						if (part.rigidbody2D)
						{
								part.rigidbody2D.gravityScale = scale;
						}
				}
		}
		
		/// <summary>
		/// Called on each drag frame here, and by BaddieController for every hit. Each call also
		/// restarts the character's stand-up timer through shouldResetCounter.
		/// </summary>
		public void LowerGravityScale()
		{
				SetGravityScale(lowGravityScale);
				
				// This prohibits the head from flying up while we drag the body parts.. which is annoying
				baddieController.shouldResetCounter = true;
		}
		
		public void ResetGravityScale()
		{
				SetGravityScale(NormalGravityScale);
		}
		
		/// <summary>
		/// If Start found no BaddieController, collisions are only logged and cause no damage.
		/// </summary>
		void OnCollisionEnter2D(Collision2D other)
		{
				if (baddieController != null)
				{
						baddieController.HandleCollision(gameObject, other);
				}
				else
				{
						Debug.Log(this + " has a bad baddie controller");
				}
		}
}
