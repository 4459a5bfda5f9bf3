using UnityEngine;

public class RopeSlefMovementControl : MonoBehaviour
{
    public Rope rope;
    private Transform firstSegment;
    private float elapsedTime;
    // Start is called before the first frame update
    void Start()
    {
        if(!rope)
        {
            rope = GetComponent<Rope>();
        }

        if(rope)
        {
            firstSegment = rope.transform.GetChild(0);
            firstSegment.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
            elapsedTime += Time.deltaTime;

        if(rope)
        {
            // Horizontal velocity is 2·sin(t), between -2 and +2, one full swing about every 6.28
            // seconds.
            firstSegment.GetComponent<Rigidbody2D>().velocity = new Vector2(2 * Mathf.Sin(elapsedTime) , 0);
        }
    }
}
