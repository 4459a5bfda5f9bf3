/*
 * Launches num diamond prefabs near startPos that fly to the manager's DiamondPos and are
 * destroyed on arrival.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 小钻石
/// </summary>
public class LittleDiamond : MonoBehaviour
{
    public int num = 4;

    void Start()
    {
    }

    public void ShowDiamonds(Vector3 startPos)
    {
        StartCoroutine(ShowDiamond(startPos));
    }

    public IEnumerator ShowDiamond(Vector3 startPos)
    {
        for (int i = 0; i < num; i++)
        {
            Transform t = Instantiate(Resources.Load<Transform>("Prefabs/zs"), Singleton<MyGameManager>.Instance.currLevelObj);
            // Each diamond starts up to one unit right of and above startPos.
            t.position = startPos + new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), 0);
            // With InBack, each diamond pulls back slightly before covering the distance in one
            // second.
            t.DOMove(Singleton<MyGameManager>.Instance.DiamondPos, 1, false).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(t.gameObject);
            });
            // Launches are 0.1 seconds apart, so the default num of 4 finishes launching after 0.3
            // seconds.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
