/*
 * Swings starPoint about z between -swingAngle and +swingAngle in linear 0.5-second halves,
 * forever. Before the swing starts, tager is reparented to endPoint with a small offset and a -90
 * degree turn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tags : MonoBehaviour
{
    public Transform endPoint;
    public Transform starPoint;
    public float swingAngle;
    public Transform tager;
    void Start()
    {
        starPoint.localEulerAngles = new Vector3(0, 0, -swingAngle);
        tager.SetParent(endPoint);
        tager.localPosition = new Vector3(0.02f, 0, 0);
        tager.localEulerAngles = new Vector3(0, 0, -90);
        starPoint.DOLocalRotate(new Vector3(0, 0, swingAngle), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

}
