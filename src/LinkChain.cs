/*
 * Swings starPoint between -swingAngle and +swingAngle with an in-out cubic ease, one sweep per
 * 1/speed seconds, with tager reparented onto endPoint.
 */
using DG.Tweening;
using UnityEngine;

public class LinkChain : MonoBehaviour
{
    public Transform endPoint;
    public Transform starPoint;
    public float swingAngle;
    public float speed;

    public Transform tager;


    private void Start()
    {
        starPoint.localEulerAngles = new Vector3(0, 0, -swingAngle);

        tager.SetParent(endPoint);
        tager.localPosition = new Vector3(0.02F,0,0);
        tager.localEulerAngles = new Vector3(0, 0, -90);

        starPoint.DOLocalRotate(new Vector3(0, 0, swingAngle), 1f/speed).
        SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic);
    }
}
