/*
 * Zooms an orthographic camera by walking the cameraFocus_Level1 curve from the shared Curves
 * component: zooming in moves from 0 toward 1 and zooming out moves from 1 toward 0. ZoomIn and
 * ZoomOut each stop whichever zoom coroutine is running, then start their own. Both coroutines
 * read and write one shared timer, so reversing mid-zoom resumes from the current curve position
 * instead of jumping. Progress advances by unscaled delta time, so a full zoom takes about one
 * second and ignores time scale. Awake must find the Game Manager before any zoom is started.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// For controlling Camera movements
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Position on the zoom curve, shared by both coroutines and kept in 0..1. It carries over when
    /// one zoom interrupts the other and returns to 0 when a zoom finishes.
    /// </summary>
    private float timer;
	Curves curves;
    Camera cam;
    // Use this for initialization
    void Awake()
    {
        curves = GameObject.Find("Game Manager").GetComponentInChildren<Curves>();
		cam = GetComponent<Camera>();
    }
    void Start()
    {
        
    }
    void Update()
    {

    }

    IEnumerator IZoomIn, IZoomOut;

    public void ZoomIn(float time)
    {
        // stop records whether a zoom was interrupted. If one was, the new zoom starts from the
        // current timer rather than from the curve start.
        bool stop = false;
        if (IZoomOut != null)
        {
            stop = true;
            StopCoroutine(IZoomOut);
            IZoomOut = null;
        }
        if (IZoomIn != null)
        {
            stop = true;
            StopCoroutine(IZoomIn);
        }
        if (stop == false)
        {
            IZoomIn = ZoomIn_Anim(time);
        }
        else
        {
            IZoomIn = ZoomIn_Anim(time, timer);
        }
        StartCoroutine(IZoomIn);
    }
    IEnumerator ZoomIn_Anim(float time,float marker = 0)
    {
        timer = marker;
        // The loop ends at timer 1, or earlier once the size has dropped below the curve's end
        // value. Either way the size is then snapped exactly to the curve end.
        while (timer<1f && cam.orthographicSize >= curves.cameraFocus_Level1.Evaluate(1f))
        {
            cam.orthographicSize = curves.cameraFocus_Level1.Evaluate(timer);
            timer += Time.unscaledDeltaTime;
            yield return Time.unscaledDeltaTime;
        }
		cam.orthographicSize = curves.cameraFocus_Level1.Evaluate(1f);
        timer = 0;
        IZoomIn = null;
    }

    public void ZoomOut(float time)
    {
		bool stop = false;
        if (IZoomIn != null)
        {
            stop = true;
            StopCoroutine(IZoomIn);
            IZoomIn = null;
        }
        if (IZoomOut != null)
        {
            stop = true;
            StopCoroutine(IZoomOut);
        }
        if (stop == false)
        {
            IZoomOut = ZoomOut_Anim(time);
        }
        else
        {
            IZoomOut = ZoomOut_Anim(time, timer);
        }
        StartCoroutine(IZoomOut);
    }
    IEnumerator ZoomOut_Anim(float time, float marker = 1)
    {
        timer = marker;
        // Mirrors zoom-in: it runs while the timer is above 0 and the size has not grown past the
        // curve's start value. With no interruption, the zoom starts at marker 1.
        while (timer > 0 && cam.orthographicSize <= curves.cameraFocus_Level1.Evaluate(0f))
        {
            cam.orthographicSize = curves.cameraFocus_Level1.Evaluate(timer);
            timer -= Time.unscaledDeltaTime;
            yield return Time.unscaledDeltaTime;
        }
        cam.orthographicSize = curves.cameraFocus_Level1.Evaluate(0f);
        timer = 0;
        IZoomOut = null;
    }
}
