using UnityEngine;

/// <summary>
/// Keeps the minimap camera at a fixed +50, +50 offset from the car on X and Z while keeping its
/// own height, and rotates the map UI with the car's heading.
/// </summary>
public class MinimapSR : MonoBehaviour
{
    public Transform playerCar;
    public Transform minimapUIObj;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(playerCar.position.x+50, transform.position.y, playerCar.position.z+50);
        // The car's yaw goes onto the UI's Z axis, so the 2D map turns as the car turns.
        minimapUIObj.eulerAngles = new Vector3(0, 0, playerCar.eulerAngles.y);
    }
}
