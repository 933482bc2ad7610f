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

		/// <summary>
		/// The haven on screen: the one JO_DATA_USER names, else the first haven seen.
		/// </summary>
		public long view_haven_Id { get; private set; }

		public CAHaven view_haven
		{
			get { return GetHaven(view_haven_Id); }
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
			view_haven_Id = 0;
		}

		/// <summary>
		/// Applies one server reply, a JObject of blocks keyed by PACKET_CODE names; other keys
		/// and other tokens are ignored. The user's blocks are applied first, in their order. The
		/// haven blocks then go to the haven the JO_DATA_HAVEN block names, else to the view
		/// haven; a haven seen the first time is made (and becomes the view haven when there is
		/// none). Then the havens rebuild their links (every haven when acts or transports
		/// changed, else the one the reply touched), and the events are dispatched on the user, in
		/// the order they were recorded.
		/// </summary>
		public void ParseServerData(JToken jt)
		{
			JObject jo = jt as JObject;
			if(jo == null) return;

			List<GEvent> evt_record = new List<GEvent>();
			bool bOperate = false;
			bool bHavenBlock = false;

			foreach(KeyValuePair<string, JToken> kvp in jo)
			{
				CONSTANT.PACKET_CODE pc = CONSTANT.GetPacketCode(kvp.Key);
				JArray ja = kvp.Value as JArray;
				switch(pc)
				{
				case CONSTANT.PACKET_CODE.JO_DATA_USER:
					RefreshBasicInfo(kvp.Value as JObject, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_HOI_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_HOI_REFRESH:
					MergeList(HOIs, ja, pc == CONSTANT.PACKET_CODE.JA_DATA_HOI_REFRESH, CAUO_HOI.New, "OnHOIChangeList", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_ITEM_USER_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_ITEM_USER_REFRESH:
					MergeList(items_user, ja, pc == CONSTANT.PACKET_CODE.JA_DATA_ITEM_USER_REFRESH, CAUO_Item.NewWith, "OnItemUserChangeList", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_QUEST_CLEAR_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_QUEST_CLEAR_REFRESH:
					MergeByTid(quest_clear, ja, pc == CONSTANT.PACKET_CODE.JA_DATA_QUEST_CLEAR_REFRESH, (qc, jr) => qc.SetFromServerJS(jr), "OnQuestClearChangeList", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_RESEARCH_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_RESEARCH_REFRESH:
					MergeByTid(research, ja, pc == CONSTANT.PACKET_CODE.JA_DATA_RESEARCH_REFRESH, (rs, jr) => rs.SetFromServerJS(jr), "OnResearchChangeList", evt_record);
					break;

				// The values are the user, not a haven, so every haven takes them as its own.
				case CONSTANT.PACKET_CODE.JA_DATA_OP_ACTING_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_OP_ACTING_REFRESH:
					bOperate |= MergeOps(op_actings, ja, pc == CONSTANT.PACKET_CODE.JA_DATA_OP_ACTING_REFRESH, "OnOperateActingChangeList", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_OP_TRANSPORT_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_OP_TRANSPORT_REFRESH:
					bOperate |= MergeOps(op_transports, ja, pc == CONSTANT.PACKET_CODE.JA_DATA_OP_TRANSPORT_REFRESH, "OnOperateTransportChangeList", evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_HAVEN_QUEST_REFRESH:
					if(ja != null) ServerData.CASD_Quest.ParseList(ja);
					break;

				default:
					if(__haven_codes.Contains(pc) && kvp.Value.Type != JTokenType.Null) bHavenBlock = true;
					break;
				}
			}

			CAHaven hv = null;
			if(bHavenBlock)
			{
				long l_Id = GJSConvert.To<long>(jo, CONSTANT.PACKET_CODE.JO_DATA_HAVEN + ".Id", '.');
				hv = GetHavenOrNew(l_Id > 0 ? l_Id : view_haven_Id);
				if(hv != null) hv.ParseServerData(jo, evt_record);
			}

			// A user-level act or transport can involve any haven's ships and agents.
			if(bOperate) havens.ForEach(hv_complete => hv_complete.OnCompleteParseServerData(evt_record));
			else if(hv != null) hv.OnCompleteParseServerData(evt_record);

			foreach(GEvent evt in evt_record)
			{
				dispatchEvent(evt);
			}
		}

		/// <summary>
		/// JO_DATA_USER: {Sphere, FamePoint, TimePoint, ChanllengePoint, MaxBuildConstruct,
		/// MaxBuildMedical, tier, QuestFlag, AgentTid, view_haven_Id}; a missing member keeps its
		/// value.
		/// </summary>
		private void RefreshBasicInfo(JObject jo, List<GEvent> evt_record)
		{
			if(jo == null) return;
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
			if(CAServerJS.Read(ref l_view, jo, "view_haven_Id") && l_view > 0) view_haven_Id = l_view;
			CAEvent.Add(evt_record, new GEvent<CAUser>("OnUserUpdateBaseInfo", this));
		}

		/// <summary>
		/// Merges rows by Id as the haven lists do (a refresh empties the list first): IsDeleted
		/// removes, an unknown Id is made from its Tid (dropped when the Tid is unknown), a known
		/// one is updated. Records evt_type with the user.
		/// </summary>
		private void MergeList<T>(List<T> list, JArray ja, bool refresh, Func<string, T> factory, string evt_type, List<GEvent> evt_record) where T : CAUO
		{
			if(ja == null) return;
			if(refresh) list.Clear();
			foreach(JToken jr in ja)
			{
				long Id = GJSConvert.To<long>(jr, "Id", ' ');
				if(Id <= 0) continue;
				T uo = list.Find(obj => obj.Id == Id);
				if(GJSConvert.To<bool>(jr, "IsDeleted", ' '))
				{
					list.Remove(uo);
					continue;
				}
				if(uo == null)
				{
					uo = factory(GJSConvert.To<string>(jr, "Tid", ' '));
					if(uo != null) list.Add(uo);
				}
				if(uo != null) uo.SetFromServerJS(jr, evt_record);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>(evt_type, this));
		}

		/// <summary>
		/// As MergeList, for the acts and transports; true when ja was applied.
		/// </summary>
		private bool MergeOps<T>(List<T> list, JArray ja, bool refresh, string evt_type, List<GEvent> evt_record) where T : CAOP_Crew, new()
		{
			if(ja == null) return false;
			if(refresh) list.Clear();
			foreach(JToken jr in ja)
			{
				long Id = GJSConvert.To<long>(jr, "Id", ' ');
				if(Id <= 0) continue;
				T op = list.Find(obj => obj.Id == Id);
				if(GJSConvert.To<bool>(jr, "IsDeleted", ' '))
				{
					list.Remove(op);
					continue;
				}
				if(op == null)
				{
					op = new T();
					list.Add(op);
				}
				op.SetFromServerJS(jr);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>(evt_type, this));
			return true;
		}

		/// <summary>
		/// Rows {Tid, IsDeleted, ...} merged by Tid into dic; a new Tid gets a new T, and set
		/// merges the row.
		/// </summary>
		private void MergeByTid<T>(Dic<string, T> dic, JArray ja, bool refresh, Action<T, JToken> set, string evt_type, List<GEvent> evt_record) where T : new()
		{
			if(ja == null) return;
			if(refresh) dic.Clear();
			foreach(JToken jr in ja)
			{
				string tid = GJSConvert.To<string>(jr, "Tid", ' ');
				if(string.IsNullOrEmpty(tid)) continue;
				if(GJSConvert.To<bool>(jr, "IsDeleted", ' '))
				{
					dic.Remove(tid);
					continue;
				}
				T row;
				if(dic.TryGetValue(tid, out row) == false)
				{
					row = new T();
					dic.Add(tid, row);
				}
				set(row, jr);
			}
			CAEvent.Add(evt_record, new GEvent<CAUser>(evt_type, this));
		}

		private CAHaven GetHavenOrNew(long l_Id)
		{
			if(l_Id <= 0) return null;
			CAHaven hv = GetHaven(l_Id);
			if(hv != null) return hv;
			hv = new CAHaven(this, l_Id);
			havens.Add(hv);
			if(view_haven_Id <= 0) view_haven_Id = l_Id;
			return hv;
		}

		public CAHaven GetHaven(long l_Id_Haven)
		{
			return havens.Find(hv => hv.Id == l_Id_Haven);
		}

		public CAUO_Agent GetAgent(long l_id_agent, long l_id_haven)
		{
			return InHaven(l_id_haven, hv => hv.GetAgent(l_id_agent));
		}

		public CAUO_Gladia GetGladia(long l_id_gladia, long l_id_haven)
		{
			return InHaven(l_id_haven, hv => hv.GetGladia(l_id_gladia));
		}

		public CAUO_Ship GetShip(long l_id_ship, long l_id_haven)
		{
			return InHaven(l_id_haven, hv => hv.GetShip(l_id_ship));
		}

		public CAUO_Building GetBuilding(long l_id_build, long l_id_haven)
		{
			return InHaven(l_id_haven, hv => hv.GetBuilding(l_id_build));
		}

		/// <summary>
		/// An item of that haven, else an account-wide item of that Id.
		/// </summary>
		public CAUO_Item GetItem(long l_id_item, long l_id_haven)
		{
			CAUO_Item it = InHaven(l_id_haven, hv => hv.GetItem(l_id_item));
			return it != null ? it : items_user.Find(obj => obj.Id == l_id_item);
		}

		private T InHaven<T>(long l_id_haven, Func<CAHaven, T> get) where T : class
		{
			CAHaven hv = GetHaven(l_id_haven);
			return hv == null ? null : get(hv);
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
		/// a new-build work for the recipe.
		/// </summary>
		public bool GetHasWonder(CACFG_Building cfg, CACFG_Create recipe)
		{
			return havens.Exists(hv => hv.buildings.Exists(bd => bd.TgroupString == cfg.TgroupString) ||
			                     hv.op_works.Exists(wk => wk.type_simple == CAOP_Work.TYPE.build_new && wk.TargetTid == recipe.Tid));
		}

		public int GetQuestClearCount(string tid)
		{
			CAUO_Quest_Clear qc;
			return tid != null && quest_clear.TryGetValue(tid, out qc) ? qc.count_clear : 0;
		}
	}
}
