/*
 * Makes this object a pivot. Start puts each listed transform under it and stacks them along local
 * y at a fixed spacing, then sets the starting z rotation. It then starts an endless linear
 * DOTween rotation of angle degrees that lasts angle/speed seconds. The rotation loops in the
 * chosen mode, and the children swing with it.
 */
using UnityEngine;
using DG.Tweening;

//此类作用是让获取到的蓝色石头对象能够以此类所在的坐标进行旋转
//获取到的对象会成为此对象的子对象，并按间隔依次排开，随此对象一起旋转
public class CenterOfRota : MonoBehaviour
{
    //待旋转的对象，传入蓝色石头对象
    public Transform[] objs;

    //对象之间的间隔
    [Header("对象间间隔")]
    public float offset;

    //旋转角度
    [Header("旋转角度")]
    public float angle;

    //旋转速度，为每秒旋转的角速度
    [Header("旋转速度(角度每秒)")]
    public float speed;

    //初始角度
    [Header("初始角度")]
    public float initAngle;

    //旋转类型：Restart则回到起始角度后重新开始，
    //Yoyo类型表示转到结束角度后反转，回到起始角度后再反转
    [Header("循环方式")]
    public LoopType modo;

    void Start()
    {
        //如果获取到了蓝石头对象
        if (objs.Length != 0)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                //将这些对象设置为该对象的子对象，并相对于自身的位置进行一个偏移
                objs[i].SetParent(transform);
                // Child i sits offset*i up the local y axis, so with offset 0.5 the third child is
                // at y = 1.
                objs[i].localPosition = new Vector3(0, offset * i, 0);
            }
        }

        //自身的局部旋转角度
        transform.localEulerAngles = new Vector3(0, 0, initAngle);

        //以持续时间：角度/速度的动画效果转动，不断循环，正匀速的动画效果，angle转动角度，speed为角速度，modo为旋转动画类型
        transform.DOLocalRotate(new Vector3(0, 0, angle), angle / speed, RotateMode.LocalAxisAdd).SetLoops(-1, modo).SetEase(Ease.Linear);
    }
}
