// Stand-in for the Spine Unity runtime (namespace Spine.Unity): a skeleton component advancing its animation state each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SpineAnimation : Attribute { }

    public class SpineEvent : Attribute
    {
        public SpineEvent(string startsWith, string dataField, bool includeNone, bool fallbackToTextField, bool audioOnly) { }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        internal static readonly Dictionary<string, (float duration, (float time, string eventName)[] events)> animations =
            new Dictionary<string, (float, (float, string)[])>();

        // Host-facing: the skeleton data's animations, shared by every skeleton, as a skeleton data asset would be.
        public static void AddAnimation(string name, float duration, params (float time, string eventName)[] events)
        {
            animations[name] = (duration, events);
        }

        public float timeScale = 1;
        AnimationState state;
        Skeleton skeleton;

        public AnimationState AnimationState => state ??= new AnimationState();

        public Skeleton Skeleton => skeleton ??= new Skeleton();

        void Update() => Update(Time.deltaTime);

        public void Update(float deltaTime) => AnimationState.Update(deltaTime * timeScale);
    }
}
