using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One damage number: placed over the hit point on screen, rises, then goes back to the pool.
/// </summary>
public class DamageText : MonoBehaviour
{
    public Text text;
    /// <summary>
    /// Colour per turret type, indexed by the type's value; crits use critColor and a bigger scale.
    /// </summary>
    public Color[] typeColors = { Color.white, new Color(1f, 0.9f, 0.2f), Color.green, new Color(0.3f, 0.8f, 1f) };
    public Color critColor = Color.red;
    public float critScale = 1.5f;
    public float rise = 80f;
    public float duration = 0.8f;

    public void ShowDamage(Transform point, double damage, bool isCrit, TurretType turretType)
    {
        gameObject.SetActive(true);
        transform.position = Camera.main.WorldToScreenPoint(point.position);
        transform.localScale = Vector3.one * (isCrit ? critScale : 1f);
        text.text = isCrit ? damage.ToString("0") + "!" : damage.ToString("0");
        text.color = isCrit ? critColor : typeColors[(int)turretType % typeColors.Length];
        transform.DOBlendableLocalMoveBy(Vector3.up * rise, duration).OnComplete(() => DamageTextPool.share.Recycle(this));
    }
}
