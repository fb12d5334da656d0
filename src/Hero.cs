using UnityEngine;

public class Hero : MonoBehaviour
{
    public HeroType type;

    private HeroItem _item;

    // Use this for initialization
    void Start()
    {
        // Looks up this hero's item by type once, at Start.
        _item = ItemManager.inst.Heroes[type];
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseUp()
    {

    }
}
