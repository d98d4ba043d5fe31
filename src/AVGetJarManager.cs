using UnityEngine;

/// <summary>
/// Base of the GetJar store code; MakePurchase buys the product at the given index.
/// </summary>
public abstract class AVGetJarManager : MonoBehaviour
{
	public abstract void MakePurchase(int index);
}
