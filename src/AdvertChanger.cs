/*
 * Moves and resizes this object through three banner-sized layouts, one every 15 seconds, forever.
 * A coroutine started in Start drives the cycle, and z stays at -2 in every layout.
 */
using System.Collections;
using UnityEngine;

public class AdvertChanger : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		StartCoroutine(StartAds());
	}

	private IEnumerator StartAds()
	{
		while (true)
		{
			// The starting transform stays for the first 15 s, and the third layout holds until
			// the loop restarts.
			yield return new WaitForSeconds(15);
			transform.localScale = new Vector3(4.8f, 0.32f, 1);
			transform.localPosition = new Vector3(0, -2.24f, -2);
			yield return new WaitForSeconds(15);
			transform.localScale = new Vector3(3.2f, 0.5f, 1);
			transform.localPosition = new Vector3(0, -2.15f, -2);
			yield return new WaitForSeconds(15);
			transform.localScale = new Vector3(7.28f, 0.9f, 1);
			transform.localPosition = new Vector3(0, -1.95f, -2);
		}
	}
}
