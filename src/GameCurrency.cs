/*
 * Serializable pair of currency type and amount; the parameterless constructor defaults to
 * CurrencyType.CO with 0.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class GameCurrency
{
    public CurrencyType type;
    public int num;

    public GameCurrency()
    {
        type = CurrencyType.CO;
        num = 0;
    }

    public GameCurrency(CurrencyType t, int n)
    {
        type = t;
        num = n;
    }
}
