/*
 * Base behaviour for dialogs: enabling one moves it to the front and pauses the game by setting
 * Time.timeScale to 0, and disabling it tells DialogManager, restores the saved time scale and
 * resets the inner Dialog scale. Closing clears the Animator's IsOpen flag and waits for a Close
 * state to finish before deactivating, and abandons the close if IsOpen is set again meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DialogBase : MonoBehaviour {

	private Animator _animator;
	private float _timeScale;
	private Transform _dialog;

	protected void Awake () {
		_animator = GetComponent<Animator> ();
		_dialog = transform.Find ("Dialog");
	}

	protected void OnEnable()
	{
		transform.SetAsLastSibling ();
		// Saved so OnDisable can restore it; a dialog enabled while another has already paused the
		// game saves 0.
		_timeScale = Time.timeScale;
		Time.timeScale = 0;
	}

	protected void OnDisable()
	{
		if(DialogManager.share!=null)
			DialogManager.share.CloseDialog ();
		Time.timeScale = _timeScale;
		if(_dialog!=null)
			_dialog.localScale = Vector3.one;
	}

	protected void Start()
	{

		transform.localPosition = new Vector3 (0, 0, 0);
		transform.localScale = Vector3.one;
		gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 0);
	}

	/// <summary>
	/// Closes the dialog.
	/// </summary>
	protected void CloseDialog (Action callFunc = null)
	{
		// Returns when IsOpen is already false, so repeated close calls start no second coroutine.
		if (_animator!=null && !_animator.GetBool("IsOpen")) return;

		if (_animator) {
			_animator.SetBool ("IsOpen", false);
			StartCoroutine (DelayToClose (_animator,callFunc));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private IEnumerator DelayToClose (Animator anim,Action callFunc)
	{
		bool wantToClose = true;
		// Without a Close state the object deactivates on the coroutine's first step; otherwise it
		// is polled each frame until Close has played to its end.
		if (anim.runtimeAnimatorController != null && anim.HasState (0, Animator.StringToHash ("Close"))) {

			while (true) 
			{
				if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Close")) {

					if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1.0f) {

						break;
					}
				}

				wantToClose = !anim.GetBool ("IsOpen");
				if (!wantToClose) break;

				yield return new WaitForEndOfFrame ();
			}
		}

		if (wantToClose) {
			
			callFunc?.Invoke();
			anim.gameObject.SetActive(false);
		}
		yield return 0;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
	}

	public void Close()
	{
		CloseDialog ();
	}

	/// <summary>
	/// Sets the time scale that is put back when this dialog is disabled.
	/// </summary>
	public void SetTimeScale (float timeScale)
	{
		_timeScale = timeScale;
	}

}
