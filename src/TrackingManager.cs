/*
 * Sends analytics events for game start, tutorial steps, levels, rewarded videos, currency flow
 * and upgrades. Each event method builds at least one SimpleJSON array whose element 0 is one of
 * the event-name constants and whose element 1 is an object of fields. It serializes the array and
 * sends the string to TrackHelper.EventTrack, then reports to a UmengTrack method as well. Callers
 * reach the class through GetInstance, which creates a persistent host object on first use.
 * Besides the singleton reference the class holds no state, so its methods can be called in any
 * order.
 */
using UnityEngine;
using SimpleJSON;


public class TrackingManager : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by GetInstance; a destroyed instance compares equal to null under Unity's
    /// overloaded check, so a new one would then be created.
    /// </summary>
    public static TrackingManager inst;
    /// <summary>
    /// The first call creates a GameObject carrying this component and marks it DontDestroyOnLoad
    /// so the same tracker survives scene changes; later calls return the cached one.
    /// </summary>
    public static TrackingManager GetInstance()
    {
        if (inst != null)
        {
            return inst;
        }
        inst = (new GameObject("TrackingManager")).AddComponent<TrackingManager>();
        DontDestroyOnLoad(inst.gameObject);
        return inst;
    }

    /// <summary>
    /// Event names sent as element 0 of each payload; level_end serves both level success and
    /// failure.
    /// </summary>
    const string game_init = "gt_init_info"; //游戏初始化 
    const string game_tutorial = "gt_guide_step";   //新手引导
    const string level_start = "gt_startplay";      //关卡开始
    const string level_end = "gt_end_play";         //关卡结束
    const string click_vedio = "gt_ad_button_click";    //看广告的按钮点击 
    const string show_vedio = "gt_ad_show";             //视频开始播放 
    const string show_vedio_end = "gt_ad_show_end";       //视频播放结束
    const string get_currecy = "gt_get_coins";            //获得货币
    const string cost_currecy = "gt_cost_coins";           //消耗货币
    const string level_up = "gt_levelup";                    //武器升级
    const string equip_plus = "gt_equip_plus";              //装备升星
    const string equip_compose = "gt_equip_compose";         //装备合成 
    const string task_complete = "gt_task_complete";           //达成任务
    const string upgrade_talent = "gt_upgrade_talent";         //升级天赋
    const string choose_rune = "gt_choose_rune";         //更换受击时释放技能

    /// <summary>
    /// Sends game_init to TrackHelper three times, once per currency (Coin, Gem, Unit), each with
    /// the builder level and that balance, e.g. lev 3, coin_type Gem, coin_left 120; UmengTrack
    /// gets a single game_init event carrying only lev.
    /// </summary>
    public void GameInit()                                // 游戏初始化   
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(game_init);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("lev", new JSONData(ItemManager.Builder.Lv));
        jsonarray[1].Add("coin_type", new JSONData(ConsumableItemType.Coin.ToString()));
        jsonarray[1].Add("coin_left", new JSONData(ItemManager.Coins));
        TrackHelper.EventTrack(jsonarray.ToString());


        JSONArray jsonarray1 = new JSONArray();
        jsonarray1[0] = new JSONData(game_init);
        jsonarray1[1] = new JSONClass();
        jsonarray1[1].Add("lev", new JSONData(ItemManager.Builder.Lv));
        jsonarray1[1].Add("coin_type",new JSONData(ConsumableItemType.Gem.ToString()));
        jsonarray1[1].Add("coin_left", new JSONData(ItemManager.Gems));
        TrackHelper.EventTrack(jsonarray1.ToString());

        JSONArray jsonarray2 = new JSONArray();
        jsonarray2[0] = new JSONData(game_init);
        jsonarray2[1] = new JSONClass();
        jsonarray2[1].Add("lev", new JSONData(ItemManager.Builder.Lv));
        jsonarray2[1].Add("coin_type", new JSONData(ConsumableItemType.Unit.ToString()));
        jsonarray2[1].Add("coin_left", new JSONData(ItemManager.Units));
        TrackHelper.EventTrack(jsonarray2.ToString());

        JSONArray jsonArray = new JSONArray();
        jsonArray[0] = new JSONData(game_init);
        jsonArray[1] = new JSONClass();
        jsonArray[1].Add("lev", new JSONData(ItemManager.Builder.Lv));
        UmengTrack.EventTrack(jsonArray.ToString());
    }
    /// <summary>
    /// guide_type carries the guide id, and the same serialized string goes to both trackers.
    /// </summary>
    public void FinishTutorial(int guideId)      //完成新手村引导
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(game_tutorial);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("guide_type", new JSONData(guideId));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());
    }
    /// <summary>
    /// The index becomes an id such as Level_4 for index 4, used both in the payload and in
    /// PlayLevelTrack, which receives 1 here, 2 from LevelSuccess and 3 from LevelFailed.
    /// </summary>
    public void StartLevel(int groupindex)                    //关卡开始 
    {
        string levelId = "Level_" + groupindex;
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(level_start);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("level_id", new JSONData(levelId));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());
        UmengTrack.PlayLevelTrack(1, levelId);

    }
    /// <summary>
    /// Shares level_end with LevelFailed; only the result field (success or fail) and the
    /// PlayLevelTrack code differ.
    /// </summary>
    public void LevelSuccess(int levelId)                  //关卡成功 
    {
        string levelID = "Level_" + levelId;
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(level_end);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("level_id", new JSONData(levelID));
        jsonarray[1].Add("result", new JSONData("success"));

        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());
        UmengTrack.PlayLevelTrack(2, levelID);

    }
    public void LevelFailed(int levelId)              //关卡失败
    {
        string levelID = "Level_" + levelId;
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(level_end);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("level_id", new JSONData(levelID));
        jsonarray[1].Add("result", new JSONData("fail"));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());
        UmengTrack.PlayLevelTrack(3, levelID);


    }
    /// <summary>
    /// The single argument fills ad_type, ad_position_type and ad_position alike, so the three
    /// fields always match.
    /// </summary>
    public void ClickVideo(string vidiotype)              //点击视频按钮
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(click_vedio);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("ad_type", new JSONData(vidiotype));
        jsonarray[1].Add("ad_position_type", new JSONData(vidiotype));
        jsonarray[1].Add("ad_position", new JSONData(vidiotype));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());

    }
    /// <summary>
    /// Same payload shape as ClickVideo, sent under show_vedio.
    /// </summary>
    public void PlayVideoStart(string vidiotype)           //视频开始播放
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(show_vedio);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("ad_type", new JSONData(vidiotype));
        jsonarray[1].Add("ad_position_type", new JSONData(vidiotype));
        jsonarray[1].Add("ad_position", new JSONData(vidiotype));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());


    }
    /// <summary>
    /// The default state of 1 records result success; any other value, e.g. 0 or 2, records fail.
    /// </summary>
    public void PlayVideoEnd(string vidiotype, int state = 1)       //视频播放结束
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(show_vedio_end);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("ad_type", new JSONData(vidiotype));
        jsonarray[1].Add("ad_position_type", new JSONData(vidiotype));
        jsonarray[1].Add("ad_position", new JSONData(vidiotype));
        if (state == 1)
        {
            jsonarray[1].Add("result", new JSONData("success"));
        }
        else{
            jsonarray[1].Add("result", new JSONData("fail"));
        }
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());

    }
    /// <summary>
    /// Builds two payloads: TrackHelper gets the amount as coin_num inside the field object, while
    /// UmengTrack.EventValueTrack gets it as a separate element 2 after the object, e.g. [event,
    /// {coin_type, method}, 50].
    /// </summary>
    public void GetCurrency(string itemType, string gettype, int value)
    {


        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(get_currecy);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("coin_type",new JSONData(itemType));
        jsonarray[1].Add("method", new JSONData(gettype));
        jsonarray[1].Add("coin_num", new JSONData(value));
        TrackHelper.EventTrack(jsonarray.ToString());

        JSONArray jsonArray = new JSONArray();
        jsonArray[0] = new JSONData(get_currecy);
        jsonArray[1] = new JSONClass();
        jsonArray[1].Add("coin_type",new JSONData(itemType));
        jsonArray[1].Add("method", new JSONData(gettype));
        jsonArray[2] = new JSONData(value);
        UmengTrack.EventValueTrack(jsonArray.ToString());

    }
    /// <summary>
    /// Mirrors GetCurrency under cost_currecy; StoreChest calls it after deducting gems, passing
    /// the chest price as value.
    /// </summary>
    public void CostCurrency(string itemType, string costtype, int value)
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(cost_currecy);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("coin_type",new JSONData(itemType));
        jsonarray[1].Add("method", new JSONData(costtype));
        jsonarray[1].Add("coin_num", new JSONData(value));
        TrackHelper.EventTrack(jsonarray.ToString());

        JSONArray jsonArray = new JSONArray();
        jsonArray[0] = new JSONData(cost_currecy);
        jsonArray[1] = new JSONClass();
        jsonArray[1].Add("coin_type",new JSONData(itemType));
        jsonArray[1].Add("method", new JSONData(costtype));
        jsonArray[2] = new JSONData(value);
        UmengTrack.EventValueTrack(jsonArray.ToString());


    }
    /// <summary>
    /// Only TrackHelper receives the JSON with the turret's name and level; UmengTrack gets just
    /// the turret's Lv through LevelUpTrack.
    /// </summary>
    public void LevelUp(TurretItem turret)                   //武器升级
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(level_up);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("Name", new JSONData(turret.displayName));
        jsonarray[1].Add("Lv", new JSONData(turret.Lv));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.LevelUpTrack(turret.Lv);
    }
    /// <summary>
    /// id holds the numeric task id next to its type string.
    /// </summary>
    public void FinishTask(string tasktype, int taskid)     //完成任务
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(task_complete);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("task_type", new JSONData(tasktype));
        jsonarray[1].Add("id", new JSONData(taskid));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());

    }
    /// <summary>
    /// Fields are assigned through the indexer instead of Add, which gives an object with
    /// equip_type and level.
    /// </summary>
    public void EquipPlus(string equipname, int level)      //装备升星
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(equip_plus);
        jsonarray[1] = new JSONClass();
        jsonarray[1]["equip_type"] = new JSONData(equipname);
        jsonarray[1]["level"] = new JSONData(level);
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());


    }
    /// <summary>
    /// The star level is reported under quality and composestate under result, both passed through
    /// unchanged.
    /// </summary>
    public void EquipCompose(string equipname, int starslevel, string composestate)       //装备合成
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(equip_compose);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("equip_type", new JSONData(equipname));
        jsonarray[1].Add("result", new JSONData(composestate));
        jsonarray[1].Add("quality", new JSONData(starslevel));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());

    }
    /// <summary>
    /// Reports the talent name together with its level.
    /// </summary>
    public void UpgradeTalent(string talentname, int level)   //升级天赋
    {
        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(upgrade_talent);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("talent_name", new JSONData(talentname));
        jsonarray[1].Add("level", new JSONData(level));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());


    }
    /// <summary>
    /// Only the rune name is sent.
    /// </summary>
    public void ChooseRuneTalent(string runename)                //更换天赋
    {

        JSONArray jsonarray = new JSONArray();
        jsonarray[0] = new JSONData(choose_rune);
        jsonarray[1] = new JSONClass();
        jsonarray[1].Add("rune_name", new JSONData(runename));
        TrackHelper.EventTrack(jsonarray.ToString());
        UmengTrack.EventTrack(jsonarray.ToString());

    }


}
