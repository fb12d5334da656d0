/*
 * Spine skeleton animation that, with unscaledTime set, advances on real time and ignores
 * Time.timeScale.
 */
using Spine;
using Spine.Unity;

using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Spine/SkeletonAnimationNotScaleTime")]
public class SkeletonAnimationNotScaleTime : SkeletonAnimation
{
    public bool unscaledTime;
    public void Update()
    {
        base.Update(unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }
}
