/*
 * Forwards an animation event named OnShootEvent to the turret given by SetListener.
 */
using UnityEngine;

public class TurretAnimEvents : MonoBehaviour
{
    private Turret _listener;

    public void SetListener(Turret t)
    {
        _listener = t;
    }

    void OnShootEvent()
    {
        if (_listener)
            _listener.OnShootEvent();
    }

}
