/*
 * Invisible layer that closes the menu when a release, not absorbed elsewhere, lands on the close
 * collider.
 */
using UnityEngine;

public class MenuTouchAbsorber : MonoBehaviour
{
	public tk2dSprite sprite;
	public Camera hudCamera;
	public Collider2D closeMenuCollider;
	public MainHUDHandler hudController;

	private void Start()
	{
		sprite.color = new Color(0f, 0f, 0f, 0f);
	}

	private void OnMouseUp()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;

		// A zero-direction raycast tests only the point under the cursor, in the HUD camera's
		// world space.
		RaycastHit2D hitObject = Physics2D.Raycast((Vector2)this.hudCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

		// We hit something, but is it the right thing
		if (hitObject.collider != null && hitObject.collider == this.closeMenuCollider)
		{
			this.hudController.DidClickHideMenu();
		}
	}
}
