/*
 * Ability that splits a shot into two phantom balls fired from this object's position, one turned
 * 45 degrees each way from dir. Each phantom is sent dis units out and released so no pawn holds
 * it, and then a sound plays.
 */
using UnityEngine;

public class PhantomBall : Ability
{
    public GameObject phantom;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Resolve(Vector2 dir, float dis = 1000)
    {
        print("Shooting Phantom Ball");

        Football phantom1 = Instantiate(phantom, this.transform.position, this.transform.rotation).GetComponent<Football>();

        // Standard 2D rotation of dir by +45 degrees: dir (1,0) becomes about (0.707, 0.707),
        // which is then scaled by dis.
        float cos = Mathf.Cos(Mathf.PI * 0.25f);
        float sin = Mathf.Sin(Mathf.PI * 0.25f);
        Vector3 targetPos = (Vector3)(new Vector2(dir.x * cos - dir.y * sin, dir.x * sin + dir.y * cos) * dis) + phantom1.transform.position;
        phantom1.MoveTo(targetPos);
        // Releasing also clears StrategyController's current controller, not just the phantom's
        // own holder.
        phantom1.OnReleaseControl();

        Football phantom2 = Instantiate(phantom, this.transform.position, this.transform.rotation).GetComponent<Football>();

        // Negative angle: the same rotation turns the second phantom 45 degrees the other way.
        cos = Mathf.Cos(-Mathf.PI * 0.25f);
        sin = Mathf.Sin(-Mathf.PI * 0.25f);
        targetPos = (Vector3)(new Vector2(dir.x * cos - dir.y * sin, dir.x * sin + dir.y * cos) * dis) + phantom2.transform.position;
        phantom2.MoveTo(targetPos);
        phantom2.OnReleaseControl();

        AudioClip clip = Resources.Load<AudioClip>("Audios/Shadow Punch 4");
        SFXManager.Instance.PlaySFX(clip);
    }
}
