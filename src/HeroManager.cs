using UnityEngine;

/// <summary>
/// Has no behaviour yet beyond empty Unity callbacks.
/// </summary>
public class HeroManager : MonoBehaviour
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
