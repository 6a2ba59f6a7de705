using UnityEngine;

/// <summary>
/// No behaviour of its own; it appears to serve only as a component on the ad area object.
/// </summary>
public class AdContainer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
