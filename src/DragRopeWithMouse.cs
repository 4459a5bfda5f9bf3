using UnityEngine;

public class DragRopeWithMouse : MonoBehaviour
{
    public Rope rope;
    private Transform firstSegment;

    // Start is called before the first frame update
    void Start ()
    {
        if (!rope)
        {
            rope = GetComponent<Rope>();
        }

        if (rope)
        {
            // The rope's first child segment is made kinematic so it follows the cursor and
            // physics does not move it.
            firstSegment = rope.transform.GetChild(0);
            firstSegment.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (rope)
        {
            // ScreenToWorldPoint keeps the camera's z; converting to Vector2 drops it.
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            firstSegment.GetComponent<Rigidbody2D>().MovePosition(pos);
        }
    }
}
