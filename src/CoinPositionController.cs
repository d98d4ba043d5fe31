using UnityEngine;

[ExecuteInEditMode]
/// <summary>
/// Controls X position of the coin according to the amount of coins that is on the screen
/// Used in the upgrade menu
/// </summary>
public class CoinPositionController : MonoBehaviour 
{
	
	/// <summary>
	/// The coin text.
	/// </summary>
	public tk2dTextMesh coinText;
	public float xOffset= 0;
	
	string cachedText;
	
	public CurrencyController currencyController;
	
	void Start()
	{
		currencyController = Singleton<CurrencyController>.Instance;
	}
	
	void Update()
	{
		// Repositions only when the text changes. X moves left 0.18 units per drawn character; for
		// example, 5 characters with xOffset 0 gives -0.9.
		if (coinText.text !=  cachedText)
		{
			Vector3 position = transform.localPosition;
			position.x = -(coinText.NumDrawnCharacters() * 0.18f) + xOffset;
			position.y = 0;
			transform.localPosition = position;
			
			cachedText = coinText.text;
		}
		
	}
}
