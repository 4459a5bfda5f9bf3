/*
 * Singleton whose load methods pass a scene name straight to Unity's scene manager. One loads in
 * the background and returns the AsyncOperation to poll; the other loads at once. Init resets
 * SceneTag to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using DG.Tweening;

public class SceneManager : Util.Singleton<SceneManager>
{
    public int SceneTag
    {
        get { return m_SceneTag; }
    }

    private int m_SceneTag;

    protected override void Init()
    {
        m_SceneTag = 0;
    }

    public AsyncOperation LoadSceneAsync(string sceneName)
    {
        // The full namespace is needed because this class's own name hides Unity's SceneManager.
        return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
    }

    public void LoadScene(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }
}
