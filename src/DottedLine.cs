/*
 * Draws path markers as child sprite or line objects of a single scene instance reached through
 * Instance. Each draw call samples points from start toward end every Delta units into positions.
 * Render then turns those points into rotated sprites, or GetOneLine makes one LineRenderer, and
 * every object is recorded in dots so it can be destroyed later. DrawDottedLine replaces all
 * existing markers, while AddDottedLine and AddLine keep earlier ones. Sprite sets come from
 * DotSets, which is filled in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class DottedLine : MonoBehaviour
{

    public Sprite Dot;
    [Range(.01f, 1f)]
    public float Size;
    [Range(.1f, 2f)]
    public float Delta;
    public float alpha;
    public Material matLine;
    public Sprite[] Dots;
    public Sprite[] Arrows;
    public Sprite[] BigArrows;
    public Sprite[] Footprints;
    public Dictionary<int, Sprite[]> DotSets;
    /// <summary>
    /// Cached on first access through a scene search, and stays null if no DottedLine exists.
    /// </summary>
    static DottedLine instance;
    public static DottedLine Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DottedLine>();
            }
            return instance;
        }
    }
    void Awake()
    {
        // Keys are the type numbers passed to GetOneDot. Render picks 0 for plain dots, 1 for the
        // arrow on the last point, and 2 for big arrows when canpass is false.
        DotSets = new Dictionary<int, Sprite[]>();
        DotSets.Add(0, Dots);
        DotSets.Add(1, Arrows);
        DotSets.Add(2, BigArrows);
        DotSets.Add(3, Footprints);
    }
    void FixedUpdate()
    {
    }
    public void Clear()
    {
        // Markers are destroyed only when a point list still holds samples. Both branches clear
        // the same dots list.
        if (positions.Count > 0)
        {
            DestroyAllDots();
            positions.Clear();
        }
        if (spepositions.Count > 0)
        {
            DestroyAllDots();
            spepositions.Clear();
        }
    }
    // Update is called once per frame
    void LateUpdate()
    {
    }

    void DestroyAllDots()
    {
        foreach (GameObject item in dots)
        {
            Destroy(item);
        }
        dots.Clear();
    }
    /// <summary>
    /// Set by AddDottedLine and read by Render. When false, every point uses the growing, fading
    /// big-arrow set.
    /// </summary>
    public bool canpass = true;
    List<Vector2> positions = new List<Vector2>();
    List<Vector2> spepositions = new List<Vector2>();
    List<GameObject> dots = new List<GameObject>();

    GameObject GetOneDot(float a)
    {
        GameObject obj;
        obj = new GameObject
        {
            transform = { localScale = Vector3.one * Size, parent = transform }
        };
        SpriteRenderer r = obj.AddComponent<SpriteRenderer>();
        r.sprite = Dot;
        r.color = new Color(1f, 1f, 1f, a);
        return obj;
    }
    GameObject GetOneDot(float a, int type, int did = 0)
    {
        // Big-arrow markers stop after index 5, so a blocked path shows at most six arrows. Render
        // skips the null returned here.
        if (type == 2 && did > 5)
        {
            return null;
        }
        GameObject obj;
        obj = new GameObject
        {
            transform = { localScale = Vector3.one * Size, parent = transform }
        };
        SpriteRenderer r = obj.AddComponent<SpriteRenderer>();
        r.sprite = OrderSprite(did, DotSets[type]);
        r.color = new Color(1f, 1f, 1f, a);
        if (type == 2)
        {
            // Overrides the Size scale. Index 0 gives scale 0.6 at full alpha, and index 5 gives
            // scale 1.6 at alpha a*0.25.
            r.transform.localScale = new Vector3(did * 0.2f + 0.6f, did * 0.2f + 0.6f, did * 0.2f + 0.6f);
            r.color = new Color(1f, 1f, 1f, a * (1 - 0.15f * did));
        }
        return obj;
    }
    GameObject GetOneLine(Vector3 start, Vector3 end, float a, bool f1, bool f2, bool isFoot)
    {
        GameObject obj;
        obj = new GameObject
        {
            transform = { localScale = Vector3.one * Size, parent = transform }
        };
        LineRenderer r = obj.AddComponent<LineRenderer>();

        r.material = matLine;
        r.material.color = new Color(1f, 1f, 1f, a);
        r.SetPosition(0, start);
        r.SetPosition(1, end);
        // A false flag tapers that end of the line to zero width.
        r.startWidth = f1 ? 0.3f : 0;
        r.endWidth = f2 ? 0.3f : 0;
        return obj;
    }
    public void DrawDottedLine(Vector2 start, Vector2 end, bool f1, bool f2)
    {
        DestroyAllDots();
        positions.Clear();
        Vector2 point = start;
        Vector2 direction = (end - start).normalized;

        // Samples start, start+Delta and so on while still short of end, so end itself is never
        // added. A 1-unit line with Delta 0.4 yields points at 0, 0.4 and 0.8. A zero-length line
        // yields no points.
        while ((end - start).magnitude > (point - start).magnitude)
        {
            positions.Add(point);
            point += (direction * Delta);
        }
        float angle = Mathf.Atan2(end.y - start.y, end.x - start.x);

        // The same points are rendered twice, once facing end and once turned 180 degrees toward
        // start. Each pass uses alpha 0, and so is invisible, unless its flag is set.
        Render(angle, f1 ? alpha : 0, false);
        Render(angle + Mathf.PI, f2 ? alpha : 0, false);
    }

    public void AddDottedLine(Vector2 start, Vector2 end,bool f1,bool f2,bool _canpass = true,bool _isfoot = false)
    {
        // Earlier markers are kept; only the sampled points are reset before this segment is
        // added.
        positions.Clear();
		canpass = _canpass;
        Vector2 point = start;
        Vector2 direction = (end - start).normalized;

        while ((end - start).magnitude > (point - start).magnitude)
        {
            positions.Add(point);
            point += (direction * Delta);
        }
        float angle = Mathf.Atan2(end.y - start.y, end.x - start.x);

        Render(angle, alpha,_isfoot);
    }
    public void AddLine(Vector2 start, Vector2 end,bool f1,bool f2,bool isFoot = false)
    {
        positions.Clear();
        Vector2 point = start;
        Vector2 direction = (end - start).normalized;

        while ((end - start).magnitude > (point - start).magnitude)
        {
            positions.Add(point);
            point += (direction * Delta);
        }
        float angle = Mathf.Atan2(end.y - start.y, end.x - start.x);

        // Drawn as a single LineRenderer from start to end at a fixed alpha of 0.5.
        Render(start, end, angle, 0.5f,f1,f2,isFoot);
    }

    void Render(float angle,float a ,bool _isfoot = false)
    {
        // Renders all the dots between both points!
        foreach (Vector2 item in positions)
        {
            int type = 0;
            if (canpass == false)
            {
                type = 2;
            }
            else
            {
                // The last sampled point gets the arrow sprite pointing along the line. Its index
                // also selects sprites in order through OrderSprite.
                if (positions.IndexOf(item) == positions.Count - 1)
                {
                    type = 1;
                }
            }

            GameObject tempObj = GetOneDot(a, type, positions.IndexOf(item));

            if (tempObj != null)
            {
                tempObj.transform.position = item;
                // Converts the line angle from radians to degrees around z, so each sprite faces
                // along the segment.
                tempObj.transform.eulerAngles = new Vector3(0f, 0f, (angle / Mathf.PI) * 180);
                dots.Add(tempObj);
            }
        }
    }
    void Render(Vector2 start,Vector2 end,float angle, float a,bool f1,bool f2,bool isFoot)
    {
        GameObject tempObj = GetOneLine(start, end, a,  f1, f2,isFoot);
        if (tempObj != null)
        {
            tempObj.transform.eulerAngles = new Vector3(0f, 0f, (angle / Mathf.PI) * 180);
            dots.Add(tempObj);
        }
    }
    public Sprite RandomSprite(Sprite[] sprites)
    {
        // The int overload of Random.Range excludes its upper bound, so any sprite in the array
        // can be picked.
        return sprites[Random.Range(0, sprites.Length)];
    }
    public Sprite OrderSprite(int id, Sprite[] sprites)
    {
        // Cycles through the set: with 4 sprites, index 6 picks sprite 2. An empty set throws.
        return sprites[id % sprites.Length];
    }
}
