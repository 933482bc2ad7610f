/*
 * Shows a popup where the player picks a quest for the viewed haven and then the ships to send on
 * it. Init requests the haven's quest, item and quest-history data, and the response builds a
 * quest selector whose "OnQuestStart" event reaches OnQuestCommand. A quest flagged NoAct is
 * started at once. Any other quest opens a ship selector, and the chosen ships pass through
 * ProcStartQuest's checks before StartQuest sends the start request and sets CAPlay.preparedAct. A
 * WORK_BUILD_NEW web response makes the popup dispose itself on the next Update.
 */
namespace CA.UI
{
  using Zenbenia;
  using Zenbenia.Unity;
  using Zenbenia.Util;
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  public class PopQuestList : Zenbenia.Unity.GMonoBehaviour
  {
    public const string PREFAB = "Scenes/Sim/Pop/PopQuestList";

    #region UI Fields
    public UILabel lb_title;
    public CAButton btn_close;
    public UITexture tx_bg;
    #endregion;

    #region Properties
    /// <summary>
    /// Stays -1 until Awake copies CAPlay.view_haven_Id. Every haven lookup and request in this
    /// popup uses this captured id.
    /// </summary>
    private long Id_Haven = -1;
    #endregion;

    #region Virtual Funtions
    public override void Awake()
    {
      base.Awake();
      CAPlay.rsc.SetTexture(tx_bg, "Etc/bg_fleet_quest_blured.jpg", null);
      this.Id_Haven = CAPlay.view_haven_Id;
      this.eventManager.AddEventListener(btn_close, EVENT_CLICK, OnClickClose);
    }
    #endregion;

    #region Functions
    /// <summary>
    /// Needs Awake to have run first, because it reads Id_Haven. It also subscribes to every web
    /// response from CAPlay.net, not only the response to this request.
    /// </summary>
    public void Init()
    {
      CAUISimTalkChecker.New(CA.ServerData.CASD_Script.MENU.quest, null);

      CAPlay.net.Req_Haven_Info(this.Id_Haven, new CaGameLib.CONSTANT.DB_DATA_TYPE[]
      {
        CaGameLib.CONSTANT.DB_DATA_TYPE.HAVEN_QUEST,
        CaGameLib.CONSTANT.DB_DATA_TYPE.USER_ITEM,
        CaGameLib.CONSTANT.DB_DATA_TYPE.USER_HISTORY_QUEST
      }).Add((CAWebResult wrlt)=>
      {
        // Disposes the previous selector before making a new one, so a repeated response leaves a
        // single quest selector.
        if(_sel_quest != null)
        {
          _sel_quest.Dispose();
        }
        _sel_quest = null;
        _sel_quest = GMonoBehaviour.New<SelectorQuest>(SelectorQuest.PREFAB, this.transform, null);
        _sel_quest.mode = SelectorQuest.MODE.QUEST_START;
        GNGUI.BringForward(_sel_quest, true);
        _sel_quest.StartAppear(true);
        eventManager.AddEventListener(_sel_quest, "OnQuestStart", OnQuestCommand);
      });

      eventManager.AddEventListener(CAPlay.net, CANet.EVENT_WEB_RESPONSE, OnRecvWebData);
    }

    /// <summary>
    /// Ignores every request code except WORK_BUILD_NEW. For that code it only sets a flag, so
    /// disposal happens in the next Update rather than inside this event handler.
    /// </summary>
    public void OnRecvWebData(GEvent evt)
    {
      CAWebResult wr = evt.GetValue<CAWebResult>();

      if (wr == null) return;

      switch (wr.request_code)
      {
        case CANet.REQ.WORK_BUILD_NEW:
          _isDisposeNextFrame = true;
          break;
      }
    }

    private bool _isDisposeNextFrame = false;
    public override void Update()
    {
      base.Update();

      if (_isDisposeNextFrame)
      {
        Dispose();
      }
    }

    /// <summary>
    /// While the ship selector exists, the close button acts as its back button; that selector's
    /// OnStartDispose handler then shows the quest list again. Otherwise the whole popup closes.
    /// </summary>
    public void OnClickClose(GEvent evt = null)
    {
      if(_sel_ship != null)
      {
        _sel_ship.OnBackbutton();
      }
      else
      {
        Dispose();
      }
    }
    #endregion;

    #region handlers
    private SelectorQuest _sel_quest = null;
    private SelectorShip _sel_ship = null;


    /// <summary>
    /// Dispatches EVENT_START when the quest may begin. With a null quest nothing happens. With no
    /// cost rows it dispatches at once. With an unaffordable cost it shows an alert listing the
    /// cost icons and never dispatches. With an affordable cost it dispatches either at once or
    /// only after "OnYes", depending on bWithConfirm. Listeners must be added before
    /// CheckQuestCost, because dispatch can happen during the call.
    /// </summary>
    class QuestCostChecker : Zenbenia.Unity.EventDispatcher
    {
      public const string EVENT_START = "OnStart";

      public void CheckQuestCost(long l_id_haven, CA.ServerData.CASD_Quest qd, bool bWithConfirm)
      {
        if (qd == null) return;

        if (qd.Cost != null && qd.Cost.rowCountAttach > 0)
        {
          CAHaven haven = CAPlay.GetHaven(l_id_haven);
          if(!haven.CheckRequirePriceAttach(qd.Cost))
          {
            CAPopFactory pfCosts = new CAPopFactory(CAText.Get("TITLE_ACT_CANNOT_START"), CAText.Get("MSG_ACT_CANNOT_START_COST"), POP_ICONS.USER_ITEM_SIMPLE);
            pfCosts.AddIconsAttach(qd.Cost);
            pfCosts.EndWithAlert();
          }
          else
          {
            if (bWithConfirm)
            {
              CAPopFactory pfCosts = new CAPopFactory(string.Empty, CAText.Get("MSG_ACT_START_COST_CONFIRM"), POP_ICONS.USER_ITEM_SIMPLE);
              pfCosts.AddIconsAttach(qd.Cost);
              PopBasic popconfirm = pfCosts.EndWithConfirm();
              popconfirm.addEventListener("OnYes", (evt) =>
              {
                this.dispatchEvent(EVENT_START);
              });
            }
            else
            {
              this.dispatchEvent(EVENT_START);
            }
          }
        }
        else
        {
          this.dispatchEvent(EVENT_START);
        }
      }
    }

    private CA.ServerData.CASD_Quest _selected_quest;
    /// <summary>
    /// The main-end quest only shows an alert. The cost check here runs without confirmation;
    /// StartQuest repeats it with a confirm popup when the ships have been chosen.
    /// </summary>
    private void OnQuestCommand(GEvent ev)
    {
      CA.ServerData.CASD_Quest qd = ev.GetValue<CA.ServerData.CASD_Quest>();

      if (qd == null) return;

      if (qd.Tid == CAPlayConst.TidQuestMainEnd)
      {
        PopBasic.Alert(null, CAText.Get("MSG_QUEST_MAIN_END"));
        return;
      }
      else if(qd.NoAct)
      {
        this.OnQuestCommandNoAct(qd);
        return;
      }

      QuestCostChecker qcc = new QuestCostChecker();
      qcc.addEventListener(QuestCostChecker.EVENT_START, (evt_start)=>
      {
        this._selected_quest = qd;
        // The ship selector is created only once. If the player picks another quest while it
        // exists, only _selected_quest changes and the title stays as it was.
        if(this._sel_ship == null)
        {
          CAUISimTalkChecker.New(CA.ServerData.CASD_Script.MENU.quest_ship, null);

          // A MaxShip of 3 gives a multi-select limited to three ships; a value of 0 or 1 gives
          // single selection.
          CreateSelectorShip(qd.MaxShip);
          _sel_ship.UseFatigue = qd.UseFatigue;
          _sel_ship.LimitAgent = qd.LimitAgent;
          _sel_ship.AgentMin = qd.AgentMin;
          _sel_ship.RefreshList();

          if (_sel_quest != null)
          {
            // Hides the quest list while ships are chosen; the OnStartDispose handler in
            // CreateSelectorShip shows it again.
            _sel_quest.StartDisappear(true);
          }
          this.lb_title.SetText(CAText.Get("POP_TITLE_QUEST_SELECT_SHIP", qd.Name));
        }
      });
      qcc.CheckQuestCost(this.Id_Haven, qd, false);
    }

    /// <summary>
    /// Starts a quest that needs no ships, passing a null ship list, after a cost check with
    /// confirmation. On a server error it returns and leaves the popup open. On success the popup
    /// disposes right after the response, even while a start talk is still showing.
    /// </summary>
    private void OnQuestCommandNoAct(CA.ServerData.CASD_Quest qd)
    {
      QuestCostChecker qcc = new QuestCostChecker();
      qcc.addEventListener(QuestCostChecker.EVENT_START, (evt_start)=>
      {
        List<CAWebResultCallBack> wrs;

        if (qd.isReplay)
        {
          wrs = CAPlay.net.Req_Quest_Replay_Start(qd.Tid, null);
        }
        else
        {
          wrs = CAPlay.net.Req_Quest_Start(qd.Tid, null);
        }


        wrs.Add((CAWebResult wrlt) => {

          if (wrlt.CheckError(true, false))
          {
            return;
          }

          CA.ServerData.CASD_ActResult atrlt = null;
          // Searches the whole result tree for the first ACQUISITIONED_REWARD token; when none is
          // found, no reward popup is shown.
          var jt = Zenbenia.Json.GJSConvert.FirstTokenInTree(wrlt.result, CaGameLib.CONSTANT.PACKET_CODE.ACQUISITIONED_REWARD.EnumToString());
          if (jt != null)
          {
            atrlt = new CA.ServerData.CASD_ActResult(jt);
          }

          string scriptAtStart = qd.GetScriptAtStart();
          if (!string.IsNullOrEmpty(scriptAtStart))
          {
            CA.UI.Talk.CATalk talk = CA.UI.Talk.CATalk.New(scriptAtStart, false);
            // When the quest has a start script, the reward popup waits until the talk is
            // disposed, so it appears after the talk ends.
            talk.addEventListener(EVENT_DISPOSE, (evt_end_talk) =>
            {
              if (atrlt != null)
              {
                PopReward.New(atrlt, true).SetFrameForDispose(10).FinalizePop();
              }
            });
          }
          else if (atrlt != null)
          {
            PopReward.New(atrlt, true).SetFrameForDispose(10).FinalizePop();
          }

          this.Dispose();
        });

      });
      qcc.CheckQuestCost(this.Id_Haven, qd, true);
    }

    /// <summary>
    /// A maximum of 1 or less uses single selection through OnShipCommand. A larger maximum
    /// switches to multi-select with that limit and an ACT_START button, reported through
    /// OnShipSelectMulti.
    /// </summary>
    private void CreateSelectorShip(int i_max_ship)
    {
      _sel_ship = SelectorShip.New(Id_Haven, this.transform);
      _sel_ship.mode = ViewListShip.LIST_MODE.act_start_single;
      GNGUI.BringForward(_sel_ship, true);
      _sel_ship.StartAppear(true);

      if (i_max_ship <= 1)
      {
        eventManager.AddEventListener(_sel_ship, "OnShipCommand", OnShipCommand);
      }
      else
      {
        _sel_ship.SetToMultiSelect(CAText.Get("ACT_START"), i_max_ship);
        eventManager.AddEventListener(_sel_ship, "OnShipSelectMulti", OnShipSelectMulti);
      }

      // Restores the quest list and the default title when the ship selector begins to close.
      eventManager.AddEventListener(_sel_ship, "OnStartDispose", (ev)=>
      {
        if(_sel_quest != null)
        {
          _sel_quest.StartAppear(true);
        }
        this.lb_title.SetText(CAText.Get("POP_TITLE_QUEST"));
      });
    }

    /// <summary>
    /// Wraps the one ship in a list, so single and multi selection share ProcStartQuest with all
    /// checks enabled.
    /// </summary>
    private void OnShipCommand(GEvent evt)
    {
      CAUO_Ship sel_ship = evt.GetValue<CAUO_Ship>();
      if (sel_ship == null) return;

      List<CAUO_Ship> ar_sh = new List<CAUO_Ship>();
      ar_sh.Add(sel_ship);
      ProcStartQuest(ar_sh, true, true, true);
    }

    private void OnShipSelectMulti(GEvent evt)
    {
      List<CAUO_Ship> ar_sh = evt.GetValue<List<CAUO_Ship>>();
      if (ar_sh == null)
      {
        return;
      }

      ProcStartQuest(ar_sh, true, true, true);
    }

    bool _isPrepareAct = false;
    /// <summary>
    /// Runs its checks in order: required agents, inventory space, item stack limits, then ship
    /// power. Each warning offers a confirm whose "OnYes" calls this method again with that check
    /// and the earlier flagged ones turned off, so the following checks still run. The agent check
    /// has no flag and only alerts, so it cannot be passed by confirming.
    /// </summary>
    private void ProcStartQuest(List<CAUO_Ship> arr_sh, bool bCheckInven, bool bCheckUserItem, bool bCheckPower)
    {
      if (_selected_quest == null) return;

      CAHaven haven = CAPlay.GetHaven(this.Id_Haven);
      if (haven == null)
      {
        return;
      }

      // 요구 에이전트 체크
      if (_selected_quest.RequireAgentTids.Vaild())
      {
        // Gathers the agents from every chosen ship. Each required tid with prefix "AG" must equal
        // some agent's Tid, and each with "GG" must equal some agent's group tid. Empty tids and
        // other prefixes are skipped.
        bool hasAgent = true;
        List<CAUO_Agent> ags = new List<CAUO_Agent>();

        foreach (var sh in arr_sh)
        {
          haven.GetAgentsInShip(sh, ags);
        }

        foreach (string s_tid in _selected_quest.RequireAgentTids)
        {
          if (string.IsNullOrEmpty(s_tid))
          {
            continue;
          }

          if (s_tid.StartsWith("AG"))
          {
            int ind = ags.FindIndex((ag) => { return ag.Tid == s_tid; });
            if (ind < 0)
            {
              hasAgent = false;
              break;
            }
          }
          else if (s_tid.StartsWith("GG"))
          {
            int ind = ags.FindIndex((ag) => { return ag.config.GroupTid == s_tid; });
            if (ind < 0)
            {
              hasAgent = false;
              break;
            }
          }
        }

        if (!hasAgent)
        {
          CAPopFactory pfNeedAgent = new CAPopFactory(null, CAText.Get("MSG_CANNOT_START_QUEST_NEED_AGENT"), POP_ICONS.USER_ITEM_SIMPLE);
          foreach (string s_tid in _selected_quest.RequireAgentTids)
          {
            pfNeedAgent.AddIcon(s_tid);
          }
          pfNeedAgent.EndWithAlert();
          return;
        }
      }

      // The warning starts two slots before the limit. With a limit of 50, 48 items triggers it
      // (48 >= 48) and 47 does not.
      if (bCheckInven && haven.items.Count >= haven.limit_item - 2)
      {
        PopBasic popconfirm = PopBasic.Confirm(CAText.Get("TITLE_CONFIRM_QUEST_INVEN_FULL"), CAText.Get("MSG_CONFIRM_QUEST_INVEN_FULL", haven.items.Count, haven.limit_item));
        popconfirm.SetChrImageHOI();
        eventManager.AddEventListener(popconfirm, EVENT_DISPOSE, this.OnDisposeTarget);
        eventManager.AddEventListener(popconfirm, "OnYes", (evt_yes) =>
        {
          ProcStartQuest(arr_sh, false, true, true);
        });
        return;
      }


      // 아이템 겹치는량 검증
      if (bCheckUserItem)
      {
        // Checks only fixed rewards the user already holds. Holding 95 with a reward of 10 and a
        // MaxStackCount of 99 lists the item, since 105 > 99; items not held are skipped.
        List<CATIDCount> over_items = new List<CATIDCount>();
        if (_selected_quest.Reward_Fix_TidCounts != null)
        {
          foreach (var tidcnt in _selected_quest.Reward_Fix_TidCounts)
          {
            var ui_up = CAPlay.user.items_user.Find((itt) => { return itt.Tid == tidcnt.tid; });
            if (ui_up == null) continue;

            if (ui_up.item_count + tidcnt.count > ui_up.config_item.MaxStackCount)
            {
              over_items.Add(tidcnt);
            }
          }
        }

        if (over_items.Count > 0)
        {
          CAPopFactory pfIcon = new CAPopFactory(CAText.Get("TITLE_CONFIRM_QUEST_USER_ITEM_FULL"), CAText.Get("MSG_CONFIRM_QUEST_USER_ITEM_FULL", haven.items.Count, haven.limit_item), POP_ICONS.USER_ITEM_SIMPLE);
          foreach (var tidcnt in over_items)
          {
            pfIcon.AddIcon(tidcnt.tid, tidcnt.count);
          }
          PopBasic popconfirm = pfIcon.EndWithConfirm();

          popconfirm.SetChrImageHOI();
          eventManager.AddEventListener(popconfirm, EVENT_DISPOSE, this.OnDisposeTarget);
          eventManager.AddEventListener(popconfirm, "OnYes", (evt_yes) =>
          {
            ProcStartQuest(arr_sh, false, false, true);
          });
          return;
        }
      }

      // 파워 체크
      if (bCheckPower && _selected_quest.BattleScore > 0)
      {
        // Runs only when the quest has a positive BattleScore. A score of 5000 against a total
        // power of 4200 asks for confirmation and shows both numbers.
        long l_ship_power = haven != null ? haven.GetShipTotalPower(arr_sh) : 0;
        if (l_ship_power < _selected_quest.BattleScore)
        {
          PopBasic popconfirm = PopBasic.Confirm(CAText.Get("TITLE_CONFIRM_QUEST_TO_HARD"), CAText.Get("MSG_CONFIRM_QUEST_TO_HARD", _selected_quest.BattleScore, l_ship_power));
          popconfirm.SetChrImageHOI();
          eventManager.AddEventListener(popconfirm, EVENT_DISPOSE, this.OnDisposeTarget);
          eventManager.AddEventListener(popconfirm, "OnYes", (evt_yes) =>
          {
            ProcStartQuest(arr_sh, false, false, false);
          });
          return;
        }
      }

      // Reached only when every enabled check passed or its warning was confirmed.
      StartQuest(arr_sh);
    }

    /// <summary>
    /// _isPrepareAct blocks a second start while one is pending. It is set when the cost check
    /// allows the start, cleared on a server error or when no act can be read, and left set after
    /// success.
    /// </summary>
    private void StartQuest(List<CAUO_Ship> sh)
    {
      if (sh == null) return;
      if (_selected_quest == null) return;
      if (this._isPrepareAct) return;

      List<long> arr_ids = CAUO_Ship.GetIds(sh);

      QuestCostChecker qcc = new QuestCostChecker();
      qcc.addEventListener(QuestCostChecker.EVENT_START, (evt_start)=>
      {
        this._isPrepareAct = true;
        List<CAWebResultCallBack> wrs;

        if (_selected_quest.isReplay)
        {
          wrs = CAPlay.net.Req_Quest_Replay_Start(_selected_quest.Tid, arr_ids);
        }
        else
        {
          wrs = CAPlay.net.Req_Quest_Start(_selected_quest.Tid, arr_ids);
        }


        wrs.Add((CAWebResult wrlt) => {

          if (wrlt.CheckError(true, false))
          {
            this._isPrepareAct = false;
            return;
          }

          // A result that gives no quest act is treated like an error, so another start becomes
          // possible.
          CA.ServerData.CASD_ActEnter ac = CA.ServerData.CASD_ActEnter.Get(wrlt.result, CA.ServerData.CASD_ActEnter.ACT_TYPE.quest);
          if (ac == null)
          {
            this._isPrepareAct = false;
            return;
          }
          // Only non-replay starts are recorded as the last played quest.
          if (!_selected_quest.isReplay)
          {
            SelectorQuest.SetLastPlayQuest(_selected_quest);
          }

          string scriptAtStart = _selected_quest.GetScriptAtStart();
          if (!string.IsNullOrEmpty(scriptAtStart))
          {
            CA.UI.Talk.CATalk talk = CA.UI.Talk.CATalk.New(scriptAtStart, false);

            // With a start script, CAPlay.preparedAct is assigned only once the talk is disposed;
            // without one it is assigned at once.
            talk.addEventListener(EVENT_DISPOSE, (ev_end_talk) =>
            {
              CAPlay.preparedAct = ac;
            });
          }
          else
          {
            CAPlay.preparedAct = ac;
          }
        });

      });
      qcc.CheckQuestCost(this.Id_Haven, _selected_quest, true);
    }
    #endregion;
  }
}
