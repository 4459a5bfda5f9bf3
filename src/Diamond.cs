/*
 * Collectible gem. On first contact with a collider tagged Men, it flies for one second to just
 * below the manager's gem position and then destroys itself. It also adds one to both the total
 * and the level gem counts.
 */
using UnityEngine;
using DG.Tweening;

//宝石类，碰到Men对象后，宝石飞向管理器中的宝石位置并销毁，增加宝石数量
public class Diamond : MonoBehaviour
{
    Vector2 pos;
    bool isGot;

    // Start is called before the first frame update
    void Start()
    {
        pos = Singleton<MyGameManager>.Instance.DiamondPos;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Men" && !isGot)
        {
            // isGot stops further overlaps during the flight from counting the same gem again.
            isGot = true;
            transform.DOMove(Singleton<MyGameManager>.Instance.DiamondPos + new Vector2(0, -0.3f), 1).OnComplete(() => 
            {
                Destroy(gameObject);
            });

            Singleton<MyGameInfo>.Instance.diamonds++;
            Singleton<MyGameInfo>.Instance.levelDiamonds++;
        }
    }
}
