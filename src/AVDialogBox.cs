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

    }

    public void YesNoCallback(string msg)
    {
        m_YesNoFunction(msg == "true");
        Destroy(this.gameObject);
    }
    #endregion

}
