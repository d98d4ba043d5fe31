/*
 * Menu button that, on a release not absorbed by TouchAbsorber, opens its MenuSelection through
 * MainHUDHandler and plays its sound.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MenuButton : MonoBehaviour
{
    public MainHUDHandler       hudHandler;
    public tk2dTextMesh         titleLabel;
    public string               title;

    public MenuSelection    representativeSelection;

	public AudioClip		buttonUpSound;

	private void OnMouseDown()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;
	}

	private void OnMouseUp()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;

		hudHandler.DidClickShowSelection(representativeSelection);
		// The clip plays at the world origin.
		AudioSource.PlayClipAtPoint(buttonUpSound, Vector3.zero);
	}

	private void Update()
	{
	}
}
