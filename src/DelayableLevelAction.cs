using UnityEngine;

/// <summary>
/// A MonoBehaviour whose Start and Update do nothing.
/// </summary>
public class DelayableLevelAction : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
