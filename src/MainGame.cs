/*
 * Scene entry component. Awake stores itself in m_this, caps the frame rate at 60, scales the
 * camera and line width to the screen, sizes GRoot and runs MyGameInfo.OnInit. Start then sets the
 * button sound and calls MyGameManager.OnInit, which reads the configs loaded in Awake, so this
 * order matters. Start also opens MainPanel and starts music and ads. In Update, Escape shows an
 * interstitial whose callback opens ExitView.
 */
using UnityEngine;
using FairyGUI;
using FUIFramework;

public class MainGame : MonoBehaviour
{
    public static MainGame m_this;

    public int level;

    public AudioClip click;
    void Awake()
    {
        m_this = this;
        Application.targetFrameRate = 60;
        // This scales by the screen's aspect relative to 750x1334. On 1080x2340 the factor is
        // about 1.22, which gives an orthographic size of about 6.09 and a lineWidth of about
        // 12.2.
        Camera.main.orthographicSize = 5 * (750f / 1334 * Screen.height / Screen.width);
        GRoot.inst.height = Screen.height;
        GRoot.inst.width = Screen.width;

        Singleton<MyGameInfo>.Instance.OnInit();
        Singleton<MyGameInfo>.Instance.lineWidth = 10f*(750f / 1334 * Screen.height / Screen.width);
        Input.multiTouchEnabled = false;
    }
    void Start()
    {
        UIConfig.buttonSound = new NAudioClip(click);
        Util.Singleton<AdControl>.Instance.GetAdInfo();

        Singleton<MyGameManager>.Instance.OnInit(level);
        Singleton<PanelManager>.Instance.GoToPanel("MainPanel");
        AudioController.Play("bgm", 1);
        Util.Singleton<AdControl>.Instance.ShowSplash();

        Util.Singleton<AdControl>.Instance.ShowBanner();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Util.Singleton<AdControl>.Instance.ShowIntAd("exit_game", () =>
            {
                Singleton<UiManager>.Instance.ShowWind("ExitView");
            });
        }
    }
    /// <summary>
    /// Unity passes true on pause and false on resume, so the game_awaken call runs only on resume.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (focus)
        {
            Debug.Log("进入后台");
            return;
        }
        Util.Singleton<AdControl>.Instance.ShowIntAd("game_awaken");
    }
}
