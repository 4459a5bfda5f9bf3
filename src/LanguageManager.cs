/*
 * Gives the system language Unity reports; m_canChange is a static flag.
 */
using UnityEngine;

public class LanguageManager : Singleton<LanguageManager>
{
    public static bool m_canChange;

    public SystemLanguage getLanguage()
    {
        return Application.systemLanguage;
    }
}
