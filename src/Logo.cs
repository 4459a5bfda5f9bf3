/*
 * After a half-second coroutine delay, calls AdControl's ShowSplash and then loads the MainGame
 * scene through the SceneManager singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Logo : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(GoMain());
    }

    IEnumerator GoMain()
    {
        yield return new WaitForSeconds(0.5f);

        Util.Singleton<AdControl>.Instance.ShowSplash();
        Util.Singleton<SceneManager>.Instance.LoadScene("MainGame");
    }
}
