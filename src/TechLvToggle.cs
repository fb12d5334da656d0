/*
 * Forwards its Toggle's value changes, tagged with lv, to an inspector-set event whose signature
 * matches TechBagPanel's level handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Toggle))]
public class TechLvToggle : MonoBehaviour
{
    [System.Serializable]
    public class TechLvToggleEvent : UnityEvent<bool, int>
    {
    }
    public int lv;

    public TechLvToggleEvent onLvToggleEvent;

    void Start()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool isOn)
    {
        onLvToggleEvent?.Invoke(isOn, lv);
    }
}
