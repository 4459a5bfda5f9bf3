using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 直线运动
/// </summary>
public class LinearMove : MonoBehaviour
{
    public float moveSpeed;
    public float dalay;
    public float distance;

    public Transform tagObj;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Move());
    }

    private IEnumerator Move()
    {
        yield return new WaitForSeconds(dalay);
        // The target is distance along transform.right from the object's start. The tween time
        // is moveSpeed / 5, so a larger value moves slower.
        tagObj.DOMove(tagObj.position + transform.right * distance, moveSpeed / 5f, false).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }
}
