/*
 * Holds one in-app product: its name, a store ID per platform, whether it is managed or
 * consumable, the callback run on purchase, and a price filled in later.
 */
#region using declarations

using UnityEngine;


#endregion

#region In App Product
public class AVInAppID
{
    //Product paramaters
    public string Name;
    public string iOSID;
    public string MacID;
    public string AndroidID;
    public string AmazonID;
    public string WindowsPhoneID;
    public bool Managed;
    public InAppBoughtFunction OnBought;
    public string Display;
    public bool isConsumable;

    //Dynamic paramaters
    public string Price = string.Empty;

}
#endregion
