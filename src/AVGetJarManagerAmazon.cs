/*
 * The Amazon purchase override has an empty body, so MakePurchase does nothing.
 */
using UnityEngine;

public class AVGetJarManagerAmazon : AVGetJarManager 
{
    public override void MakePurchase(int index)
    {
    }
}
