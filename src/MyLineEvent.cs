/*
 * Logs the name and first contact point of each collision and draws a red debug line from that
 * point to the normal; Start caches the MyDrawing found on the object named Drawing.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using Vectrosity;

public class MyLineEvent : MonoBehaviour
{
    private MyDrawing draw; // 控制画板上线的绘制
    
    private void Start()
    {
        draw = GameObject.Find("Drawing").GetComponent<MyDrawing>();
    }

    // 线与墙碰撞 获取该线段的角度
    // 获取碰撞点
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log(collision.transform.name);
        Debug.Log(collision.contacts[0].point);
        Debug.DrawLine(collision.contacts[0].point, collision.contacts[0].normal, Color.red);
        
    }
}
