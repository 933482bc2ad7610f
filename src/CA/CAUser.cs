using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;
using Zenbenia.Json;
using CaGameLib;

namespace CA
{
	/// <summary>
	/// The signed-in player: account-wide currencies, items, HOIs, quest clears, research, the
	/// acts and transports the ships are out on, and the havens. Every server reply goes through
	/// ParseServerData, and listeners on the user hear what changed once the whole reply is
	/// applied.
	/// </summary>
	public class CAUser : EventDispatcher
	{
		/// <summary>
		/// The codes CAHaven.ParseServerData applies; a reply holding one of them goes to a haven.
		/// </summary>
		private static readonly HashSet<CONSTANT.PACKET_CODE> __haven_codes = new HashSet<CONSTANT.PACKET_CODE>
		{
			CONSTANT.PACKET_CODE.JO_DATA_HAVEN,
			CONSTANT.PACKET_CODE.JO_DATA_STORAGE,
			CONSTANT.PACKET_CODE.JO_DATA_SPY,
			CONSTANT.PACKET_CODE.JO_DATA_INVASION_PANEALTY,
			CONSTANT.PACKET_CODE.JA_DATA_AGENT_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_AGENT_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_BUILD_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_BUILD_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_COCOON_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_COCOON_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_GLADIA_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_GLADIA_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_ITEM_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_ITEM_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_SHIP_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_SHIP_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_OP_AGENT_MEDICAL_QUEUE_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_OP_AGENT_MEDICAL_QUEUE_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_OP_WORK_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_OP_WORK_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_INVASION_MODIFY,
			CONSTANT.PACKET_CODE.JA_DATA_INVASION_REFRESH,
			CONSTANT.PACKET_CODE.JA_DATA_DISASTER,
			CONSTANT.PACKET_CODE.JA_DATA_USER_MSG,
			CONSTANT.PACKET_CODE.JA_DATA_MANAGER_ACTIVITY_LIST,
		};

		public long Sphere;
		public long FamePoint;
		public long TimePoint;
		/// <summary>
		/// The raid ticket (CASvr_Attach.RaidTicket).
		/// </summary>
		public long ChanllengePoint;
		/// <summary>
		/// Caps on the builders and on the hospitals of one haven, wonders left out.
		/// </summary>
		public int MaxBuildConstruct;
		public int MaxBuildMedical;
		public int tier;
		public int QuestFlag;
		/// <summary>
		/// The user's representative agent.
		/// </summary>
		public string AgentTid;

		/// <summary>
		/// Account-wide items (CACFG_Item.IsUser).
		/// </summary>
		public List<CAUO_Item> items_user = new List<CAUO_Item>();
		public List<CAUO_HOI> HOIs = new List<CAUO_HOI>();
		public Dic<string, CAUO_Quest_Clear> quest_clear = new Dic<string, CAUO_Quest_Clear>();
		/// <summary>
		/// Every research running or done, by Tid.
		/// </summary>
		public Dic<string, CAUO_Research> research = new Dic<string, CAUO_Research>();
		public List<CAOP_Acting> op_actings = new List<CAOP_Acting>();
		public List<CAOP_Transport> op_transports = new List<CAOP_Transport>();
		public List<CAHaven> havens = new List<CAHaven>();

		private long _view_haven_Id;

		public CAUser()
		{
		}

		/// <summary>
		/// The haven on screen: the one JO_DATA_USER names, else the first haven seen.
		/// </summary>
		public long view_haven_Id
		{
			get { return _view_haven_Id; }
		}

		public CAHaven view_haven
		{
			get { return GetHaven(_view_haven_Id); }
		}

		public void Dispose()
		{
			foreach(CAHaven hv in havens)
			{
				hv.Dispose();
			}
			havens.Clear();
			items_user.Clear();
			HOIs.Clear();
			quest_clear.Clear();
			research.Clear();
			op_actings.Clear();
			op_transports.Clear();
			_view_haven_Id = 0;
		}

		/// <summary>
		/// Applies one server reply, a JObject of blocks keyed by PACKET_CODE names; other keys
		/// and other tokens are ignored. The user's blocks are applied first, in their order. The
		/// haven blocks then go to the haven the JO_DATA_HAVEN block names, else to the view
		/// haven; a haven seen the first time is made (and becomes the view haven when there is
		/// none). Then the havens rebuild their links (every haven when acts or transports
		/// changed, else those the reply touched), and the events are dispatched on the user, in
		/// the order they were recorded.
		/// </summary>
		public void ParseServerData(JToken jt)
		{
			JObject jo = jt as JObject;
			if(jo == null) return;

			List<GEvent> evt_record = new List<GEvent>();
			List<CAHaven> touched = new List<CAHaven>();
			bool bOperate = false;
			bool bHavenBlock = false;

			foreach(KeyValuePair<string, JToken> kvp in jo)
			{
				JToken jv = kvp.Value;
				if(jv == null || jv.Type == JTokenType.Null) continue;

				CONSTANT.PACKET_CODE pc = CONSTANT.GetPacketCode(kvp.Key);
				if(__haven_codes.Contains(pc))
				{
					bHavenBlock = true;
					continue;
				}
				JArray ja = jv as JArray;
				switch(pc)
				{
				case CONSTANT.PACKET_CODE.JO_DATA_USER:
					if(jv.Type != JTokenType.Object) break;
					RefreshBasicInfo((JObject)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_HOI_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_HOI_REFRESH:
					if(ja == null) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_HOI_REFRESH) HOIs.Clear();
					MergeList(HOIs, ja, CAUO_HOI.New, "HOI", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_ITEM_USER_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_ITEM_USER_REFRESH:
					if(ja == null) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_ITEM_USER_REFRESH) items_user.Clear();
					MergeList(items_user, ja, CAUO_Item.NewWith, "ItemUser", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_QUEST_CLEAR_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_QUEST_CLEAR_REFRESH:
					if(ja == null) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_QUEST_CLEAR_REFRESH) quest_clear.Clear();
					RefreshList_QuestClear(ja, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_RESEARCH_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_RESEARCH_REFRESH:
					if(ja == null) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_RESEARCH_REFRESH) research.Clear();
					RefreshList_Research(ja, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_OP_ACTING_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_OP_ACTING_REFRESH:
					if(ja == null) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_OP_ACTING_REFRESH) op_actings.Clear();
					RefreshList_Acting(ja, evt_record);
					bOperate = true;
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_OP_TRANSPORT_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_OP_TRANSPORT_REFRESH:
					if(ja == null) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_OP_TRANSPORT_REFRESH) op_transports.Clear();
					RefreshList_Transport(ja, evt_record);
					bOperate = true;
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_HAVEN_LIST:
					if(ja == null) break;
					RefreshList_Haven(ja, evt_record, touched);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_HAVEN_QUEST_REFRESH:
					if(ja == null) break;
					ServerData.CASD_Quest.ParseList(ja);
					break;
				}
			}

			if(bHavenBlock)
			{
				long l_Id_Haven = _view_haven_Id;
				JObject jo_haven = GJSConvert.GetObject(jo, CONSTANT.PACKET_CODE.JO_DATA_HAVEN.ToString());
				if(jo_haven != null)
				{
					long l_Id = GJSConvert.To<long>(jo_haven, "Id", ' ');
					if(l_Id > 0) l_Id_Haven = l_Id;
				}
				CAHaven hv = GetHavenOrNew(l_Id_Haven, evt_record);
				if(hv != null)
				{
					hv.ParseServerData(jo, evt_record);
					if(touched.Contains(hv) == false) touched.Add(hv);
				}
			}

			// A user-level act or transport can involve any haven's ships and agents.
			List<CAHaven> to_complete = bOperate ? havens : touched;
			for(int i = 0; i < to_complete.Count; ++i)
			{
				to_complete[i].OnCompleteParseServerData(evt_record);
			}

			for(int i = 0; i < evt_record.Count; ++i)
			{
				dispatchEvent(evt_record[i]);
			}
		}

		/// <summary>
		/// JO_DATA_USER: {Sphere, FamePoint, TimePoint, ChanllengePoint, MaxBuildConstruct,
		/// MaxBuildMedical, tier, QuestFlag, AgentTid, view_haven_Id}; a missing member keeps its
		/// value.
		/// </summary>
		private void RefreshBasicInfo(JObject jo, List<GEvent> evt_record)
		{
			CAServerJS.Read(ref Sphere, jo, "Sphere");
			CAServerJS.Read(ref FamePoint, jo, "FamePoint");
			CAServerJS.Read(ref TimePoint, jo, "TimePoint");
			CAServerJS.Read(ref ChanllengePoint, jo, "ChanllengePoint");
			CAServerJS.Read(ref MaxBuildConstruct, jo, "MaxBuildConstruct");
			CAServerJS.Read(ref MaxBuildMedical, jo, "MaxBuildMedical");
			CAServerJS.Read(ref tier, jo, "tier");
			CAServerJS.Read(ref QuestFlag, jo, "QuestFlag");
			CAServerJS.Read(ref AgentTid, jo, "AgentTid");
			long l_view = 0;
			if(CAServerJS.Read(ref l_view, jo, "view_haven_Id") && l_view > 0) _view_haven_Id = l_view;
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnUserUpdateBaseInfo", this));
		}

		/// <summary>
		/// Merges rows by Id as the haven lists do: IsDeleted removes, an unknown Id is made from
		/// its Tid (dropped when the Tid is unknown), a known one is updated. Records
		/// On{kind}Add/Update/Remove with the object and On{kind}ChangeList with the user.
		/// </summary>
		private void MergeList<T>(List<T> list, JArray arr, Func<string, T> factory, string kind, List<GEvent> evt_record) where T : CAUO
		{
			foreach(JToken jt in arr)
			{
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;

				bool isDel = GJSConvert.To<bool>(jt, "IsDeleted", ' ');
				T uo = list.Find(obj => obj.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						list.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<T>("On" + kind + "Remove", uo));
					}
				}
				else if(uo == null)
				{
					uo = factory(GJSConvert.To<string>(jt, "Tid", ' '));
					if(uo == null) continue;
					list.Add(uo);
					uo.SetFromServerJS(jt, evt_record);
					CAEvent.Add(evt_record, new GEvent<T>("On" + kind + "Add", uo));
				}
				else
				{
					uo.SetFromServerJS(jt, evt_record);
					CAEvent.Add(evt_record, new GEvent<T>("On" + kind + "Update", uo));
				}
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>("On" + kind + "ChangeList", this));
		}

		/// <summary>
		/// Rows {Tid, count_clear, IsDeleted}, merged by Tid.
		/// </summary>
		private void RefreshList_QuestClear(JArray arr, List<GEvent> evt_record)
		{
			foreach(JToken jt in arr)
			{
				string tid = GJSConvert.To<string>(jt, "Tid", ' ');
				if(string.IsNullOrEmpty(tid)) continue;
				if(GJSConvert.To<bool>(jt, "IsDeleted", ' '))
				{
					quest_clear.Remove(tid);
					continue;
				}
				CAUO_Quest_Clear qc;
				if(quest_clear.TryGetValue(tid, out qc) == false)
				{
					qc = new CAUO_Quest_Clear(tid);
					quest_clear.Add(tid, qc);
				}
				qc.SetFromServerJS(jt);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnQuestClearChangeList", this));
		}

		/// <summary>
		/// Rows {Tid, EndDt, IsDeleted}, merged by Tid.
		/// </summary>
		private void RefreshList_Research(JArray arr, List<GEvent> evt_record)
		{
			foreach(JToken jt in arr)
			{
				string tid = GJSConvert.To<string>(jt, "Tid", ' ');
				if(string.IsNullOrEmpty(tid)) continue;
				if(GJSConvert.To<bool>(jt, "IsDeleted", ' '))
				{
					research.Remove(tid);
					continue;
				}
				CAUO_Research rs;
				if(research.TryGetValue(tid, out rs) == false)
				{
					rs = new CAUO_Research(tid);
					research.Add(tid, rs);
				}
				rs.SetFromServerJS(jt);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnResearchChangeList", this));
		}

		private void RefreshList_Acting(JArray arr, List<GEvent> evt_record)
		{
			foreach(JToken jt in arr)
			{
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;
				CAOP_Acting op = op_actings.Find(obj => obj.Id == Id);
				if(GJSConvert.To<bool>(jt, "IsDeleted", ' '))
				{
					if(op != null) op_actings.Remove(op);
					continue;
				}
				if(op == null)
				{
					op = new CAOP_Acting();
					op_actings.Add(op);
				}
				op.SetFromServerJS(jt);
			}
			// The value is the user, not a haven, so every haven takes it as its own.
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnOperateActingChangeList", this));
		}

		private void RefreshList_Transport(JArray arr, List<GEvent> evt_record)
		{
			foreach(JToken jt in arr)
			{
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;
				CAOP_Transport op = op_transports.Find(obj => obj.Id == Id);
				if(GJSConvert.To<bool>(jt, "IsDeleted", ' '))
				{
					if(op != null) op_transports.Remove(op);
					continue;
				}
				if(op == null)
				{
					op = new CAOP_Transport();
					op_transports.Add(op);
				}
				op.SetFromServerJS(jt);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnOperateTransportChangeList", this));
		}

		/// <summary>
		/// JA_DATA_HAVEN_LIST: rows shaped like the JO_DATA_HAVEN block, plus IsDeleted, merged
		/// by Id. Each row is applied to its haven as that haven's JO_DATA_HAVEN block.
		/// </summary>
		private void RefreshList_Haven(JArray arr, List<GEvent> evt_record, List<CAHaven> touched)
		{
			foreach(JToken jt in arr)
			{
				JObject jo = jt as JObject;
				if(jo == null) continue;
				long Id = GJSConvert.To<long>(jo, "Id", ' ');
				if(Id <= 0) continue;
				if(GJSConvert.To<bool>(jo, "IsDeleted", ' '))
				{
					RemoveHaven(Id, evt_record);
					touched.RemoveAll(hv_touched => hv_touched.Id == Id);
					continue;
				}
				CAHaven hv = GetHavenOrNew(Id, evt_record);
				JObject jo_block = new JObject();
				jo_block[CONSTANT.PACKET_CODE.JO_DATA_HAVEN.ToString()] = jo.DeepClone();
				hv.ParseServerData(jo_block, evt_record);
				if(touched.Contains(hv) == false) touched.Add(hv);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnHavenChangeList", this));
		}

		private CAHaven GetHavenOrNew(long l_Id, List<GEvent> evt_record)
		{
			if(l_Id <= 0) return null;
			CAHaven hv = GetHaven(l_Id);
			if(hv != null) return hv;
			hv = new CAHaven(this, l_Id);
			havens.Add(hv);
			if(_view_haven_Id <= 0) _view_haven_Id = l_Id;
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenAdd", hv));
			return hv;
		}

		private void RemoveHaven(long l_Id, List<GEvent> evt_record)
		{
			CAHaven hv = GetHaven(l_Id);
			if(hv == null) return;
			havens.Remove(hv);
			if(_view_haven_Id == l_Id) _view_haven_Id = havens.Count > 0 ? havens[0].Id : 0;
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenRemove", hv));
			hv.Dispose();
		}

		public CAHaven GetHaven(long l_Id_Haven)
		{
			return havens.Find(hv => hv.Id == l_Id_Haven);
		}

		public CAUO_Agent GetAgent(long l_id_agent, long l_id_haven)
		{
			CAHaven hv = GetHaven(l_id_haven);
			return hv == null ? null : hv.GetAgent(l_id_agent);
		}

		public CAUO_Gladia GetGladia(long l_id_gladia, long l_id_haven)
		{
			CAHaven hv = GetHaven(l_id_haven);
			return hv == null ? null : hv.GetGladia(l_id_gladia);
		}

		public CAUO_Ship GetShip(long l_id_ship, long l_id_haven)
		{
			CAHaven hv = GetHaven(l_id_haven);
			return hv == null ? null : hv.GetShip(l_id_ship);
		}

		public CAUO_Building GetBuilding(long l_id_build, long l_id_haven)
		{
			CAHaven hv = GetHaven(l_id_haven);
			return hv == null ? null : hv.GetBuilding(l_id_build);
		}

		/// <summary>
		/// An item of that haven, else an account-wide item of that Id.
		/// </summary>
		public CAUO_Item GetItem(long l_id_item, long l_id_haven)
		{
			CAHaven hv = GetHaven(l_id_haven);
			CAUO_Item it = hv == null ? null : hv.GetItem(l_id_item);
			return it != null ? it : items_user.Find(obj => obj.Id == l_id_item);
		}

		public CAOP_Acting GetActing(long l_Id_acting)
		{
			return op_actings.Find(op => op.Id == l_Id_acting);
		}

		public CAOP_Acting GetActing(CAUO_Ship sh)
		{
			return op_actings.Find(op => op.Involves(sh));
		}

		public CAOP_Acting GetActing(CAUO_Agent ag)
		{
			return op_actings.Find(op => op.Involves(ag));
		}

		public CAOP_Transport GetTransport(long l_Id_transport)
		{
			return op_transports.Find(op => op.Id == l_Id_transport);
		}

		public CAOP_Transport GetTransport(CAUO_Ship sh)
		{
			return op_transports.Find(op => op.Involves(sh));
		}

		public CAOP_Transport GetTransport(CAUO_Agent ag)
		{
			return op_transports.Find(op => op.Involves(ag));
		}

		/// <summary>
		/// The live objects the pairs name, in their order; pairs that name nothing are left out.
		/// </summary>
		public List<CAUO> GetObject(List<CATIDID> arr)
		{
			List<CAUO> l = new List<CAUO>();
			if(arr == null) return l;
			foreach(CATIDID cti in arr)
			{
				CAUO uo = GetObject(cti);
				if(uo != null) l.Add(uo);
			}
			return l;
		}

		/// <summary>
		/// The object of that Id, looked for where objects of the tid's type live (every haven,
		/// the user's items, the HOIs), and only if it has that tid.
		/// </summary>
		public CAUO GetObject(CATIDID cti)
		{
			if(cti == null) return null;
			CAUO uo = null;
			switch(CACFG.GetTypeFromTID(cti.tid))
			{
			case CACFG.Type.agent:
				uo = FindInHavens(hv => hv.GetAgent(cti.id));
				break;
			case CACFG.Type.building:
				uo = FindInHavens(hv => hv.GetBuilding(cti.id));
				break;
			case CACFG.Type.ship:
				uo = FindInHavens(hv => hv.GetShip(cti.id));
				break;
			case CACFG.Type.gladia:
				uo = FindInHavens(hv => hv.GetGladia(cti.id));
				break;
			case CACFG.Type.cocoon:
				uo = FindInHavens(hv => hv.GetCocoon(cti.id));
				break;
			case CACFG.Type.item_canon:
			case CACFG.Type.item_equip:
			case CACFG.Type.item_material:
			case CACFG.Type.item_use:
				uo = FindInHavens(hv => hv.GetItem(cti.id));
				if(uo == null) uo = items_user.Find(obj => obj.Id == cti.id);
				break;
			case CACFG.Type.hoi:
				uo = HOIs.Find(obj => obj.Id == cti.id);
				break;
			}
			return uo != null && uo.Tid == cti.tid ? uo : null;
		}

		private CAUO FindInHavens(Func<CAHaven, CAUO> find)
		{
			foreach(CAHaven hv in havens)
			{
				CAUO uo = find(hv);
				if(uo != null) return uo;
			}
			return null;
		}

		/// <summary>
		/// Research counts once it is done, not while it runs.
		/// </summary>
		public bool HasResearch(string tid)
		{
			if(string.IsNullOrEmpty(tid)) return false;
			CAUO_Research rs;
			return research.TryGetValue(tid, out rs) && rs.isComplete;
		}

		/// <summary>
		/// True when one of the user's havens already has a building of that wonder's group, or
		/// is building it (a new-build work for the recipe or the building).
		/// </summary>
		public bool GetHasWonder(CACFG_Building cfg, CACFG_Create recipe)
		{
			if(cfg == null) return false;
			foreach(CAHaven hv in havens)
			{
				if(hv.buildings.Exists(bd => bd.IsWonder && bd.TgroupString == cfg.TgroupString)) return true;
				if(hv.op_works.Exists(wk => wk.type_simple == CAOP_Work.TYPE.build_new &&
				                      (wk.TargetTid == cfg.Tid || (recipe != null && wk.TargetTid == recipe.Tid)))) return true;
			}
			return false;
		}

		public int GetQuestClearCount(string tid)
		{
			CAUO_Quest_Clear qc;
			return tid != null && quest_clear.TryGetValue(tid, out qc) ? qc.count_clear : 0;
		}
	}
}
