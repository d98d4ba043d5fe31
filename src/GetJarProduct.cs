/*
 * Describes one GetJar product; its cost in GetJar coins starts at one.
 */
using UnityEngine;

public class GetJarProduct 
{
	public string ProductID = string.Empty;
	public string ProductName = string.Empty;
	public string ProductDescription = string.Empty;
	public long ProductCostInGetJarCoins = 1;
}
