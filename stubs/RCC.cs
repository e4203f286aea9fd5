// Stand-in for the vehicle asset: the car controller measures how far and how fast its object
// moves, holds the player's pedals and nitro, and mutes the car's sound; the cameras are plain
// behaviours.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float speed;
    public float distanceTravelled;
    public float boostInput;
    public float _gasInput;
    public float NoS = 100;
    Vector3 lastPosition;

    void Start()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        float moved = Vector3.Distance(transform.position, lastPosition);
        lastPosition = transform.position;
        distanceTravelled += moved;
        speed = Time.deltaTime > 0 ? moved / Time.deltaTime * 3.6f : 0;
    }

    public void SoundSettingMenu()
    {
        GetComponent<AudioSource>().mute = PlayerPrefs.GetInt("VSound") == 1;
    }
}

public class RCC_Camera : MonoBehaviour { }

public class RCC_CameraOrbit : MonoBehaviour { }
