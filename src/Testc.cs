/*
 * Prints a fixed message to the console whenever a 2D trigger or a 2D collision begins on this
 * object.
 */
using UnityEngine;

public class Testc : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        print("12345");
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        print("54321");
    }
}
