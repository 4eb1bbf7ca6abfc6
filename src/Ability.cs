using UnityEngine;

public class Ability : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Does nothing by default; subclasses such as PhantomBall override it.
    /// </summary>
    public virtual void Resolve(Vector2 dir, float dis = 1000)
    {

    }
}
