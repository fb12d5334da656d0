/*
 * Reset runs in the editor and fills plates from the children in order, setting each plate's id to
 * its sibling index. Every child must carry a TurretPlate.
 */
using UnityEngine;

public class TurretContainer : MonoBehaviour
{
    public TurretPlate[] plates;
    
    void Reset()
    {
        plates = new TurretPlate[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            plates[i] = transform.GetChild(i).GetComponent<TurretPlate>();
            plates[i].id = plates[i].transform.GetSiblingIndex();
        }
    }

    
}
