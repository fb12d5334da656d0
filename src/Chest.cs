/*
 * Plays a Spine open animation when Popup is called and, after a short delay measured in unscaled
 * time, invokes PopupEvent so listeners can react to the chest opening. Start must run before
 * Popup, because Popup uses the animation state cached there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using Event = Spine.Event;
using UnityEngine;
using UnityEngine.UI;

public class Chest : MonoBehaviour
{
    
    public Image image;
    public Action PopupEvent; 
    public float delay = 0.1f;
    [SpineAnimation] public string openAnimationName;
    [SpineEvent("", "skeletonAnimation", true, true, false)] public string eventName;
    private SkeletonAnimation _skeletonAnimation;
    private Spine.AnimationState _spineAnimationState;
    private Skeleton _skeleton;
    private Animator _animator;
	
	void Start()
	{
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        _skeletonAnimation.timeScale = 1;
        _spineAnimationState = _skeletonAnimation.AnimationState;
        // Every Spine event fired on this skeleton's animation state reaches PopCardEvent from
        // here on.
        _spineAnimationState.Event += PopCardEvent;
        _skeleton = _skeletonAnimation.Skeleton;
    }

	public void Popup()
	{
        _spineAnimationState.SetAnimation(0,openAnimationName,false);
        StartCoroutine(DoPopupRoutine());
	}
    private IEnumerator DoPopupRoutine()
    {
        // Counts unscaled time so the delay still passes while Time.timeScale is 0; with delay 0.1
        // at 60 fps the callback fires after about six frames, and a delay of zero or less invokes
        // it at once, inside Popup.
        for (var t = 0f; t < delay; t+=Time.unscaledDeltaTime)
        {
            yield return new WaitForEndOfFrame();
        }
        
        PopCardAnimEvent();
        yield return 0;
    }

    public void PopCardAnimEvent() //call this function by anim event
    {
        PopupEvent?.Invoke();
    }

    /// <summary>
    /// Only logs the fired event's name.
    /// </summary>
    private void PopCardEvent(TrackEntry trackEntry, Event e)
    {
        Debug.Log(e.Data.Name);
    }
    
  
}    
