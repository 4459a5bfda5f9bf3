/*
 * Child trigger of a waiting figure. When a collider tagged Men enters while the parent
 * Character's isSave is set, the parent is moved under the current level object and added to
 * originMen, and the manager's GoOne is called with the contact position.
 */
using UnityEngine;

//小人触发器，碰到正在过河的小人时将父对象小人加入救援
public class CharacterTrigger : MonoBehaviour
{
    Character ch;

    private void Start()
    {
        //拿到父对象中的小人对象组件
        ch = transform.parent.GetComponent<Character>();
    }

    //触发器，如果对象碰到了人
    void OnTriggerEnter2D(Collider2D collision)
    {
        //对象碰到小人并且小人可以被救（被救后isSave标记为false）
        if (collision.tag == "Men" && ch.isSave)
        {
            //将小人设置为当前关卡对象的子对象，标记小人已经被救，将小人放入originMen列表，
            //管理器让其走向碰撞位置，并调整自身局部位置
            transform.parent.SetParent(Singleton<MyGameManager>.Instance.currLevelObj);
            // isSave is cleared at once, so later overlaps cannot add the same figure again.
            ch.isSave = false;
            Singleton<MyGameManager>.Instance.originMen.Add(ch);
            Singleton<MyGameManager>.Instance.GoOne(collision.transform.position);
            transform.localPosition = new Vector3(0, transform.localPosition.y);
        }
    }
}
