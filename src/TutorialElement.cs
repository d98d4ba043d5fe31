/*
 * Passes each release not absorbed by TouchAbsorber to the tutorial's next step.
 */
using UnityEngine;

public class TutorialElement : MonoBehaviour {

	public TutorialController controller;

	void OnMouseUp()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;

		this.controller.GoToNextTutorialStep();
	}
}
