/*
 * Keeps 2D draw order in step with height on screen. Start gathers the objects tagged Pawn, Ball
 * and SceneObject, and more can be added later through AddtoSortingList. Every frame, each
 * object's sprite renderers get an order derived from its y position.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingOrder : MonoBehaviour
{
    private List<GameObject> objectToSort = new List<GameObject>();

    private void Start()
    {
        // 在此处添加需要排序的游戏对象
        GameObject[] pawns = GameObject.FindGameObjectsWithTag("Pawn");
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
        GameObject[] sceneElements = GameObject.FindGameObjectsWithTag("SceneObject");
        objectToSort.AddRange(pawns);
        objectToSort.AddRange(balls);
        objectToSort.AddRange(sceneElements);
        // add your game objects here
        Sort();
    }

    private void Update()
    {
        Sort();
    }

    private void Sort()
    {
        // Destroyed objects compare equal to null in Unity, so this drops pawns destroyed
        // elsewhere before their renderers are touched.
        objectToSort.RemoveAll(item => item == null);

        foreach (GameObject obj in objectToSort)
        {
            // get all sprite renderers from this object including children components
            SpriteRenderer[] renderers = obj.GetComponentsInChildren<SpriteRenderer>();
            if (obj.tag == "Pawn")
            {
                foreach (SpriteRenderer spriteRenderer in renderers)
                {
                    // Lower y draws in front: a Sprite child at y = 1.26 gives -13, and one at y =
                    // -0.5 gives 5. Pawns use that child's position rather than their root's, and
                    // every renderer under one object shares the same order.
                    spriteRenderer.sortingOrder = -Mathf.RoundToInt(obj.transform.Find("Sprite").position.y * 10);
                }
            }
            else
            {
                foreach (SpriteRenderer spriteRenderer in renderers)
                {
                    spriteRenderer.sortingOrder = -Mathf.RoundToInt(obj.transform.position.y * 10);
                }
            }
        }
    }
    public void AddtoSortingList(GameObject go)
    {
        objectToSort.Add(go);
    }
}
