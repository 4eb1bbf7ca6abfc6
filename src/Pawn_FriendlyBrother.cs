/*
 * Subclasses the basic friendly pawn with empty Start and Update methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pawn_FriendlyBrother : Pawn_FriendlyBasic
{

    void Start()
    {

    }

    void Update()
    {

    }
}
