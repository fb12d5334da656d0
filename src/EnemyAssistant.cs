/*
 * Keeps the list of enemy definitions behind a static instance set in Awake and looks one up by
 * id; Find returns null when no id matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAssistant : MonoBehaviour
{
    public static EnemyAssistant share;
    public List<EnemyData> datas = new List<EnemyData>();

    void Awake()
    {
        share = this;
    }

    public EnemyData GetEnemyData(string id)
    {
        return datas.Find(x => x.id == id);
    }
}
