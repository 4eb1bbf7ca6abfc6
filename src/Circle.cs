/*
 * Builds a circle outline once at start with the attached LineRenderer, placing segment points
 * around the local origin and repeating the first point to close the loop.
 */
using UnityEngine;

public class Circle : MonoBehaviour {
    [SerializeField]
    private float radius;
    [SerializeField]
    private float width;
    [SerializeField]
    private int segment = 12;

    // Use this for initialization
    void Start () {
        LineRenderer line = GetComponent<LineRenderer>();
        float angle = 360.0F / segment;
        // One extra position closes the loop. With segment 12 the step is 30 degrees, and
        // positions 0 and 12 coincide.
        int PosNum = segment + 1;
        line.positionCount = PosNum;
        line.startWidth = width;
        line.endWidth = width;

        for(int n = 0; n < segment; n++)
        {
            float rad = Mathf.Deg2Rad * (n * angle);
            // Sine drives x and cosine drives y, so the first point sits at the top and the points
            // run clockwise.
            line.SetPosition(n, new Vector3(Mathf.Sin(rad) * radius, Mathf.Cos(rad) * radius, 0));
        }
        line.SetPosition(segment, line.GetPosition(0));
    }
}
