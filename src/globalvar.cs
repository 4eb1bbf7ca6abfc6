using UnityEngine;

public class globalvar : MonoBehaviour
{ 
    /// <summary>
    /// Static, so it survives scene loads; true means the next level shows its story scene once.
    /// </summary>
    public static bool story = true;

    // singleton ref to be called from other scripts - Address: globalvar.Instance
    protected static globalvar _instance;
    private void Awake()
    {
        // Relies on this object carrying the Global tag; a second copy from reloading the scene
        // removes itself.
        if (GameObject.FindGameObjectsWithTag("Global").Length > 1)
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this);
    }
    public static globalvar Instance
    {
        get
        {
            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
