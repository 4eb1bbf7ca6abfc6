/*
 * Hides the system cursor and shows a prefab object that follows the mouse in world space. Both
 * objects survive scene loads, and the cursor is kept at z 0 on the 2D plane.
 */
using UnityEngine;

public class CursorControl : MonoBehaviour
{
    [SerializeField]
    GameObject cursorPrefab;
    GameObject cursor;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Cursor.visible = false;
        cursor = Instantiate(cursorPrefab, Camera.main.ScreenToWorldPoint(Input.mousePosition), Quaternion.identity);
        DontDestroyOnLoad(cursor);
    }

    void Update()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        cursor.transform.position = new Vector3(mousePos.x, mousePos.y, 0);
    }
}
