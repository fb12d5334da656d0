/*
 * Runs the level tutorials: when a level starts it picks the guide whose targetLevel matches, and
 * DoGuideRoutine redraws the current step with StartGuide each time the step number advances. Game
 * events (buying, merging, moving turrets) and the public Guide and FinishGuide calls advance Step
 * through NextStep or end the guide. StartGuide pauses with Time.timeScale = 0 and uses one shared
 * GuideMask overlay, which GuideClick points at a button lifted above the mask and GuideMove
 * animates as a looping drag hint. _guideData, _mask, _highlightTarget and _coroutine hold the
 * shared state, and FinishGuide tears it down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using Sirenix.OdinInspector;
public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other objects can reach this component.
    /// </summary>
    public static GuideManager inst;
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<GuideData> guides;
    public GameObject maskPrefab;

    /// <summary>
    /// When true, OnStartEvent starts no guide and leaves _guideData as it was.
    /// </summary>
    public bool skipGuide;
    public bool Guiding { get; set; }
    /// <summary>
    /// Guide for the current level, or null; the event handlers return early when it is null or
    /// finished.
    /// </summary>
    private GuideData _guideData;
    private GuideMask _mask;
    /// <summary>
    /// Object that last received a Canvas and GraphicRaycaster from GuideClick; they are stripped
    /// before the next highlight and on finish.
    /// </summary>
    private GameObject _highlightTarget;
    private Coroutine _coroutine;

    #region Mono
    private void Awake()
    {
        inst = this;
    }

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled manager reacts to no game
        // events.
        GameManager.StartEvent += OnStartEvent;
        GameManager.BuyTurretEvent += OnBuyTurretEvent;
        Turret.MergeEvent += OnTurretMergeEvent;
        Turret.ChangeLocationEvent += OnTurretChangeLocation;
    }

    private void OnDisable()
    {
        GameManager.StartEvent -= OnStartEvent;
        GameManager.BuyTurretEvent -= OnBuyTurretEvent;
        Turret.MergeEvent -= OnTurretMergeEvent;
        Turret.ChangeLocationEvent -= OnTurretChangeLocation;
    }

    private void OnStartEvent()
    {
        // Stops any routine left from the previous level before a new guide is chosen.
        if (_coroutine != null) StopCoroutine(_coroutine);
        if (skipGuide) return;
        // Takes the first guide whose targetLevel equals the current level; with none, _guideData
        // becomes null and the handlers ignore events.
        _guideData = guides.Find(x => x.targetLevel == Level.CurrentLevel);
        if (_guideData != null && !_guideData.Finished)
            _coroutine = StartCoroutine(DoGuideRoutine());
    }

    private void OnBuyTurretEvent()
    {
        if (_guideData == null || _guideData.Finished) return;
        // Levels 1 and 2 advance on each purchase up to step 4, e.g. step 4 goes to 5; from step 5
        // on, purchases no longer count. Level 3 advances only from step 1.
        if (_guideData.targetLevel == 1 || _guideData.targetLevel == 2)
        {
            if (_guideData.Step < 5)
                NextStep();
        }
        if (_guideData.targetLevel == 3 && _guideData.Step == 1)
        {
            NextStep();
        }
    }

    private void OnTurretMergeEvent()
    {
        if (_guideData == null || _guideData.Finished) return;
        // On level 2 every merge advances the step and a merge at step 8 ends the guide; on level
        // 1 only merges at steps 5 to 7 advance it.
        if (_guideData.targetLevel == 2)
        {
            if (_guideData.Step == 8)
                FinishGuide();
            else
                NextStep();
        }
        if (_guideData.targetLevel == 1 && _guideData.Step >= 5 && _guideData.Step <= 7)
        {
            NextStep();
        }
    }

    private void OnTurretChangeLocation(bool isSlot)
    {
        if (_guideData == null || _guideData.Finished) return;
        if (_guideData.targetLevel == 1 || _guideData.targetLevel == 2)
        {
            // During steps 5 to 8 a move redraws the current step without advancing it; only a
            // move into a slot at step 8 finishes the guide.
            if (_guideData.Step >= 5 && _guideData.Step <= 8)
            {
                if (isSlot && _guideData.Step == 8)
                    FinishGuide();
                else
                    StartGuide();
            }
        }
        // This branch keys on guideId, not targetLevel: guide 3 ends on any move into a slot and
        // otherwise redraws.
        if (_guideData.guideId == 3)
        {
            if (isSlot)
                FinishGuide();
            else
                StartGuide();
        }
    }
    #endregion

    // Coroutine
    private IEnumerator DoGuideRoutine()
    {
        if (_guideData != null)
        {
            // Level 2 holds off until at most 5 enemies remain and the first slot holds a level-3
            // unit.
            if (_guideData.targetLevel == 2)
            {
                // The first slot plate is captured once; the wait below re-checks its unit every
                // frame.
                TurretPlate plate = Map.inst.slotsContainer.plates[0];
                // WaitUntil polls every frame, so it still completes while Time.timeScale is 0.
                yield return new WaitUntil(() => GameManager.share.RemainingEnemies <= 5 && plate.Target && plate.Target.Lv == 3);
            }
            // step is the next value to wait for: from Step 3, StartGuide draws step 3 and the
            // loop resumes once Step reaches 4.
            int step = _guideData.Step + 1;
            // Ends when the guide is finished, although FinishGuide also stops this coroutine
            // directly.
            while (_guideData != null && !_guideData.Finished)
            {
                StartGuide();
                yield return new WaitUntil(() => step == _guideData.Step);
                step++;
            }
        }
        yield return 0;
    }

    private void CreateMask(Transform parent)
    {
        // Only one mask is ever instantiated; later calls just move it under the new parent.
        if (_mask == null)
            _mask = Instantiate(maskPrefab).GetComponent<GuideMask>();
        _mask.transform.SetParent(parent);
        _mask.transform.localRotation = Quaternion.identity;
        _mask.transform.localPosition = Vector3.zero;
        _mask.transform.localScale = Vector3.one;
        // As the last sibling it draws above the parent's other children, and a zero sizeDelta
        // makes its rect match the span of its anchors.
        _mask.transform.SetAsLastSibling();
        (_mask.transform as RectTransform).sizeDelta = new Vector2(0, 0);
    }

    private void NextStep()
    {
        if (_guideData != null)
        {
            // Step and TextIndex move together, so step n shows guideTexts[n - 1] when both start
            // from their defaults and change only here.
            _guideData.Step++;
            _guideData.TextIndex++;
        }
    }

    private void FinishGuide()
    {
        // Restores normal time first, since StartGuide leaves the game paused.
        Time.timeScale = 1f;
        _guideData.Finished = true;

        if (_mask != null)
        {
            Destroy(_mask.gameObject);
            _mask = null;
        }
        if (_coroutine != null)
            StopCoroutine(_coroutine);
        if (_highlightTarget)
        {
            // GraphicRaycaster is removed before Canvas because it requires a Canvas on the same
            // object.
            DestroyImmediate(_highlightTarget.GetComponent<GraphicRaycaster>());
            DestroyImmediate(_highlightTarget.GetComponent<Canvas>());
        }
        // Reports the finished tutorial by its target level.
        TrackingManager.GetInstance().FinishTutorial(_guideData.targetLevel);
    }

    public void FinishGuide(int id)
    {
        // Lets other code end a guide by id; unknown ids are ignored.
        var data = guides.Find(x => x.guideId == id);
        if (data == null) return;
        if (data == _guideData)
        {
            FinishGuide();
            // After finishing, guide 7 leaves time running; other guides pause again and call
            // SetTimeScale(1) on the shop panel for guide 5, or on the turret panel otherwise.
            if (_guideData.guideId == 7) return;
            Time.timeScale = 0;
            if (_guideData.guideId == 5) ShopPanel.inst.SetTimeScale(1);
            else TurretPanel.inst.SetTimeScale(1);
        }
        else
        {
            // A guide that is not the active one is only marked finished and reported; the mask
            // and routine are left alone.
            data.Finished = true;
            TrackingManager.GetInstance().FinishTutorial(data.targetLevel);
        }
    }

    private void StartGuide()
    {
        // Highlights go under the main canvas, except buttons inside dialogs, which use the dialog
        // canvas.
        var guideParent = UIController.share.mainCanvas.transform;
        var guideDialogParent = UIController.share.dialogCanvas.transform;
        // Only guide 2 changes Step inside these blocks, so for each guide at most one step branch
        // runs per call.
        if (_guideData.guideId == 1)
        {
            // From step 9 on, guide 1 draws nothing.
            if (_guideData.Step < 9)
            {
                Time.timeScale = 0;
                CreateMask(guideParent);

                _mask.ShowTip(_guideData.Text, UIController.share.buyBtn.transform.position);
                // Steps 1 to 4 point at the buy button; steps 5 to 7 show a merge drag and step 8
                // a drag to the first slot, with the mask made transparent so the board shows
                // through.
                if (_guideData.Step <= 4)
                {
                    GuideClick(guideParent, UIController.share.buyBtn.gameObject);
                }
                else if (_guideData.Step >= 5 && _guideData.Step <= 8)
                {
                    _mask.FadeOut();
                    if (_guideData.Step < 8) GuideMerge();
                    else
                    {
                        var pltes = Map.inst.slotsContainer.plates;
                        GuidePutSlot(pltes[0].transform);
                    }
                }
            }
        }
        if (_guideData.guideId == 2)
        {
            if (_guideData.Step < 9)
            {
                Time.timeScale = 0;
                CreateMask(guideParent);
                // Guide 2 picks its text from the board's towers rather than from TextIndex.
                var towers = Map.inst.GetTurretOnPlates();
                var totalLv = 0;
                foreach (var t in towers)
                {
                    totalLv += t.Lv;
                }
                //如果currentStep达到6但是只有一塔且等级为3则跳过closer操作
                if (towers.Count == 1 && towers[0].Lv == 3)
                {
                    // A single level-3 tower skips straight to the slot step: text 7 is shown and
                    // Step is forced to 8, which leaves TextIndex unchanged.
                    _mask.FadeOut();
                    _mask.ShowTip(_guideData.guideTexts[7], UIController.share.buyBtn.transform.position);
                    var pltes = Map.inst.slotsContainer.plates;
                    GuidePutSlot(pltes[0].transform);
                    _guideData.Step = 8;
                }
                else
                {
                    // Below total level 4 the text index equals the total, e.g. towers at levels 1
                    // and 2 give guideTexts[3] with the buy button.
                    if (totalLv < 4)
                    {
                        _mask.ShowTip(_guideData.guideTexts[totalLv], UIController.share.buyBtn.transform.position);
                        GuideClick(guideParent, UIController.share.buyBtn.gameObject);
                    }
                    else
                    {
                        _mask.FadeOut();
                        // Otherwise the text index falls as the tower count grows: four towers
                        // give guideTexts[4], two give guideTexts[6].
                        _mask.ShowTip(_guideData.guideTexts[8 - towers.Count], UIController.share.buyBtn.transform.position);
                        GuideMerge();
                    }
                }
            }
        }
        if (_guideData.guideId == 3)
        {
            Time.timeScale = 0;
            CreateMask(guideParent);
            var towers = Map.inst.GetTurretOnPlates();
            // Guide 3 offers buying only with at least 5 coins and an empty board; otherwise it
            // drags the first board tower to the first empty slot.
            if (ItemManager.Coins >= 5 && towers.Count == 0)
            {
                _mask.ShowTip(_guideData.guideTexts[0], UIController.share.buyBtn.transform.position);
                GuideClick(guideParent, UIController.share.buyBtn.gameObject);
            }
            else
            {
                _mask.FadeOut();
                _mask.ShowTip(_guideData.guideTexts[1], UIController.share.buyBtn.transform.position);
                var pltes = Map.inst.slotsContainer.plates;
                GuidePutSlot(pltes.ToList().Find(x => !x.Target).transform);
            }
        }
        if (_guideData.guideId == 4)
        {
            // Guides 4, 6 and 8 share a pattern: step 1 pauses on the turret button, step 2
            // targets something in the open TurretPanel, step 3 a button in a dialog; steps 2 and
            // 3 draw nothing unless that panel is active.
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0f;
                // GuideClick creates the mask before ShowTip uses it, so this order matters.
                GuideClick(guideParent, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.turretBtn.transform.position);
            }
            if (_guideData.Step == 2)
            {
                var panel = FindObjectOfType<TurretPanel>();
                if (panel != null && panel.gameObject.activeInHierarchy)
                {
                    // First card of the first container; guide 8 uses the second card.
                    var target = panel.cardContainers[0].cardParent.GetChild(0);
                    GuideClick(guideParent, target.gameObject);
                    _mask.ShowTip(_guideData.Text, target.position);
                }
            }
            if (_guideData.Step == 3)
            {
                var panel = FindObjectOfType<TurretInfoDialog>();
                if (panel != null && panel.gameObject.activeInHierarchy)
                {
                    var target = panel.upgradeBtn;
                    GuideClick(guideDialogParent, target.gameObject);
                    _mask.ShowTip(_guideData.Text, target.transform.position);
                }
            }
        }
        if (_guideData.guideId == 5)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0f;
                var bg = UIController.share.shopBtn.gameObject;
                GuideClick(guideParent, bg);
                // The tip sits 100 units left of and 20 units above the shop button, in its
                // parent's space.
                _mask.ShowTip(_guideData.Text, bg.transform.parent.TransformPoint(bg.transform.localPosition + new Vector3(-100, 20, 0)));
            }
            // Steps 2 and 3 draw only while the shop panel exists.
            if (_guideData.Step == 2 && ShopPanel.inst != null)
            {
                var guideBtn = ShopPanel.inst.freeGemItem.getButton;
                GuideClick(guideParent, guideBtn.gameObject);
                _mask.ShowTip(_guideData.Text, guideBtn.transform.position);
            }
            if (_guideData.Step == 3 && ShopPanel.inst != null)
            {
                var guideBtn = ShopPanel.inst.freeChest.getButton;
                GuideClick(guideParent, guideBtn.gameObject);
                _mask.ShowTip(_guideData.Text, guideBtn.transform.position);
            }
        }
        if (_guideData.guideId == 6)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0f;
                GuideClick(guideParent, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.turretBtn.transform.position);
            }
            if (_guideData.Step == 2)
            {
                var panel = FindObjectOfType<TurretPanel>();
                if (panel != null && panel.gameObject.activeInHierarchy)
                {
                    var target = panel.builder;
                    GuideClick(guideParent, target.gameObject);
                    _mask.ShowTip(_guideData.Text, target.position);
                }
            }
            if (_guideData.Step == 3)
            {
                var panel = FindObjectOfType<TurretBuilderDialog>();
                if (panel != null && panel.gameObject.activeInHierarchy)
                {

                    var target = panel.upgradeButton;
                    GuideClick(guideDialogParent, target.gameObject);
                    _mask.ShowTip(_guideData.Text, target.transform.position);
                }
            }
        }
        if (_guideData.guideId == 7)
        {
            // Guide 7 has a single step; this class never advances it, and FinishGuide(7) returns
            // before pausing again.
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0f;
                GuideClick(guideParent, UIController.share.autoMergeBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.autoMergeBtn.transform.position);
            }
        }
        if (_guideData.guideId == 8)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0f;
                GuideClick(guideParent, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.turretBtn.transform.position);
            }
            if (_guideData.Step == 2)
            {
                var panel = FindObjectOfType<TurretPanel>();
                if (panel != null && panel.gameObject.activeInHierarchy)
                {
                    var target = panel.cardContainers[0].cardParent.GetChild(1);
                    GuideClick(guideParent, target.gameObject);
                    _mask.ShowTip(_guideData.Text, target.position);
                }
            }
            if (_guideData.Step == 3)
            {
                var panel = FindObjectOfType<TurretInfoDialog>();
                if (panel != null && panel.gameObject.activeInHierarchy)
                {
                    var target = panel.selectBtn;
                    GuideClick(guideDialogParent, target.gameObject);
                    _mask.ShowTip(_guideData.Text, target.transform.parent.TransformPoint(target.transform.localPosition));
                }
            }
        }
    }

    public void GuideClick(Transform targetRoot, GameObject highlightTarget)
    {
        // A null root leaves the previous highlight in place.
        if (targetRoot == null) return;
        if (_highlightTarget)
        {
            DestroyImmediate(_highlightTarget.GetComponent<GraphicRaycaster>());
            DestroyImmediate(_highlightTarget.GetComponent<Canvas>());
        }

        CreateMask(targetRoot);

        if (highlightTarget)
        {
            //为目标物体添加GraphicRayCaster组件，重新启用UI交互
            var canvas = highlightTarget.GetComponent<Canvas>();
            if (canvas == null) canvas = highlightTarget.AddComponent<Canvas>();
            // overrideSorting with sortingOrder 2 draws the target above the mask.
            canvas.overrideSorting = true;
            canvas.sortingOrder = 2;
            if (highlightTarget.GetComponent<GraphicRaycaster>() == null)
                highlightTarget.AddComponent<GraphicRaycaster>();
            // Moves the pointer onto the target and stops any drag animation.
            _mask.GuideClick(highlightTarget.transform);
            _highlightTarget = highlightTarget;
        }
    }

    public void GuideMove(Transform root, Vector3 begin, Vector3 end)
    {
        if (_highlightTarget)
        {
            DestroyImmediate(_highlightTarget.GetComponent<GraphicRaycaster>());
            DestroyImmediate(_highlightTarget.GetComponent<Canvas>());
        }
        CreateMask(root);
        // Kills running pointer tweens so a new drag does not stack on the old one.
        _mask.touchTip.DOKill();
        _mask.touchTip.gameObject.SetActive(true);
        _mask.touchTip.transform.localPosition = begin;
        // Loops without end from begin to end once a second; SetUpdate(true) runs it on unscaled
        // time, so it keeps moving while the game is paused.
        _mask.touchTip.DOLocalMove(end, 1f).SetLoops(-1).SetAutoKill(true).SetUpdate(true);
    }

    /// <summary>
    /// Picks the first pair of equal units in plate order (i before j) and loops the pointer from
    /// the first to the second. If no pair exists, it points at the buy button instead.
    /// </summary>
    public void GuideMerge()
    {
        Transform root = UIController.share.mainCanvas.transform;
        Transform begin = null;
        Transform end = null;
        // Searches board plates, not slot plates.
        var plates = Map.inst.platesContainer.plates;
        for (var i = 0; i < plates.Length; i++)
        {
            if (plates[i].Target)
            {
                for (var j = i + 1; j < plates.Length; j++)
                {
                    if (plates[j].Target && plates[i].Target.Equal(plates[j].Target))
                    {
                        begin = plates[i].Target.transform;
                        end = plates[j].Target.transform;
                        break;
                    }
                }
            }
            if (begin && end) break;
        }
        // begin and end are always set together, so checking begin is enough.
        if (!begin)
        {
            GuideClick(root, UIController.share.buyBtn.gameObject);
            return;
        }
        // World positions go to screen space and then into the mask's local space, where GuideMove
        // places the pointer; _mask must already exist, as StartGuide ensures.
        Vector3 begin_pos = Camera.main.WorldToScreenPoint(begin.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, begin_pos, Camera.main, out Vector2 begin_ob);
        Vector3 end_pos = Camera.main.WorldToScreenPoint(end.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, end_pos, Camera.main, out Vector2 end_ob);
        GuideMove(root, begin_ob, end_ob);
    }
    public void GuidePutSlot(Transform toSlot)
    {
        Transform root = UIController.share.mainCanvas.transform;
        Transform pitchoff = null;

        var plates = Map.inst.platesContainer.plates;
        // Drags from the first occupied board plate; with an empty board it returns and leaves the
        // pointer as it was.
        foreach (var plate in plates)
        {
            if (plate.Target)
            {
                pitchoff = plate.Target.transform;
                break;
            }
        }
        if (pitchoff == null) return;
        Vector3 begin_pos = Camera.main.WorldToScreenPoint(pitchoff.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, begin_pos, Camera.main, out Vector2 begin_ob);
        Vector3 end_pos = Camera.main.WorldToScreenPoint(toSlot.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, end_pos, Camera.main, out Vector2 end_ob);
        GuideMove(root, begin_ob, end_ob);
    }

    public void Guide()
    {
        if (_guideData == null)
            return;
        // Advances guides 4, 5, 6 and 8 only out of steps 1 and 2; step 3 and guide 7 are not
        // advanced here.
        if (_guideData.guideId == 4 || _guideData.guideId == 5 || _guideData.guideId == 6 || _guideData.guideId == 8)
        {
            if (_guideData.Step == 1 || _guideData.Step == 2)
            {
                NextStep();
            }
        }
    }
}
