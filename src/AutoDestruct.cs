using UnityEngine;

public class AutoDestruct : MonoBehaviour {

	public float timeToDeath = 1f;
	private float currentTime = 0f;
	private WeaponController weaponController;
	// Use this for initialization
	void Start () {
		weaponController = gameObject.GetComponent<WeaponController> ();
	
	}
	
	// Update is called once per frame
	void Update () {
		currentTime += Time.deltaTime;
		if (currentTime >= timeToDeath) {
			// Objects with a WeaponController fade out over 2 s instead of being destroyed at
			// once. The fade is started once: turning this script off stops Update, not the fade.
			if(weaponController!=null){
				StartCoroutine(weaponController.FadeOut(2));
				enabled = false;
			}else{
				Destroy(gameObject);
			}
		}
	}

	public void Reset(){
		// Restarts the lifetime countdown.
		currentTime = 0;
	}
}
