/*
 * Spins this object endlessly about Z, one full turn per 1.5 seconds, and calls Dead on any
 * Character whose collider, tagged Men, touches it.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class Gear : MonoBehaviour
{
    private void Start()
    {
        gameObject.AddComponent<CircleCollider2D>();

        transform.DOLocalRotate(new Vector3(0, 0, 360), 1.5f, RotateMode.WorldAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Men"))
        {
            collision.transform.GetComponent<Character>().Dead();
        }
    }
}
