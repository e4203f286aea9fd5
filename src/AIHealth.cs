using UnityEngine;

/// <summary>
/// Sits on each rival car and counts the player's crashes into rivals for the level's crash reward.
/// </summary>
public class AIHealth : MonoBehaviour
{
    public static int totalCrashes;

    void Awake()
    {
        totalCrashes = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "playercollider")
        {
            totalCrashes++;
        }
    }
}
