/*
 * Shows message boxes through AVMsgBox; a yes/no box gets its own temporary GameObject holding the
 * caller's function until the answer arrives, then that object is destroyed.
 */
using UnityEngine;

using System.Timers;

public class AVDialogBox : MonoBehaviour
{
    YesNoDialogFunction m_YesNoFunction;

    #region Confirmation Box
    public static void showConfirmBox(string title, string message)
    {
        AVMsgBox.Show(title, message);
    }



    #endregion

    #region Yes No Box


    public static void CreateYesNoBox(string title, string msg, YesNoDialogFunction func)
    {
        AVDialogBox box = new GameObject("AVDialogBox").AddComponent<AVDialogBox>();
        box.m_YesNoFunction = func;
        AVMsgBox.Show(title, msg, AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) {
            // The answer goes through the strings "true" and "false", which YesNoCallback maps
            // back to a bool.
            box.YesNoCallback(response == AVMsgBoxResponse.YES ? "true" : "false");
        });
    }

    public void YesNoCallback(string msg)
    {
        m_YesNoFunction(msg == "true");
        Destroy(this.gameObject);
    }
    #endregion

}
