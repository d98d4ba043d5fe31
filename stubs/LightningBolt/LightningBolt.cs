// Stand-in for the LightningBolt effect script: only the transform the bolt is drawn to (nothing is drawn).
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
	public Transform target;
}
