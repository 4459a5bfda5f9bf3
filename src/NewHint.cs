/*
 * Shows a tutorial hint: a textured line from head to end with hand sliding along it on a loop,
 * until the StartDraw event on MyGameManager.Instance.line removes the line, stops the slide and
 * hides hand. A later StartGoOn shows quan and hand at a fixed spot with looping scale and fade
 * tweens. Each handler unsubscribes itself after running, so each runs at most once, and OnDestroy
 * unsubscribes both again and destroys the line.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Vectrosity;
public class NewHint : MonoBehaviour 
{
    public Transform head;
    public Transform end;
    public Transform hand;
    public Transform quan;
    public Color lineColor = Color.white; //线的颜色
    private VectorLine line; //线对象
    public Texture lineTex;
    private Tween t;
	
	void Start () {
        // Width 12, two points taken from head and end at start-up; the line does not follow them
        // afterwards.
        line = new VectorLine("Path", new List<Vector3>(), lineTex, 12, LineType.Continuous);
        line.color = lineColor;
        line.textureScale = 1;
        line.layer = 0;
        line.points3.Add(head.position); line.points3.Add(end.position);
        line.Draw3D();

        hand.localPosition = head.position;
        // SetLoops(-1) repeats the 2-second linear move without end; the tween is kept in t so
        // Line_StartDraw can kill it.
        t = hand.DOLocalMove(end.position, 2f).SetLoops(-1).SetEase(Ease.Linear);
        MyGameManager.Instance.line.StartDraw += Line_StartDraw;
        MyGameManager.Instance.line.StartGoOn += Line_StartGoOn;
        quan.gameObject.SetActive(false);
    }

    private void Line_StartGoOn()
    {
        quan.gameObject.SetActive(true);
        hand.gameObject.SetActive(true);
        MyGameManager.Instance.line.StartGoOn -= Line_StartGoOn;
        hand.localPosition = new Vector3(0.624f,2.174f,0);
        hand.DOScale(new Vector3(0.6f, 0.6f, 1f), 1f).SetLoops(-1).SetEase(Ease.Linear);
        quan.GetComponent<SpriteRenderer>().DOFade(1f, 1f).SetLoops(-1).SetEase(Ease.Linear);
    }

    private void Line_StartDraw()
    {
        MyGameManager.Instance.line.StartDraw -= Line_StartDraw;
        VectorLine.Destroy(ref line);
        t.Kill();
        hand.gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        MyGameManager.Instance.line.StartDraw -= Line_StartDraw;
        MyGameManager.Instance.line.StartGoOn -= Line_StartGoOn;
        VectorLine.Destroy(ref line);
    }
}
