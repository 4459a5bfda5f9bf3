/*
 * Triggers a vibration through an Android Java plugin: it fetches the plugin instance for objName
 * and passes it a two-entry pattern.
 */
using UnityEngine;


public class Shake
{
    public static void SetShake(string objName,int shakeTime=100)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.example.mylibrary.Test2Unity"))
        {
            long[] pattern = { 0, shakeTime };
            using (AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance", objName))
            {
                instance.Call("SetVibrator", pattern,-1);
            }
        }
    }
}
