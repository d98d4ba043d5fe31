/*
 * Store link button. Hovering dims its sprite to half brightness and leaving restores white. A
 * release not absorbed by TouchAbsorber opens the link for the chosen platform.
 */
using UnityEngine;

public class PlatformButton : MonoBehaviour
{
	[SerializeField] private tk2dSprite sprite;

	public Platform platform;

	public enum Platform
	{
		iOS,
		Android,
		Amazon,
		Nook,
		WindowsPhone
	}

	private void OnMouseEnter()
	{
		this.sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	private void OnMouseExit()
	{
		this.sprite.color = new Color(1f, 1f, 1f, 1f);
	}

	private void OnMouseUp()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;

		// Only one link opens per release, and a value outside the enum opens nothing.
		switch (this.platform)
		{
		case Platform.iOS:
			Application.OpenURL("http://links.example/a/l/BBG-iOS");
			break;
		case Platform.Android:
			Application.OpenURL("http://links.example/a/l/BBG-Android");
			break;
		case Platform.Amazon:
			Application.OpenURL("http://links.example/a/l/BBG-Amazon");
			break;
		case Platform.Nook:
			Application.OpenURL("http://links.example/a/l/BBG-Nook");
			break;
		case Platform.WindowsPhone:
			Application.OpenURL("http://links.example/a/l/BBG-WindowsPhone");
			break;
		}
	}
}
