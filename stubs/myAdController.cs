// Stand-in for the ad service: it shows no ad, counts the requests, and its exit prompt quits.
using UnityEngine;

public class myAdController : MonoBehaviour
{
    public static myAdController _AdController;
    public int adRequests;

    void Awake()
    {
        _AdController = this;
    }

    public void ShowAD()
    {
        adRequests++;
    }

    public void exit()
    {
        Application.Quit();
    }
}
