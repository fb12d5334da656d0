/*
 * Holds its object back delayTime seconds on each enable: it hides itself, then reactivates with
 * canInvoke false so that enable passes.
 */
using UnityEngine;

public class Delay : MonoBehaviour
{
    public float delayTime = 1.0f;
    private bool canInvoke = true;

    private void OnEnable() {
        if(canInvoke) {
            gameObject.SetActive(false);
            Invoke("DelayFunc", delayTime);
        }
    }

    void DelayFunc() {
        canInvoke = false;
        gameObject.SetActive(true);
    }

    private void OnDisable() {
        canInvoke = true;
        CancelInvoke();
    }
}
