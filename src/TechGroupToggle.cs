/*
 * Forwards its Toggle's value changes, tagged with techGroup, to an event set in the inspector;
 * the null check covers an unassigned event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class TechGroupToggle : MonoBehaviour
{
    [System.Serializable]
    public class TechGroupToggleEvent : UnityEvent<bool, TechGroup> { }

    public TechGroup techGroup;

    public TechGroupToggleEvent onGroupToggleEvent;

    void Start()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool isOn)
    {
        onGroupToggleEvent?.Invoke(isOn, techGroup);
    }
}
