/*
 * Keeps the client-side state of one haven: stored amounts and limits, shield dates, and lists of
 * the agents, gladias, buildings, cocoons, items, ships, works, invasions and messages it holds.
 * ParseServerData walks a server JSON object key by key, maps each key to a packet code and hands
 * it to a refresh or merge routine. These routines change the lists in place and append GEvents to
 * the caller's evt_record instead of firing them. OnCompleteParseServerData then reads that same
 * record to rebuild derived links, such as building works, work stop flags and ship and agent
 * acting, so it has to run after parsing for those fields to be current. The rest are queries and
 * checks: counting owned things by tid, testing prices and conditions, and grading recipes with
 * ExcuteStatus.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Linq;
using Zenbenia.Util;
using Zenbenia.Unity;
using Zenbenia.Json;
using CaGameLib;
using CA.ServerData;
using CA.UI;

namespace CA
{
	public class CAHaven : CAHavenSimple
	{
		/// <summary>
		/// Pairs a create config with the ExcuteStatus computed for it; the constructor only stores
		/// both references.
		/// </summary>
		public class WorkCheckedCreate
		{
			public CACFG_Create config;
			public CAHaven.ExcuteStatus status;
			public WorkCheckedCreate(CACFG_Create cfg, CAHaven.ExcuteStatus es)
			{
				config = cfg;
				status = es;
			}
		}

		/// <summary>
		/// Pairs a building with an ExcuteStatus; the constructor only stores both references.
		/// </summary>
		public class WorkUpgradeCheckedBuild
		{
			public CAUO_Building build;
			public CAHaven.ExcuteStatus status;
			public WorkUpgradeCheckedBuild(CAUO_Building bd, CAHaven.ExcuteStatus es)
			{
				build = bd;
				status = es;
			}
		}

		/// <summary>
		/// CheckCreation returns the first stage that fails, checking in the order view, max count,
		/// condition, price, then worker. CheckBuildUpgradable ranks these values by its own order,
		/// S1 &lt; S3 &lt; S4 &lt; S2 &lt; S5 &lt; S6, not by their numbers.
		/// </summary>
		public enum ExcuteStatus
		{
			S1_NO_VIEW = 1,
			S2_LIMIT_MAX_COUNT = 2,
			S3_VIEW_BUT_CANNOT_DO = 3,
			S4_DO_BUT_NO_HAVE_PRICE = 4,
			S5_EXCUTE_BUT_NO_WORKER = 5,
			S6_EXCUTEABLE = 6
		}

		/// <summary>
		/// Incremented at the end of every RefreshBasicInfo call; it is still zero during the first
		/// call.
		/// </summary>
		private int _count_update_basic_data;

		/// <summary>
		/// Stay true until the server sends a non-null date. While a flag is true, the
		/// isDisableNuetral properties ignore the matching DateTime field.
		/// </summary>
		public bool isNull_ShieldExpireDt = true;
		public bool isNull_ShieldDisableDt = true;

		public readonly CAUser user;

		public const int ALTITUDE_WARNING = 50000;
		public const int ALTITUDE_ALERT = 40000;

		/// <summary>
		/// Hours threshold compared against the remaining shield time in isDisableNuetralByShield.
		/// </summary>
		public const int NUETRAL_LIMIT_HOUR = 24;

		public long Turn;
		/// <summary>
		/// NextTurnDt is UpdateDt plus this many minutes: an UpdateDt of 10:00 gives a NextTurnDt
		/// of 10:03.
		/// </summary>
		public const int MIN_PER_TURN = 3;
		/// <summary>
		/// Set only at the end of RefreshStorage, from the amounts held at that moment.
		/// </summary>
		private long _weight;
		public long Nyang;
		public long Food;

		/// <summary>
		/// rsc holds the refined amounts read from Resource.Refined and rsc_Raw the raw ones from
		/// Resource.Raw. rsc_refine_per_turn is read from the separate Refining token.
		/// </summary>
		public CAResourceSet rsc = new CAResourceSet();
		public CAResourceSet rsc_Raw = new CAResourceSet();
		public CAResourceSet rsc_refine_per_turn = new CAResourceSet();

		/// <summary>
		/// Filled by position from the storage Total array: index 0 to limit_nyang, 1 to
		/// limit_food, 2 to limit_rsc, 3 to limit_rscRaw, 4 to Food_using_per_10_turn.
		/// </summary>
		public long limit_nyang;
		public long limit_food;
		public long limit_rsc;
		public long limit_rscRaw;
		public long Food_using_per_10_turn;

		/// <summary>
		/// Filled by position from the storage Limit array, in field order: index 0 to limit_agent
		/// through index 4 to limit_weight.
		/// </summary>
		public int limit_agent;
		public int limit_cocoon;
		public int limit_ship;
		public long limit_item;
		public long limit_weight;

		/// <summary>
		/// CheckQuestStart compares this against a quest's altitude bounds.
		/// </summary>
		public int Altitude;
		public DateTime UpdateDt;
		public DateTime NextTurnDt;
		public DateTime ShieldExpireDt;
		public DateTime ShieldDisableDt;

		/// <summary>
		/// Rebuilt from the storage packet's Exists integer. is_shop_exist reads flag 1 and
		/// is_raid_exist reads flag 2. Dispose sets it to null.
		/// </summary>
		private GBitFlagByValue _Exists = new GBitFlagByValue(0);

		/// <summary>
		/// Replaced by a freshly parsed report on each spy packet, and set to null by RemoveReport
		/// and Dispose.
		/// </summary>
		private CAHavenReport _report;

		public const double WARNING_RATE_WEIGHT = 0.8;
		public const int WARNING_COUNT_STORAGE = 6;
		public const int WARNING_COUNT_AGENT = 3;
		public const double WARNING_RATE_NYANG = 0.8;
		public const double WARNING_RATE_FOOD = 0.8;
		public const double WARNING_RATE_COCOON = 0.8;
		public const double WARNING_RATE_RSC = 0.8;
		public const double WARNING_RATE_RSC_RAW = 0.8;
		public const double WARNING_RATE_MEDICAL = 2d;

		/// <summary>
		/// Each list is changed by its RefreshList_ method. Every object created there gets
		/// Id_Haven set to this haven's Id.
		/// </summary>
		public List<CAUO_Agent> agents = new List<CAUO_Agent>();
		public List<CAUO_Gladia> gladias = new List<CAUO_Gladia>();
		public List<CAUO_Building> buildings = new List<CAUO_Building>();
		public List<CAUO_Cocoon> cocoons = new List<CAUO_Cocoon>();
		public List<CAUO_Item> items = new List<CAUO_Item>();
		public List<CAUO_Ship> ships = new List<CAUO_Ship>();

		/// <summary>
		/// Built from a plain array of agent ids. Ids of zero or less are skipped.
		/// </summary>
		public List<CAOP_AgentMedicalQueue> op_agent_medical_queue = new List<CAOP_AgentMedicalQueue>();
		public List<CAOP_Work> op_works = new List<CAOP_Work>();

		public List<CASD_Invasion> invasions = new List<CASD_Invasion>();
		public List<CASD_InvasionPenalty> invasion_penalties = new List<CASD_InvasionPenalty>();

		public List<CASD_Disaster> disasters = new List<CASD_Disaster>();

		public List<CASD_HavenMsgServer> msgs_server = new List<CASD_HavenMsgServer>();
		public List<CASD_HavenMsgClient> msgs_client = new List<CASD_HavenMsgClient>();

		public List<CASD_ManagerActivity> manager_activity = new List<CASD_ManagerActivity>();

		/// <summary>
		/// user may be null. Sphere, UserAgentTid, GetPoint and the ownership checks fall back to
		/// zero, false or the base value when it is.
		/// </summary>
		public CAHaven(CAUser cau, long l_Id)
			: base()
		{
			user = cau;
			this._Id = l_Id;
		}

		/// <summary>
		/// Read-only view of _weight. It only changes when RefreshStorage runs.
		/// </summary>
		public long weight { get { return _weight; } }

		/// <summary>
		/// Sum of config.Size squared over all buildings, recomputed after each building list
		/// update. Two buildings of size 2 and 3 give 4 + 9 = 13.
		/// </summary>
		public int usedGround { get; private set; }

		public long Sphere
		{
			get { return user == null ? 0 : user.Sphere; }
		}

		/// <summary>
		/// Gladias share the agent limit; there is no separate gladia limit field.
		/// </summary>
		public int limit_gladia
		{
			get { return limit_agent; }
		}

		/// <summary>
		/// True when either the attack-based block or the shield-based block applies.
		/// </summary>
		public bool isDisableNuetral
		{
			get
			{
				return this.isDisableNuetralByAttack || this.isDisableNuetralByShield;
			}
		}

		/// <summary>
		/// Stays false until a ShieldDisableDt has been received. After that it is true only while
		/// that date is later than the current server time.
		/// </summary>
		public bool isDisableNuetralByAttack
		{
			get
			{
				if (this.isNull_ShieldDisableDt) return false;
				return this.ShieldDisableDt > CAPlay.server_time;
			}
		}

		public bool isDisableNuetralByShield
		{
			get
			{
				// Needs an active Shield from the base class and a known expiry date; without
				// either, the shield never blocks neutral.
				if (!this.Shield || this.isNull_ShieldExpireDt) return false;
				// Blocks neutral only while more than NUETRAL_LIMIT_HOUR hours of shield remain. For
				// example, a shield ending 30 hours from now gives true, and one ending in 10 hours
				// gives false.
				return (this.ShieldExpireDt - CAPlay.server_time).TotalHours > NUETRAL_LIMIT_HOUR;
			}
		}

		/// <summary>
		/// These four read the refined set rsc. Raw amounts are read through rsc_Raw directly, as
		/// GetPoint does.
		/// </summary>
		public long rsc_A
		{
			get { return rsc.A; }
		}

		public long rsc_B
		{
			get { return rsc.B; }
		}

		public long rsc_C
		{
			get { return rsc.C; }
		}

		public long rsc_D
		{
			get { return rsc.D; }
		}

		/// <summary>
		/// Both flags come from the _Exists value set in the storage packet and keep their last
		/// value when a packet omits Exists.
		/// </summary>
		public bool is_raid_exist
		{
			get { return _Exists.Get(2); }
		}

		public bool is_shop_exist
		{
			get { return _Exists.Get(1); }
		}

		/// <summary>
		/// Counts only invasions whose ExpireDt is still after server time. Expired entries stay in
		/// the list until a delete or refresh packet removes them, so the list may be non-empty
		/// while this is false.
		/// </summary>
		public bool hasInvasion
		{
			get
			{
				DateTime dt = CAPlay.server_time;
				return invasions.Count(iv => dt < iv.ExpireDt)>0;
			}
		}

		public bool hasInvasionPenalty
		{
			get {return this.invasion_penalties.Count > 0; }
		}

		/// <summary>
		/// Unlike the parse paths, which queue events in evt_record, this dispatches
		/// OnInvasionPenaltyChangeList at once through CAPlay.user.
		/// </summary>
		public void RemoveInvasionPenalty()
		{
			if (this.invasion_penalties == null) return;
			this.invasion_penalties.Clear();
			CAPlay.user.dispatchEvent(new GEvent<CAHaven>("OnInvasionPenaltyChangeList", this));
		}

		public CAHavenReport report
		{
			get { return _report; }
		}

		/// <summary>
		/// Dispatches OnHavenUpdateReport at once, but only if a report existed; a second call does
		/// nothing.
		/// </summary>
		public void RemoveReport()
		{
			if (_report == null) return;
			_report = null;
			CAPlay.user.dispatchEvent(new GEvent<CAHaven>("OnHavenUpdateReport", this));
		}

		/// <summary>
		/// Checks for null because Dispose sets disasters to null.
		/// </summary>
		public bool HasDisaster {
			get {return this.disasters!=null && this.disasters.Count > 0; }
		}

		/// <summary>
		/// Raises no event; listeners are not told the list emptied.
		/// </summary>
		public void ClearDisasters()
		{
			if (this.disasters != null)
				this.disasters.Clear();
		}

		/// <summary>
		/// Prefers the live user's AgentTid and falls back to the base class field when no user is
		/// attached.
		/// </summary>
		public override string UserAgentTid
		{
			get { return user != null ? user.AgentTid : _UserAgentTid; }
		}

		/// <summary>
		/// Each list is cleared before its reference is dropped, so any other holder of the same
		/// list object also sees it empty. After this, lists and resource sets are null and methods
		/// that iterate them can no longer run.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if(this.manager_activity != null) this.manager_activity.Clear();
			this.manager_activity = null;

			if(this.msgs_client != null) this.msgs_client.Clear();
			this.msgs_client = null;

			if(this.msgs_server != null) this.msgs_server.Clear();
			this.msgs_server = null;

			if(this.disasters != null) this.disasters.Clear();
			this.disasters = null;

			this._report = null;
			if(this.invasion_penalties != null) this.invasion_penalties.Clear();
			this.invasion_penalties = null;

			if(this.invasions != null) this.invasions.Clear();
			this.invasions = null;

			if(this.op_works != null) this.op_works.Clear();
			this.op_works = null;

			if(this.op_agent_medical_queue != null) this.op_agent_medical_queue.Clear();
			this.op_agent_medical_queue = null;

			if(this.ships != null) this.ships.Clear();
			this.ships = null;

			if(this.items != null) this.items.Clear();
			this.items = null;

			if(this.cocoons != null) this.cocoons.Clear();
			this.cocoons = null;

			if(this.buildings != null) this.buildings.Clear();
			this.buildings = null;

			if(this.agents != null) this.agents.Clear();
			this.agents = null;

			this._Exists = null;

			this.rsc = null;
			this.rsc_Raw = null;
			this.rsc_refine_per_turn = null;
		}

		/// <summary>
		/// Each key is mapped to a packet code. Null values, unknown codes and values of the wrong
		/// JSON type are skipped without error. For each list, a REFRESH code clears the list and
		/// then goes through the same merge routine as MODIFY, so REFRESH replaces the whole list
		/// and MODIFY merges into it. Keys are handled in the object's own order, and all events go
		/// into evt_record.
		/// </summary>
		public void ParseServerData(JObject jo, List<GEvent> evt_record)
		{
			foreach(KeyValuePair<string, JToken> kvp in jo)
			{
				JToken jv = kvp.Value;
				if(jv == null || jv.Type == JTokenType.Null) continue;

				CONSTANT.PACKET_CODE pc = CONSTANT.GetPacketCode(kvp.Key);
				switch(pc)
				{
				// Base fields, shield dates and the shield warning message are all handled in
				// RefreshBasicInfo.
				case CONSTANT.PACKET_CODE.JO_DATA_HAVEN:
					if(jv.Type != JTokenType.Object) break;
					RefreshBasicInfo((JObject)jv, evt_record);
					break;

				// The REFRESH clear runs before the merge so that any agent missing from the new
				// array is dropped.
				case CONSTANT.PACKET_CODE.JA_DATA_AGENT_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_AGENT_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_AGENT_REFRESH) agents.Clear();
					RefreshList_Agent((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_BUILD_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_BUILD_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_BUILD_REFRESH) buildings.Clear();
					RefreshList_Building((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_COCOON_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_COCOON_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_COCOON_REFRESH) cocoons.Clear();
					RefreshList_Cocoon((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_GLADIA_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_GLADIA_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_GLADIA_REFRESH) gladias.Clear();
					RefreshList_Gladia((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_ITEM_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_ITEM_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_ITEM_REFRESH) items.Clear();
					RefreshList_Item((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_SHIP_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_SHIP_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_SHIP_REFRESH) ships.Clear();
					RefreshList_Ship((JArray)jv, evt_record);
					break;

				// Exists is read here rather than in RefreshStorage. i_exists starts from the
				// current flags, so a packet without Exists leaves them unchanged. When Exists is
				// present, both the raid and shop events are queued even if the value did not
				// change.
				case CONSTANT.PACKET_CODE.JO_DATA_STORAGE:
					if(jv.Type != JTokenType.Object) break;
					JObject jor = (JObject)jv;
					RefreshStorage(jor, evt_record);

					int i_exists = _Exists == null ? 0 : _Exists.value;
					if(GJSConvert.To(ref i_exists, jor, "Exists"))
					{	
						_Exists = new GBitFlagByValue(i_exists);
						CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateRaidExist", this));
						CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateShopExist", this));
					}

					CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateStorage", this));
					break;

				// Each spy packet builds a new report, discarding the previous one instead of
				// merging.
				case CONSTANT.PACKET_CODE.JO_DATA_SPY:
					if(jv.Type != JTokenType.Object) break;
					JObject jos = (JObject)jv;
					_report = new CAHavenReport();
					_report.Parse(jos);
					CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateReport", this));
					break;

				// REFRESH clears the queue first. MODIFY appends the listed ids to the entries
				// already there. The queue event is queued even when the array held no usable id.
				case CONSTANT.PACKET_CODE.JA_DATA_OP_AGENT_MEDICAL_QUEUE_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_OP_AGENT_MEDICAL_QUEUE_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					JArray jao = (JArray)jv;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_OP_AGENT_MEDICAL_QUEUE_REFRESH) op_agent_medical_queue.Clear();
					long[] id_agentS = GJSConvert.ToInt64Array(jao);
					for(int i = 0; i < id_agentS.Length; ++i)
					{
						if(id_agentS[i] > 0)
						{
							op_agent_medical_queue.Add(new CAOP_AgentMedicalQueue(this.Id, id_agentS[i]));
						}
					}
					CAEvent.Add(evt_record, new GEvent<CAHaven>("OnOperateUpdateAgentMedicalQueue", this));

					break;
					
				// Works are merged like the object lists. OnCompleteParseServerData later uses the
				// OnOperateWorkChangeList event to recompute building works and stop flags.
				case CONSTANT.PACKET_CODE.JA_DATA_OP_WORK_MODIFY:
				case CONSTANT.PACKET_CODE.JA_DATA_OP_WORK_REFRESH:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_OP_WORK_REFRESH) op_works.Clear();
					RefreshList_Work((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_INVASION_REFRESH:
				case CONSTANT.PACKET_CODE.JA_DATA_INVASION_MODIFY:
					if(jv.Type != JTokenType.Array) break;
					if(pc == CONSTANT.PACKET_CODE.JA_DATA_INVASION_REFRESH) invasions.Clear();
					RefreshList_Invasion((JArray)jv, evt_record);
					break;
					
				// Penalties are only ever added here; they are removed by RemoveInvasionPenalty or
				// Dispose.
				case CONSTANT.PACKET_CODE.JO_DATA_INVASION_PANEALTY:
					if(jv.Type != JTokenType.Object) break;
					AddList_InvasionPanalty((JObject)jv, evt_record);
					break;
					
				// Disasters from every packet are appended; only ClearDisasters empties the list.
				case CONSTANT.PACKET_CODE.JA_DATA_DISASTER:
					if(jv.Type != JTokenType.Array) break;
					AddList_Disaster((JArray)jv, evt_record);
					break;

				// Server messages are replaced as a whole; see RefreshList_HavenMsg.
				case CONSTANT.PACKET_CODE.JA_DATA_USER_MSG:
					if(jv.Type != JTokenType.Array) break;
					RefreshList_HavenMsg((JArray)jv, evt_record);
					break;

				case CONSTANT.PACKET_CODE.JA_DATA_MANAGER_ACTIVITY_LIST:
					if(jv.Type != JTokenType.Array) break;
					RefreshList_ManagerActivity((JArray)jv, evt_record);
					break;
				}
			}
		}

		/// <summary>
		/// Turn is read and OnHavenUpdateTurn is queued on every call, even when the packet has no
		/// Turn. The other groups each queue their own event only when their keys are present.
		/// </summary>
		public void RefreshStorage(JObject jo, List<GEvent> evt_record)
		{
			GJSConvert.To(ref Turn, jo, "Turn", true);
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateTurn", this));

			bool bb = false;
			// The conversion is written before "|| bb" so that it always runs; with the order
			// reversed, short-circuiting would skip reading Food once Nyang had set bb.
			bb = GJSConvert.To(ref Nyang, jo, "Nyang") || bb;
			bb = GJSConvert.To(ref Food, jo, "Food") || bb;

			// Raw and Refined are parsed on their own, so a packet may update only one of the two
			// sets.
			JObject jo_rsc = GJSConvert.GetObject(jo, "Resource");
			if(jo_rsc != null)
			{
				JToken rscRaw = GJSConvert.GetToken(jo_rsc, "Raw");
				if(rscRaw != null)
				{
					rsc_Raw.ParseJson(rscRaw);
					bb = true;
				}

				JToken rscRefined = GJSConvert.GetToken(jo_rsc, "Refined");
				if(rscRefined != null)
				{
					rsc.ParseJson(rscRefined);
					bb = true;
				}
			}

			if(bb)
				CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateStorageHold", this));

			JToken jt_refine = GJSConvert.GetToken(jo, "Refining");
			if(jt_refine != null)
			{
				rsc_refine_per_turn.ParseJson(jt_refine);
				CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateStorageRefine", this));
			}

			// Shorter arrays leave the later limits unchanged. For example, [100, 200] sets
			// limit_nyang to 100 and limit_food to 200 and keeps the old limit_rsc, limit_rscRaw
			// and Food_using_per_10_turn.
			JArray ja_total = GJSConvert.GetArray(jo, "Total");
			if(ja_total != null)
			{
				if(ja_total.Count > 0) limit_nyang = GJSConvert.ToInt64(ja_total[0]);
				if(ja_total.Count > 1) limit_food = GJSConvert.ToInt64(ja_total[1]);
				if(ja_total.Count > 2) limit_rsc = GJSConvert.ToInt64(ja_total[2]);
				if(ja_total.Count > 3) limit_rscRaw = GJSConvert.ToInt64(ja_total[3]);
				if(ja_total.Count > 4) Food_using_per_10_turn = GJSConvert.ToInt64(ja_total[4]);
			}

			JArray ja_limit = GJSConvert.GetArray(jo, "Limit");
			if(ja_limit != null)
			{
				if(ja_limit.Count > 0) limit_agent = GJSConvert.ToInt32(ja_limit[0]);
				if(ja_limit.Count > 1) limit_cocoon = GJSConvert.ToInt32(ja_limit[1]);
				if(ja_limit.Count > 2) limit_ship = GJSConvert.ToInt32(ja_limit[2]);
				if(ja_limit.Count > 3) limit_item = GJSConvert.ToInt64(ja_limit[3]);
				if(ja_limit.Count > 4) limit_weight = GJSConvert.ToInt64(ja_limit[4]);
			}

			// One limit event covers both arrays and is queued when either is present.
			if(ja_total != null || ja_limit != null)
				CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateStorageLimit", this));

			GJSConvert.To(ref Altitude, jo, "Altitude");
			// NextTurnDt moves only when the server sends a different UpdateDt. Resending 10:00
			// keeps NextTurnDt at 10:03; a new 10:03 moves it to 10:06.
			if(GJSConvert.Has(jo, "UpdateDt"))
			{
				DateTime ndt = CAPlay.ParseServerTime(GJSConvert.To<string>(jo, "UpdateDt"));
				if(UpdateDt.Equals(ndt) == false)
				{
					UpdateDt = ndt;
					NextTurnDt = UpdateDt.AddMinutes(MIN_PER_TURN);
				}
			}
			// Uses the current fields even if this packet carried none of them. Nyang 100, Food
			// 50, raw sum 30 and refined sum 20 give a weight of 200.
			_weight = (Nyang + Food) + rsc_Raw.sum + rsc.sum;
		}

		/// <summary>
		/// The base Parse runs first so that base fields are current before the shield dates are
		/// read. Each date is read through CAPlay.SetDateTimeSet together with its isNull flag.
		/// </summary>
		protected void RefreshBasicInfo(JObject jo_haven, List<GEvent> evt_record)
		{
			if(jo_haven == null) return;
			Parse(jo_haven);

			bool bChanged = _count_update_basic_data <= 0;
			bChanged = CAPlay.SetDateTimeSet(ref this.isNull_ShieldExpireDt, ref this.ShieldExpireDt, jo_haven, "ShieldExpireDt") || bChanged;
			bChanged = CAPlay.SetDateTimeSet(ref this.isNull_ShieldDisableDt, ref this.ShieldDisableDt, jo_haven, "ShieldDisableDt") || bChanged;

			//공습 방어 체크
			if (CAPlayConst.isEnableWar && !this.isDisableNuetralByAttack && !this.isDisableNuetral)
			{
				// Find keeps at most one shield warning in msgs_client, however many basic-info
				// packets arrive. The message is added without queuing any event.
				var aww = this.msgs_client.Find(x=>x.msgType == CAUISimNotify.MsgType.WARNING_SHIELD_STATUS_OFF);
				if (aww == null)
				{
					aww = new CASD_HavenMsgClient();
					aww.msgType = CAUISimNotify.MsgType.WARNING_SHIELD_STATUS_OFF;
					aww.Title = CAText.Get ("TOPMENU_MSG_NEED_CHECK_SHIELD");
					aww.Text = CAText.Get ("TOPMENU_HELP_NEED_CHECK_SHIELD");
					this.msgs_client.Add (aww);
				}
			}

			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenUpdateBaseInfo", this));
			_count_update_basic_data++;
		}
		
		/// <summary>
		/// Uses the merge pattern shared by the list routines: entries with Id zero or less are
		/// skipped, a delete for an unknown id is ignored, and unknown ids create an object through
		/// CAUO_Agent.New(Tid). An empty array returns before any event is queued.
		/// </summary>
		private void RefreshList_Agent(JArray arr, List<GEvent> evt_record)
		{
			int i = arr.Count;
			if(i <= 0) return;

			int j=0;
			while(j<i)
			{
				JToken jt = arr[j++];
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;

				bool isDel = GJSConvert.To<bool>(jt, "IsDeleted", ' ');
				CAUO_Agent uo = agents.Find(obj => obj.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						agents.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAUO_Agent>("OnAgentRemove", uo));
					}
				}
				else
				{
					if(uo == null)
					{
						string s_tid = GJSConvert.To<string>(jt, "Tid", ' ');
						// If the factory gives null for the Tid, the entry is dropped silently and
						// no add event is queued.
						uo = CAUO_Agent.New(s_tid);
						if(uo != null)
						{
							// Id_Haven is set and the agent is added to the list before
							// SetFromServerJS runs, so the object is already in agents while its
							// own data is applied.
							uo.Id_Haven = this.Id;

							agents.Add(uo);
							uo.SetFromServerJS(jt, evt_record);

							CAEvent.Add(evt_record, new GEvent<CAUO_Agent>("OnAgentAdd", uo));
						}
					}
					else
					{
						uo.SetFromServerJS(jt, evt_record);
						CAEvent.Add(evt_record, new GEvent<CAUO_Agent>("OnAgentUpdate", uo));
					}
				}
			}
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnAgentChangeList", this));
		}
		
		/// <summary>
		/// Entries that are not JSON objects are skipped. Unlike the other lists, there is no check
		/// here for Id zero or less before the lookup through GetBuilding.
		/// </summary>
		private void RefreshList_Building(JArray arr, List<GEvent> evt_record)
		{
			int i = arr.Count;
			if(i <= 0) return;
			
			int j=0;
			while(j<i)
			{
				JToken jt = arr[j++];
				JObject jo = jt.Type == JTokenType.Object ? (JObject)jt : null;
				if(jo == null) continue;
				
				long l_Id = GJSConvert.To<long>(jo, "Id", ' ');

				bool isDel = GJSConvert.To<bool>(jo, "IsDeleted", ' ');
				CAUO_Building uo = GetBuilding(l_Id);
				if(isDel)
				{
					if(uo != null)
					{
						buildings.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAUO_Building>("OnBuildRemove", uo));
					}
				}
				else
				{
					if(uo == null)
					{
						string s_tid = GJSConvert.To<string>(jo, "Tid", ' ');
						uo = CAUO_Building.New(s_tid);
						if(uo != null)
						{
							uo.Id_Haven = this.Id;

							buildings.Add(uo);
							uo.SetFromServerJS(jo, evt_record);
							CAEvent.Add(evt_record, new GEvent<CAUO_Building>("OnBuildAdd", uo));
						}
					}
					else
					{
						uo.SetFromServerJS(jo, evt_record);
						CAEvent.Add(evt_record, new GEvent<CAUO_Building>("OnBuildUpdate", uo));
					}
				}
			}
			
			// Recomputed over the whole list after the merge, so deletions also lower the value;
			// see usedGround.
			usedGround = buildings.Sum(bd => bd.config.Size*bd.config.Size);

			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnBuildChangeList", this));
		}
		
		/// <summary>
		/// Same merge pattern as agents, with a check that each entry is a JSON object.
		/// </summary>
		private void RefreshList_Gladia(JArray arr, List<GEvent> evt_record)
		{
			int i = arr.Count;
			if(i <= 0) return;
			
			int j=0;
			while(j<i)
			{
				JToken jt = arr[j++];
				JObject jo = jt.Type == JTokenType.Object ? (JObject)jt : null;
				if(jo == null) continue;
				
				long Id = GJSConvert.To<long>(jo, "Id", ' ');
				if(Id <= 0) continue;

				bool isDel = GJSConvert.To<bool>(jo, "IsDeleted", ' ');
				CAUO_Gladia uo = gladias.Find(obj => obj.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						gladias.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAUO_Gladia>("OnGladiaRemove", uo));
					}
				}
				else
				{
					if(uo == null)
					{
						string s_tid = GJSConvert.To<string>(jo, "Tid", ' ');
						uo = CAUO_Gladia.New(s_tid);
						if(uo != null)
						{
							uo.Id_Haven = this.Id;

							gladias.Add(uo);
							uo.SetFromServerJS(jo, evt_record);

							CAEvent.Add(evt_record, new GEvent<CAUO_Gladia>("OnGladiaAdd", uo));
						}
					}
					else
					{
						uo.SetFromServerJS(jo, evt_record);
						CAEvent.Add(evt_record, new GEvent<CAUO_Gladia>("OnGladiaUpdate", uo));
					}
				}
			}

			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnGladiaChangeList", this));
		}

		/// <summary>
		/// Same merge pattern as gladias, using CAUO_Cocoon.New for unknown ids.
		/// </summary>
		private void RefreshList_Cocoon(JArray arr, List<GEvent> evt_record)
		{
			int i = arr.Count;
			if(i <= 0) return;
			
			int j=0;
			while(j<i)
			{
				JToken jt = arr[j++];
				JObject jo = jt.Type == JTokenType.Object ? (JObject)jt : null;
				if(jo == null) continue;
				
				long Id = GJSConvert.To<long>(jo, "Id", ' ');
				if(Id <= 0) continue;
				
				bool isDel = GJSConvert.To<bool>(jo, "IsDeleted", ' ');
				CAUO_Cocoon uo = cocoons.Find(obj => obj.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						cocoons.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAUO_Cocoon>("OnCocoonRemove", uo));
					}
				}
				else
				{
					if(uo == null)
					{
						string s_tid = GJSConvert.To<string>(jo, "Tid", ' ');
						uo = CAUO_Cocoon.New(s_tid);
						if(uo != null)
						{
							uo.Id_Haven = this.Id;

							cocoons.Add(uo);
							uo.SetFromServerJS(jo, evt_record);
							CAEvent.Add(evt_record, new GEvent<CAUO_Cocoon>("OnCocoonAdd", uo));
						}
					}
					else
					{
						uo.SetFromServerJS(jo, evt_record);
						CAEvent.Add(evt_record, new GEvent<CAUO_Cocoon>("OnCocoonUpdate", uo));
					}
				}
			}

			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnCocoonChangeList", this));
		}

		/// <summary>
		/// Same merge pattern. New items come from CAUO_Item.NewWith(Tid), and a null array returns
		/// at once.
		/// </summary>
		private void RefreshList_Item(JArray jar, List<GEvent> evt_record)
		{
			if(jar == null) return;
			int i = jar.Count;
			if(i <= 0) return;
			int j=0;
			while(j<i)
			{
				JToken jt = jar[j++];
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;

				bool isDel = GJSConvert.To<bool>(jt, "IsDeleted", ' ');
				CAUO_Item uo = items.Find(obj => obj.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						items.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAUO_Item>("OnItemRemove", uo));
					}
				}
				else
				{
					if(uo == null)
					{
						string s_tid = GJSConvert.To<string>(jt, "Tid", ' ');
						uo = CAUO_Item.NewWith(s_tid);
						if(uo != null)
						{
							uo.Id_Haven = this.Id;

							items.Add(uo);
							uo.SetFromServerJS(jt, evt_record);
							CAEvent.Add(evt_record, new GEvent<CAUO_Item>("OnItemAdd", uo));
						}
					}
					else
					{
						uo.SetFromServerJS(jt, evt_record);
						CAEvent.Add(evt_record, new GEvent<CAUO_Item>("OnItemUpdate", uo));
					}
				}
			}

			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnItemChangeList", this));
		}

		/// <summary>
		/// Same merge pattern as items, creating ships through CAUO_Ship.New.
		/// </summary>
		private void RefreshList_Ship(JArray jar, List<GEvent> evt_record)
		{
			if(jar == null) return;
			int i = jar.Count;
			if(i <= 0) return;
			int j=0;
			while(j<i)
			{
				JToken jt = jar[j++];
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;

				bool isDel = GJSConvert.To<bool>(jt, "IsDeleted", ' ');
				CAUO_Ship uo = ships.Find(obj => obj.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						ships.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAUO_Ship>("OnShipRemove", uo));
					}
				}
				else
				{
					if(uo == null)
					{
						string s_tid = GJSConvert.To<string>(jt, "Tid", ' ');
						uo = CAUO_Ship.New(s_tid);
						if(uo != null)
						{
							uo.Id_Haven = this.Id;

							ships.Add(uo);
							uo.SetFromServerJS(jt, evt_record);
							CAEvent.Add(evt_record, new GEvent<CAUO_Ship>("OnShipAdd", uo));
						}
					}
					else
					{
						uo.SetFromServerJS(jt, evt_record);
						CAEvent.Add(evt_record, new GEvent<CAUO_Ship>("OnShipUpdate", uo));
					}
				}
			}
			
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnShipChangeList", this));
		}


		/// <summary>
		/// Works are plain CAOP_Work objects with no Tid factory, so every non-deleted unknown id
		/// creates one.
		/// </summary>
		private void RefreshList_Work(JArray jar, List<GEvent> evt_record)
		{
			if(jar == null) return;
			
			int i = jar.Count;
			if(i <= 0) return;
			int j=0;
			while(j<i)
			{
				JToken jt = jar[j++];
				if(jt == null || jt.Type != JTokenType.Object) continue;
				
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;
				
				bool isDel = GJSConvert.To<bool>(jt, "IsDeleted", ' ');
				CAOP_Work uo = op_works.Find(ow => ow.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						// A deleted work first takes the server's final fields, so the
						// OnOperateWorkRemove event carries its last state.
						uo.SetFromServerJS((JObject)jt);
						op_works.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CAOP_Work>("OnOperateWorkRemove", uo));
					}
				}
				else
				{
					if(uo != null)
					{
						uo.SetFromServerJS((JObject)jt);
						CAEvent.Add(evt_record, new GEvent<CAOP_Work>("OnOperateWorkUpdate", uo));
					}
					else
					{
						uo = new CAOP_Work();
						uo.SetIdHaven(this.Id);
						uo.SetFromServerJS((JObject)jt);

						op_works.Add(uo);
						CAEvent.Add(evt_record, new GEvent<CAOP_Work>("OnOperateWorkAdd", uo));
					}
				}
			}
			
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnOperateWorkChangeList", this));
		}

		/// <summary>
		/// Same merge pattern as works. New invasions get Id_Haven set before their fields are
		/// parsed.
		/// </summary>
		private void RefreshList_Invasion(JArray jar, List<GEvent> evt_record)
		{
			if(jar == null) return;
			
			int i = jar.Count;
			if(i <= 0) return;
			int j=0;
			while(j<i)
			{
				JToken jt = jar[j++];
				if(jt == null || jt.Type != JTokenType.Object) continue;
				
				long Id = GJSConvert.To<long>(jt, "Id", ' ');
				if(Id <= 0) continue;
				
				bool isDel = GJSConvert.To<bool>(jt, "IsDeleted", ' ');
				CASD_Invasion uo = invasions.Find(oa => oa.Id == Id);
				if(isDel)
				{
					if(uo != null)
					{
						invasions.Remove(uo);
						CAEvent.Add(evt_record, new GEvent<CASD_Invasion>("OnInvasionRemove", uo));
					}
				}
				else
				{
					if(uo != null)
					{
						uo.SetFromServerJS((JObject)jt);
						CAEvent.Add(evt_record, new GEvent<CASD_Invasion>("OnInvasionUpdate", uo));
					}
					else
					{
						uo = new CASD_Invasion();
						uo.Id_Haven = this.Id;
						uo.SetFromServerJS((JObject)jt);

						invasions.Add(uo);
						CAEvent.Add(evt_record, new GEvent<CASD_Invasion>("OnInvasionAdd", uo));
					}
				}
			}
			
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnInvasionChangeList", this));
		}

		/// <summary>
		/// Keys are penalty ids in string form. A key that fails to parse, or parses to zero or
		/// less, is skipped. A penalty whose id is already listed keeps its old data because its
		/// value is not parsed again, and the event is queued only when something was added.
		/// </summary>
		private void AddList_InvasionPanalty(JObject jolist, List<GEvent> evt_record)
		{
			if(jolist == null) return;
			bool isAdd = false;
			foreach(KeyValuePair<string, JToken> kvp in jolist)
			{
				long l_Id = 0;
				long.TryParse(kvp.Key, out l_Id);
				if(l_Id <= 0) continue;
				CASD_InvasionPenalty p = this.invasion_penalties.Find(ip => ip.Id == l_Id);
				if (p != null) continue;
				p = new CASD_InvasionPenalty(l_Id, this.Id, kvp.Value);
				this.invasion_penalties.Add(p);
				isAdd = true;
			}

			if (isAdd)
			{
				CAEvent.Add(evt_record, new GEvent<CAHaven>("OnInvasionPenaltyChangeList", this));
			}
		}

		/// <summary>
		/// Every element becomes a new CASD_Disaster appended to the list, with no check against
		/// earlier entries.
		/// </summary>
		private void AddList_Disaster(JArray jarr, List<GEvent> event_record)
		{
			if(jarr == null || jarr.Count <= 0) return;
			for(int i=0, ii=jarr.Count; i<ii; ++i)
			{
				CASD_Disaster b = new CASD_Disaster(jarr[i]);
				this.disasters.Add(b);
			}
			CAEvent.Add(event_record, new GEvent<CAHaven>("OnDisasterChangeList", this));
		}

		/// <summary>
		/// The list is cleared before the empty check, so an empty or null array empties it without
		/// queuing an event.
		/// </summary>
		private void RefreshList_HavenMsg(JArray jarr, List<GEvent> evt_record)
		{
			this.msgs_server.Clear();
			
			if(jarr == null || jarr.Count <= 0) return;
			
			for(int i=0, ii=jarr.Count; i<ii; ++i)
			{
				CASD_HavenMsgServer m = new CASD_HavenMsgServer(jarr[i]);
				msgs_server.Add(m);
			}
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenMsgChangeList", this));
		}

		/// <summary>
		/// Same replace pattern as the server messages: cleared first, refilled, and an event only
		/// when the array held entries.
		/// </summary>
		private void RefreshList_ManagerActivity(JArray jarr, List<GEvent> evt_record)
		{
			this.manager_activity.Clear();
			
			if(jarr == null || jarr.Count <= 0) return;
			
			for(int i=0, ii=jarr.Count; i<ii; ++i)
			{
				CASD_ManagerActivity m = new CASD_ManagerActivity(jarr[i]);
				manager_activity.Add(m);
			}
			CAEvent.Add(evt_record, new GEvent<CAHaven>("OnHavenManagerActivityList", this));
		}

		/// <summary>
		/// Recomputes derived fields only for the kinds the record says have changed. Building
		/// works depend on works or buildings, work stop flags also on storage, ship links on ships
		/// and operation lists, and agent acting and transport on any ship link or on an agent or
		/// item list change.
		/// </summary>
		public void OnCompleteParseServerData(List<GEvent> evt_record)
		{
			if(this.GetHasEventType(evt_record, "OnOperateWorkChangeList") == true || this.GetHasEventType(evt_record, "OnBuildChangeList") == true)
			{
				int i = buildings.Count;
				while(i-->0)
				{
					CAUO_Building bd = buildings[i];
					// GetWorks gives null for buildings that are not workable, so works may be
					// null and not just empty.
					bd.works = GetWorks(bd);
				}
			}

			if(	this.GetHasEventType(evt_record, "OnHavenUpdateStorage") == true ||
			   this.GetHasEventType(evt_record, "OnOperateWorkChangeList") == true ||
			   this.GetHasEventType(evt_record, "OnBuildChangeList") == true
			   )
			{
				int i = op_works.Count;
				while(i-->0)
				{
					CAOP_Work wk = op_works[i];
					wk.isStop = GetWorkIsStop(wk);
				}
			}

			bool need_update_act = false;
			bool bShip = this.GetHasEventType(evt_record, "OnShipChangeList");
			// OnOperateActingChangeList and OnOperateTransportChangeList are never queued by this
			// class; they count only when another parser wrote them into the same record.
			bool need_update_ship_action = bShip || this.GetHasEventType(evt_record, "OnOperateActingChangeList");
			bool need_update_ship_work = bShip || this.GetHasEventType(evt_record, "OnOperateWorkChangeList");
			bool need_update_ship_trans = bShip || this.GetHasEventType(evt_record, "OnOperateTransportChangeList");
			if(need_update_ship_action || need_update_ship_work || need_update_ship_trans)
			{
				int i = ships.Count;
				while(i-->0)
				{
					CAUO_Ship sh = ships[i];
					if(need_update_ship_action == true)
					{
						sh.acting = user.GetActing(sh);
					}

					if(need_update_ship_work == true)
					{
						sh.upgrading = GetWorkUpgradeShip(sh);
					}

					if(need_update_ship_trans == true)
					{
						sh.transport = user.GetTransport(sh);
					}
				}
			}
			need_update_act = need_update_ship_action || need_update_ship_trans;

			if(this.GetHasEventType(evt_record, "OnAgentChangeList") == true || this.GetHasEventType(evt_record, "OnItemChangeList") == true)
			{
				int i = agents.Count;
				while(i-->0)
				{
					// Equipment or agent changes can alter stat totals, so the totals are cleared
					// and the agents' acting and transport are refreshed below as well.
					agents[i].ClearStatTotal();
				}
				need_update_act = true;
			}

			if(need_update_act == true)
			{
				int i = agents.Count;
				while(i-->0)
				{
					CAUO_Agent ag = agents[i];
					//ACTING
					ag.acting = user.GetActing(ag);
					ag.transport = user.GetTransport(ag);
				}
			}
		}

		/// <summary>
		/// An event matches when its type matches and its CAHaven value is either null or this
		/// haven. Events carrying a different haven are ignored, so one record can hold events for
		/// several havens.
		/// </summary>
		private bool GetHasEventType(List<GEvent> evt_record, string s_event_type)
		{
			return evt_record.FindIndex((GEvent evt) =>
															   {
				if(evt.type != s_event_type) return false;
				CAHaven hv = evt.GetValue<CAHaven>();
				return hv == null || hv == this;
			})>=0;
		}

		public int FloorTotal
		{
			// Size comes from the base class; a haven of Size 10 gives 100.
			get { return Size * Size; }
		}

		/// <summary>
		/// Sums config.SizeFloor, which is a different measure from usedGround, the sum of Size
		/// squared.
		/// </summary>
		public int FloorBuildUse
		{
			get { return buildings.Sum(d => d.config.SizeFloor); }
		}
		public int AgentMedicalSlotCount
		{
			// Sums SlotMedical over every hospital building, including busy or damaged ones.
			get { return GetBuilds(BUILD_TGROUP.HOSPITAL).Sum(bd => bd.SlotMedical); }
		}


		/// <summary>
		/// The rscA to rscD cases read refined amounts and the _raw cases read raw amounts.
		/// User-level points are 0 when no user is attached, and any type not listed gives 0.
		/// </summary>
		public long GetPoint(CAItemType t)
		{
			switch(t)
			{
			case CAItemType.food: 			return this.Food;
			case CAItemType.nyang: 			return this.Nyang;
			case CAItemType.rscA: 			return this.rsc_A;
			case CAItemType.rscB: 			return this.rsc_B;
			case CAItemType.rscC: 			return this.rsc_C;
			case CAItemType.rscD: 			return this.rsc_D;
			case CAItemType.rscA_raw: 		return this.rsc_Raw.A;
			case CAItemType.rscB_raw: 		return this.rsc_Raw.B;
			case CAItemType.rscC_raw: 		return this.rsc_Raw.C;
			case CAItemType.rscD_raw: 		return this.rsc_Raw.D;
			case CAItemType.sphere: 		return this.Sphere;
			case CAItemType.point_fame: 	return this.user != null ? this.user.FamePoint : 0;
			case CAItemType.point_time: 	return this.user != null ? this.user.TimePoint : 0;
			case CAItemType.point_challenge:return this.user != null ? this.user.ChanllengePoint : 0;
			}
			return 0;
		}

		public CAUO_Ship GetShip(long l_id)
		{
			return ships.Find(obj => obj.Id == l_id);
		}

		public List<CAUO_Ship> GetShips()
		{
			// Returns a copy, so the caller can change the returned list without touching ships.
			return ships.ToList();
		}
		public List<CAUO_Ship> GetShips(CONSTANT.SHIP_GROUP Tgroup)
		{
			return ships.FindAll(sh => sh.config.Tgroup == Tgroup);
		}

		/// <summary>
		/// Asks the user for each ship's acting record and keeps the ships whose record has the
		/// given ActType.
		/// </summary>
		public List<CAUO_Ship> GetShipsActing(CONSTANT.ACT_TYPE act_type)
		{
			return ships.FindAll(sh =>
			                     {
				CAOP_Acting ai = user.GetActing(sh);
				return ai != null && ai.ActType == act_type;
			});
		}

		/// <summary>
		/// A ship counts as free only when it has neither an acting record nor a transport record;
		/// GetShipCountFree applies the same test.
		/// </summary>
		public List<CAUO_Ship> GetShipsFree()
		{
			return ships.FindAll(sh =>
			                     {
				if(user.GetActing(sh) != null) return false; 
				if(user.GetTransport(sh) != null) return false;
				return true;
			});
		}

		public int GetShipCountFree()
		{
			return  ships.Count(sh =>
			                    {
				if(user.GetActing(sh) != null) return false; 
				if(user.GetTransport(sh) != null) return false;
				return true;
			});
		}

		public int GetShipCount(string tid)
		{
			return  ships.Count(sh => sh.Tid == tid);
		}

		public int GetShipCountNeedRepair()
		{
			// Any ship below its maximum Hp counts, not only destroyed ones.
			return ships.Count(sh => sh.Hp < sh.Hp_max);
		}

		public List<CAUO_Ship> GetShipsNeedRepair()
		{
			return ships.FindAll(sh => sh.Hp < sh.Hp_max);
		}

		/// <summary>
		/// Sums TotalScore over slots 1 to SLOT_AGENT_MAX; empty slots add nothing and a null ship
		/// gives 0. Agents in slots 1 and 3 with scores 120 and 80 give 200.
		/// </summary>
		public long GetShipTotalPower(CAUO_Ship sh)
		{
			long l = 0;
			if(sh != null)
			{
				for(int i=0; i<CAUO_Ship.SLOT_AGENT_MAX; ++i)
				{
					CAUO_Agent ag = GetAgentInShipAt(sh.Id, i+1);
					if(ag != null)
					{
						l += ag.TotalScore;
					}
				}
			}
			return l;
		}

		public long GetShipTotalPower(List<CAUO_Ship> arr_sh)
		{
			long l = 0; 
			if(arr_sh != null)
			{
				foreach(CAUO_Ship sh in arr_sh)
				{
					l += GetShipTotalPower(sh);
				}
			}
			return l;
		}

		public CAUO_Item GetItem(long l_id)
		{
			return items.Find(obj => obj.Id == l_id);
		}

		/// <summary>
		/// Gives null both when the id is unknown and when the item is not equipment.
		/// </summary>
		public CAUO_Item_Equip GetItemEquip(long l_id)
		{
			CAUO_Item item = items.Find(obj => obj.Id == l_id);
			return item != null && item is CAUO_Item_Equip ? (CAUO_Item_Equip)item : null;
		}

		/// <summary>
		/// Keeps items whose Tid is listed in the target's EnhanceTids or equals the target's own
		/// Tid. It leaves out the target itself, items in a forge upgrade, and items with
		/// CanEnhance false.
		/// </summary>
		public List<CAUO_Item_Equip> GetItemEquipsForEnhance(CAUO_Item_Equip equip)
		{
			List<CAUO_Item_Equip> l = new List<CAUO_Item_Equip>();
			foreach(CAUO_Item item in items)
			{
				if(System.Array.IndexOf(equip.config.EnhanceTids, item.Tid) < 0 &&
				   item.Tid != equip.Tid) continue;

				CAUO_Item_Equip equip2 = (CAUO_Item_Equip)item;
				if(item == equip) continue;
				if(GetWorkUpgradeItem(item) != null) continue;
				if(equip2.CanEnhance == false) continue;
				l.Add(equip2);
			}
			return l;
		}

		public CAUO_Item_Equip GetItemEquipInAgent(long id, int slotNo_1_to_6)
		{
			// Slots are numbered from 1; the first equipment whose agent id and slot both match is
			// returned.
			return (CAUO_Item_Equip)items.Find(
				it => {
				if(it is CAUO_Item_Equip == false) return false;
				CAUO_Item_Equip equip = (CAUO_Item_Equip)it;
				return equip.AgentId == id && equip.AgentSlotNo == slotNo_1_to_6;
			});
		}

		public List<CAUO_Item_Equip> GetItemsEquipInAgent (long id_Agent)
		{
			List<CAUO_Item_Equip> il = new List<CAUO_Item_Equip> ();
			// Walks items from the end, so the result lists them in reverse of items order.
			for (int i = this.items.Count - 1; i >= 0; i--) {
				CAUO_Item item = this.items[i];
				if (item is CAUO_Item_Equip == false) continue;
				CAUO_Item_Equip equip = (CAUO_Item_Equip)item;
				if (equip.AgentId == id_Agent) {
					il.Add (equip);
				}
			}
			return il;
		}

		/// <summary>
		/// Reuses the caller's buffer when given, resizing it to SLOT_ITEM_MAX if needed and
		/// zeroing it. Slot n goes into index n-1, and equipment with a slot outside
		/// 1..SLOT_ITEM_MAX is left out. An item in slot 2 with id 55 sets arr[1] to 55, and empty
		/// slots stay 0.
		/// </summary>
		public long[] GetItemIdsInAgent (long id_agent, long[] arr = null)
		{
			if(arr == null) arr = new long[CAUO_Agent.SLOT_ITEM_MAX];
			if(arr.Length != CAUO_Agent.SLOT_ITEM_MAX) Array.Resize(ref arr, CAUO_Agent.SLOT_ITEM_MAX);
			Array.Clear(arr, 0, CAUO_Agent.SLOT_ITEM_MAX);

			foreach(CAUO_Item item in items)
			{
				if(item is CAUO_Item_Equip == false) continue;
				CAUO_Item_Equip equip = (CAUO_Item_Equip)item;
				if(equip.AgentId == id_agent)
				{
					if(equip.AgentSlotNo >= 1 && equip.AgentSlotNo <= CAUO_Agent.SLOT_ITEM_MAX)
					{
						arr[equip.AgentSlotNo-1] = equip.Id;
					}
				}
			}
			return arr;
		}

		/// <summary>
		/// Counts only equipment in a valid slot, so it can be lower than GetItemsEquipInAgent's
		/// count for the same agent.
		/// </summary>
		public int GetItemCountInAgent (long id_agent)
		{
			int i = 0;

			foreach(CAUO_Item item in items)
			{
				if(item is CAUO_Item_Equip == false) continue;
				CAUO_Item_Equip equip = (CAUO_Item_Equip)item;
				if(equip.AgentId == id_agent)
				{
					if(equip.AgentSlotNo >= 1 && equip.AgentSlotNo <= CAUO_Agent.SLOT_ITEM_MAX)
					{
						++i;
					}
				}
			}
			return i;
		}

		public List<CAUO_Item> GetItemsAgentEquipable(CAUO_Agent ag)
		{
			return items.FindAll(it => it.CheckAgentEquipable(ag));
		}

		public List<CAUO_Item> GetItems(CACFG.Type item_type)
		{
			return items.FindAll(it => it.config_type == item_type);
		}

		public int GetGladiaCount()
		{
			return gladias.Count;
		}

		public int GetGladiaCount(string tid)
		{
			return gladias.Count(cc => cc.Tid == tid);
		}

		public CAUO_Gladia GetGladiaInAgent(long id, int slotNo_1_to_6)
		{
			return gladias.Find(
				it => {
				if(it == null) return false;
				return it.AgentId == id && it.AgentSlotNo == slotNo_1_to_6;
			});
		}

		public List<CAUO_Gladia> GetGladiasInAgent (long id_Agent)
		{
			List<CAUO_Gladia> il = new List<CAUO_Gladia> ();
			for (int i = this.gladias.Count - 1; i >= 0; i--) {
				CAUO_Gladia item = this.gladias[i];
				if (item.AgentId == id_Agent) {
					il.Add (item);
				}
			}
			return il;
		}

		public CAUO_Agent GetAgent(long l_id)
		{
			return agents.Find(obj => obj.Id == l_id);
		}

		public CAUO_Gladia GetGladia(long l_id)
		{
			return gladias.Find(obj => obj.Id == l_id);
		}

		public CAUO_Agent GetAgent(string s_Tid)
		{
			return agents.Find(obj => obj.Tid == s_Tid);
		}

		/// <summary>
		/// Looks up the config for s_Tid and returns the first agent in the same config group, so
		/// any grade of that agent matches.
		/// </summary>
		public CAUO_Agent GetAgentPerson(string s_Tid)
		{		       
			CACFG_Agent ag = CACFG_Agent.Get(s_Tid);
			if(ag == null) return null;
			return agents.Find(agt => agt.config.GroupTid == ag.GroupTid);
		}

		public int GetAgentCount()
		{
			return agents.Count;
		}

		public int GetAgentCount(string tid)
		{
			return agents.Count(obj => obj.Tid == tid);
		}

		public int GetAgentGroupCount(string tid)
		{
			return agents.Count(obj => obj.config.GroupTid == tid);
		}

		public int GetAgentCountInMedical()
		{
			return op_works.Count(wk => wk.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL &&
			                      wk.WorkType == CONSTANT.WORK_TYPE.CURE);
		}

		/// <summary>
		/// Agents in a CURE work plus agents waiting in the medical queue: 2 cure works and 3
		/// queued give 5.
		/// </summary>
		public int GetAgentCountNeedMedical()
		{
			return op_works.Count(wk => wk.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL &&
			                      wk.WorkType == CONSTANT.WORK_TYPE.CURE) + op_agent_medical_queue.Count;
		}

		public CAUO_Agent GetAgentBuildManager(CAUO_Building bd)
		{
			return bd == null ? null : GetAgentBuildManager(bd.Id);
		}

		public CAUO_Agent GetAgentBuildManager(long Id_Build)
		{
			CAUO_Building bd = GetBuilding(Id_Build);
			if(bd == null) return null;
			return GetAgent(bd.AgentId);
		}

		/// <summary>
		/// Counts the agent's AddableStat entries whose material requirement the haven can
		/// currently meet.
		/// </summary>
		public int GetAgentCountStatUp(CAUO_Agent ag)
		{
			if(ag == null) return 0;
			if(ag.AddableStat == null) return 0;
			int c = 0;
			for(int i=0, ii=ag.AddableStat.Count; i<ii; ++i)
			{
				CASvr_GladiaStat stat = ag.AddableStat[i];
				if(CheckCondition(stat.material))
				{
					++c;
				}
			}
			
			return c;
		}

		/// <summary>
		/// Returns on the first agent found upgradeable. The recipe list is fetched once and shared
		/// across all agents.
		/// </summary>
		public bool GetHasCreateAgentNewExcutable(bool bIncludeJobChangeFree=false)
		{
			if(agents == null) return false;
			List<CACFG_Create_Agent> arr = CACFG_Create_Agent.GetList();
			int i = agents.Count;
			while(i-->0)
			{
				CAUO_Agent ag = agents[i];
				if(GetAgentUpgradeable(ag, arr, bIncludeJobChangeFree)) return true;
			}
			return false;
		}

		public List<CAUO_Agent> GetAgentsUpgradeable(bool bIncludeJobChangeFree=false)
		{
			List<CAUO_Agent> l = new List<CAUO_Agent>();
			if(this.agents == null) return l;
			List<CACFG_Create_Agent> arr = CACFG_Create_Agent.GetList();
			int i = this.agents.Count;
			while(i-->0)
			{
				CAUO_Agent ag = this.agents[i];
				if(arr == null) arr = CACFG_Create_Agent.GetList();
				if(GetAgentUpgradeable(ag, arr, bIncludeJobChangeFree)) l.Add(ag);
			}
			return l;
		}

		/// <summary>
		/// JobChange 0 recipes are tried only when the agent is at MaxLevel. JobChange 1 recipes
		/// are tried at any level, and JobChange 2 only when bIncludeJobChangeFree is set. A recipe
		/// counts only if its BeforeTid is the agent's Tid and CheckCreation gives S6_EXCUTEABLE.
		/// </summary>
		public bool GetAgentUpgradeable(CAUO_Agent ag, List<CACFG_Create_Agent> arr=null, bool bIncludeJobChangeFree=false)
		{
			if(arr == null) arr = CACFG_Create_Agent.GetList();
			
			if(ag.Level >= ag.MaxLevel)
			{
				CACFG_Create_Agent upgradeRecipe = arr.Find((cag) => {
					return cag.JobChange == 0 &&
						cag.BeforeTid == ag.Tid && 
						(this.CheckCreation(cag, ag) == CAHaven.ExcuteStatus.S6_EXCUTEABLE);
				});
				if(upgradeRecipe != null) return true;
			}
			
			CACFG_Create_Agent jobChangeRecipe = arr.Find((cag) => {
				return cag.JobChange == 1 &&
					cag.BeforeTid == ag.Tid && 
					(this.CheckCreation(cag, ag) == CAHaven.ExcuteStatus.S6_EXCUTEABLE);
			});
			if(jobChangeRecipe != null) return true;
			
			if(bIncludeJobChangeFree)
			{
				CACFG_Create_Agent freeJobChangeRecipe = arr.Find((cag) => {
					return cag.JobChange == 2 &&
						cag.BeforeTid == ag.Tid && 
						(this.CheckCreation(cag, ag) == CAHaven.ExcuteStatus.S6_EXCUTEABLE);
				});
				if(freeJobChangeRecipe != null) return true;
			}

			return false;
		}
		
		/// <summary>
		/// Gives 0 for unknown or non-item tids. Items flagged IsUser are summed from the user's
		/// items_user list. Other items are summed from this haven, optionally leaving out those in
		/// a forge upgrade.
		/// </summary>
		public int GetItemCount(string tid, bool bExceptUpgrading=false)
		{
			CACFG_Row rr = CACFG.GetConfig(tid);
			if(rr == null) return 0;
			if(rr is CACFG_Item == false) return 0;

			if(((CACFG_Item)rr).IsUser)
			{
				return user == null || user.items_user == null ? 0 : user.items_user.Sum(obj => {
					return obj.Tid == tid ? obj.item_count : 0;
				});
			}
			else
			{
				return this.items.Sum(it =>
				                      {
					if(it.Tid != tid) return 0;
					if(bExceptUpgrading)
					{
						if(GetWorkUpgradeItem(it) != null)
						{
							return 0;
						}
					}
					return it.item_count;
				});
			}
		}


		/// <summary>
		/// A max or min altitude of 0 turns that bound off. The daily check fails only once
		/// TodayCount exceeds DailyCount: with DailyCount 3, a TodayCount of 3 passes and 4 fails.
		/// </summary>
		public bool CheckQuestStart(CASD_Quest q)
		{
			if (q.require_altitude_max > 0 && this.Altitude > q.require_altitude_max) return false;
			if (q.require_altitude_min > 0 && this.Altitude < q.require_altitude_min) return false;
			if (!this.CheckCondition (q.require_tid_counts)) return false;
			if (q.require_hasNextPlayableDt && CAPlay.server_time < q.require_NextPlayableDt) return false;
			if (q.DailyCount > 0 && q.TodayCount > q.DailyCount) return false;
			if (!q.Playable) return false;
			return true;
		}

		/// <summary>
		/// With a target tid, the recipe must start from that tid. The haven tier must reach the
		/// recipe's Tier and its view requirements must be met. A valid HideRequireTid that is met
		/// hides the recipe.
		/// </summary>
		public bool CheckCreationView(CACFG_Create receipe, string s_Tid_target)
		{
			if (string.IsNullOrEmpty (s_Tid_target) == false && receipe.BeforeTid != s_Tid_target)
				return false;
			if (user == null) return false;
			if (this.tier < receipe.Tier)
				return false;
			if (!this.CheckCondition (receipe.ViewRequireTid))
				return false;
			if (receipe.HideRequireTid.Vaild() && this.CheckCondition (receipe.HideRequireTid))
				return false;
			return true;
		}

		/// <summary>
		/// The agent's level must lie within ViewLv..ViewLvMax, where a bound of 0 means no bound.
		/// The general recipe check is then run with the agent's Tid.
		/// </summary>
		public CAHaven.ExcuteStatus CheckCreation(CACFG_Create_Agent ccct, CAUO_Agent ag)
		{
			if (ccct == null || ag == null) return ExcuteStatus.S1_NO_VIEW;
			if (ccct.ViewLv > 0 && ag != null && ag.Level < ccct.ViewLv) return ExcuteStatus.S1_NO_VIEW;
			if (ccct.ViewLvMax > 0 && ag != null && ag.Level > ccct.ViewLvMax) return ExcuteStatus.S1_NO_VIEW;
			return CheckCreation (ccct, ag.Tid);
		}
			
		public bool CheckBuildMaxCount(string s_tid_build)
		{
			return this.CheckBuildMaxCount (CACFG_Building.Get (s_tid_build));
		}

		/// <summary>
		/// True means the limit is reached. Only builder and hospital groups have limits, wonders
		/// do not count toward them, and a null config also gives true.
		/// </summary>
		public bool CheckBuildMaxCount(CACFG_Building cfg_bd)
		{
			if (cfg_bd == null) {
				return true;
			}

			switch (cfg_bd.Tgroup) {
			case BUILD_TGROUP.BUILDER:
				if (this.GetBuildCount (BUILD_TGROUP.BUILDER, false) >= CAPlay.user.MaxBuildConstruct) {
					return true;
				}
				break;
			case BUILD_TGROUP.HOSPITAL:
				if (this.GetBuildCount (BUILD_TGROUP.HOSPITAL, false) >= CAPlay.user.MaxBuildMedical) {
					return true;
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Returns the first stage that fails. New buildings are checked for an owned wonder (S1)
		/// and the group limit (S2). Forge upgrades need a target (S3). Then come do-conditions
		/// (S3), price (S4), and for building, workshop, forge, ship and canon recipes a free
		/// worker building (S5).
		/// </summary>
		public CAHaven.ExcuteStatus CheckCreation(CACFG_Create receipe, string s_Tid_target)
		{
			if(CheckCreationView(receipe, s_Tid_target) == false) return ExcuteStatus.S1_NO_VIEW;
			if (receipe.isUpgrade == false && receipe.config_type == CACFG.Type.create_building) {
				CACFG_Building cfg_bd = CACFG_Building.Get (receipe.ResultTid);
				if (cfg_bd != null) {
					if (cfg_bd.IsWonder && CAPlay.user.GetHasWonder (cfg_bd, receipe)) {
						return CAHaven.ExcuteStatus.S1_NO_VIEW;
					}
					if (CheckBuildMaxCount (cfg_bd)) {
						return CAHaven.ExcuteStatus.S2_LIMIT_MAX_COUNT;
					}
				}
			}

			if (receipe.isUpgrade == true && receipe.config_type == CACFG.Type.create_forge) {
				CACFG_Create_Forge ccf = (CACFG_Create_Forge)receipe;
				if (GetCreateUpgradeTarget (ccf) == null)
					return CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO;
			}
			if (CheckCondition (receipe.require.DoRequireTid) == false)
				return ExcuteStatus.S3_VIEW_BUT_CANNOT_DO;
			if (CheckRequirePrice (receipe.require) == false) 
				return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			//건물, 작업장, 병기창, 도크, 포신
			switch (receipe.config_type)
			{
				case CACFG.Type.create_agent:
				case CACFG.Type.create_gladia:
					break;
				case CACFG.Type.create_building:
				case CACFG.Type.create_workshop:
				case CACFG.Type.create_forge:
				case CACFG.Type.create_ship:
				case CACFG.Type.create_canon:
					// A worker is a building of the recipe's build_tgroup_work group, at level
					// MinBdLv or above, that is not working.
					if (GetBuildFreeFirst(receipe.build_tgroup_work, receipe.MinBdLv) == null)
						return ExcuteStatus.S5_EXCUTE_BUT_NO_WORKER;
					break;
			}
			return ExcuteStatus.S6_EXCUTEABLE;
		}

		/// <summary>
		/// Building and forge targets already in an upgrade work are skipped, so a second upgrade
		/// cannot be aimed at them. Canon and workshop recipes search items. Non-upgrade recipes
		/// give null.
		/// </summary>
		public CAUO_InHaven GetCreateUpgradeTarget(CACFG_Create receipe)
		{
			if(receipe.isUpgrade == false) return null;
			switch(receipe.config_type)
			{
			case CACFG.Type.create_gladia: return this.gladias.Find(obj => obj.Tid == receipe.BeforeTid);
			case CACFG.Type.create_agent: return this.agents.Find(obj => obj.Tid == receipe.BeforeTid);
			case CACFG.Type.create_building: return this.buildings.Find(obj => obj.Tid == receipe.BeforeTid && (this.GetWorkUpgradeBuild(obj)==null));
			case CACFG.Type.create_ship: return this.ships.Find(obj => obj.Tid == receipe.BeforeTid);
			case CACFG.Type.create_canon: return this.items.Find(obj => obj.Tid == receipe.BeforeTid);
			case CACFG.Type.create_forge: return this.items.Find(obj => obj.Tid == receipe.BeforeTid && (this.GetWorkUpgradeItem(obj)==null));
			case CACFG.Type.create_workshop: return this.items.Find(obj => obj.Tid == receipe.BeforeTid);
			}
			return null;
		}

		public int GetCocoonCount(string tid)
		{
			return cocoons.Count(cc => cc.Tid == tid);
		}

		/// <summary>
		/// A null attachment costs nothing. RaidTicket is compared against the user's
		/// ChanllengePoint. Both refined and raw resources are checked, as well as tid counts.
		/// </summary>
		public bool CheckRequirePriceAttach(CASvr_Attach att)
		{
			if(att == null) return true;
			
			if(user.Sphere < att.Sphere) return false;
			if(Nyang < att.Nyang) return false;
			if(Food < att.Food) return false;
			if (user.FamePoint < att.FamePoint) return false;
			if (user.ChanllengePoint < att.RaidTicket) return false;
			if (user.TimePoint < att.TimePoint) return false;
			
			if(CheckResource(att.rsc, false) == false) return false;
			if(CheckResource(att.rsc_raw, true) == false) return false;
			if(CheckCondition(att.TidCounts) == false) return false;
			return true;
		}

		/// <summary>
		/// Checks only refined resources, unlike CheckRequirePriceAttach and CheckRequireServer,
		/// which also check raw ones.
		/// </summary>
		public bool CheckRequirePrice(CARequire req)
		{
			if(req == null) return true;
			
			if (user.Sphere < req.PriceSphere) return false;
			if (Nyang < req.PriceNyang) return false;
			if (Food < req.PriceFood) return false;
			
			if (CheckResource(req.PriceRefine, false) == false) return false;
			if (CheckCondition(req.PriceMaTidCount) == false)	return false;
			
			return true;
		}


		public bool CheckResearchView(CACFG_Research receipe)
		{
			// Uses CAPlay.user's tier, not this haven's user.
			if(CAPlay.user.tier < receipe.Tier) return false;
			return true;
		}

		public CAHaven.ExcuteStatus CheckResearch(CACFG_Research receipe)
		{
			// CannotRun is checked before visibility, so such a recipe gives S3 even when it would
			// otherwise be hidden.
			if (receipe.CannotRun)
				return ExcuteStatus.S3_VIEW_BUT_CANNOT_DO;
			if(CheckResearchView(receipe) == false) return ExcuteStatus.S1_NO_VIEW;
			if(CheckCondition(receipe.require.DoRequireTid) == false) return ExcuteStatus.S3_VIEW_BUT_CANNOT_DO;
			if(CheckRequirePrice(receipe.require) == false) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			return ExcuteStatus.S6_EXCUTEABLE;
		}

		/// <summary>
		/// A failed condition gives S3; any shortfall in currency, resources or materials gives S4.
		/// </summary>
		public CAHaven.ExcuteStatus CheckRequireServer(CASD_Require req)
		{
			if(CheckCondition(req.Requires) == false) return ExcuteStatus.S3_VIEW_BUT_CANNOT_DO;
			if(Sphere < req.Sphere) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			if(Nyang < req.Nyang) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			if(Food < req.Food) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			if(CheckResource(req.rsc, false) == false) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			if(CheckResource(req.rsc_raw, true) == false) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			if(CheckCondition(req.Materials) == false) return ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
			return ExcuteStatus.S6_EXCUTEABLE;
		}

		/// <summary>
		/// Every component must be at least the required amount. Refined A=10 against a need of
		/// A=12 fails even if B to D are enough.
		/// </summary>
		public bool CheckResource(CAResourceSet rsc_set_check, bool bRaw=false)
		{
			if(rsc_set_check == null) return true;
			if(bRaw)
			{
				if(rsc_Raw.A < rsc_set_check.A) return false;
				if(rsc_Raw.B < rsc_set_check.B) return false;
				if(rsc_Raw.C < rsc_set_check.C) return false;
				if(rsc_Raw.D < rsc_set_check.D) return false;
			}
			else
			{
				if(rsc_A < rsc_set_check.A) return false;
				if(rsc_B < rsc_set_check.B) return false;
				if(rsc_C < rsc_set_check.C) return false;
				if(rsc_D < rsc_set_check.D) return false;
			}
			return true;
		}

		/// <summary>
		/// A null array passes, and so does an empty one, since the loop never runs. Any single
		/// failing entry fails the whole check.
		/// </summary>
		public bool CheckCondition(CATIDCount[] arr_tc)
		{
			if(arr_tc == null) return true;
			for(int i=0; i<arr_tc.Length; ++i)
			{
				if(CheckCondition(arr_tc[i]) == false) return false;
			}
			return true;
		}

		public bool CheckCondition(List<CATIDCount> arr_tc)
		{
			if(arr_tc == null) return true;

			for(int i=0, ii=arr_tc.Count; i<ii; ++i)
			{
				if(CheckCondition(arr_tc[i]) == false) return false;
			}
			return true;
		}

		public bool CheckCondition(CATIDCount tc)
		{
			return tc == null ? true : CheckCondition(tc.tid, tc.count);
		}

		/// <summary>
		/// A required count of 0 or less always passes, since GetOwnCount never goes below 0.
		/// </summary>
		public bool CheckCondition(string tid, int i_count)
		{
			return GetOwnCount(tid) >= i_count;
		}

		/// <summary>
		/// Buildings match by group and a level at least the required one, so owning a level 3
		/// building of a group satisfies a level 2 tid of that group. Research and quest checks go
		/// through the user. Item ownership is checked in the user's list or the haven's, depending
		/// on the item config's IsUser flag.
		/// </summary>
		public bool HasOwn(string s_tID)
		{
			CACFG.Type type = CACFG.GetTypeFromTID(s_tID);
			switch(type)
			{
			case CACFG.Type.agent: return agents == null ? false : agents.FindIndex((CAUO_Agent obj) => { return obj.Tid == s_tID; }) >= 0;
			case CACFG.Type.agent_group: return agents == null ? false : agents.FindIndex((CAUO_Agent obj) => { return obj.config.GroupTid == s_tID; }) >= 0;
			case CACFG.Type.building:
				if(buildings == null) return false;
				CACFG_Row cfg_build = CACFG.GetConfig(s_tID, type);
				if(cfg_build == null || cfg_build is CACFG_Building == false) return false;
				CACFG_Building cfg_bd = (CACFG_Building)cfg_build;
				return buildings.FindIndex(obj => obj.TgroupString == cfg_bd.TgroupString && obj.config.Lv >= cfg_bd.Lv) >= 0;
			case CACFG.Type.hoi: return user == null || user.HOIs == null ? false : user.HOIs.FindIndex((CAUO_HOI obj) => { return obj.Tid == s_tID; }) >= 0;
			case CACFG.Type.cocoon: return cocoons == null ? false : cocoons.FindIndex((CAUO_Cocoon obj) => { return obj.Tid == s_tID; }) >= 0;
			case CACFG.Type.gladia: return gladias == null ? false : gladias.FindIndex((CAUO_Gladia obj) => { return obj.Tid == s_tID; }) >= 0;
			case CACFG.Type.item_canon:
			case CACFG.Type.item_equip:
			case CACFG.Type.item_material:
			case CACFG.Type.item_use:
				CACFG_Row itemcfg = CACFG.GetConfig(s_tID, type);
				if(itemcfg == null || itemcfg is CACFG_Item == false) return false;
				bool isUserItem = ((CACFG_Item)itemcfg).IsUser;
				if(isUserItem)
				{
					return user == null || user.items_user == null ? false : user.items_user.FindIndex((CAUO_Item obj) => { return obj.Tid == s_tID; }) >= 0;
				}
				else
				{
					return items == null ? false : items.FindIndex((CAUO_Item obj) => { return obj.Tid == s_tID; }) >= 0;
				}
			case CACFG.Type.research:
				return user != null && user.HasResearch(s_tID) == true;

			case CACFG.Type.ship: return ships == null ? false : ships.FindIndex((CAUO_Ship obj) => { return obj.Tid == s_tID; }) >= 0;
			case CACFG.Type.quest:
				if(user == null || user.quest_clear == null) return false;
				CAUO_Quest_Clear qc = user.quest_clear.ContainsKey(s_tID) ? user.quest_clear[s_tID] : null;
				return qc != null && qc.count_clear > 0;
			}
			return false;
		}

		/// <summary>
		/// Agents, ships and similar kinds are counted per object, while items sum item_count.
		/// Research gives 0 or 1 and quests give the clear count. Unknown types give 0.
		/// </summary>
		public int GetOwnCount(string s_tID)
		{
			CACFG.Type type = CACFG.GetTypeFromTID(s_tID);
			switch(type)
			{
				case CACFG.Type.agent:	return agents == null ? 0 : agents.Count((CAUO_Agent obj) => 			{ return obj.Tid == s_tID; });
				case CACFG.Type.agent_group: return agents == null ? 0 : agents.Count((CAUO_Agent obj) => 			{ return obj.config.GroupTid == s_tID; });
				case CACFG.Type.building:
					if(buildings == null) return 0;
					CACFG_Row cfg_build = CACFG.GetConfig(s_tID, type);
					if(cfg_build == null || cfg_build is CACFG_Building == false) return 0;
					CACFG_Building cfg_bd = (CACFG_Building)cfg_build;
					return buildings.Count((CAUO_Building obj) => { return obj.TgroupString == cfg_bd.TgroupString && obj.config.Lv >= cfg_bd.Lv; });
				case CACFG.Type.hoi: return user == null || user.HOIs == null ? 0 : user.HOIs.Count((CAUO_HOI obj) => 		{ return obj.Tid == s_tID; });
				case CACFG.Type.cocoon: return cocoons == null ? 0 : cocoons.Count((CAUO_Cocoon obj) => 			{ return obj.Tid == s_tID; });
				case CACFG.Type.gladia: return gladias == null ? 0 : gladias.Count((CAUO_Gladia obj) => 			{ return obj.Tid == s_tID; });
				case CACFG.Type.item_canon: 
				case CACFG.Type.item_equip: 
				case CACFG.Type.item_material:
				case CACFG.Type.item_use:
					CACFG_Row itemcfg = CACFG.GetConfig(s_tID, type);
					if(itemcfg == null || itemcfg is CACFG_Item == false) return 0;
					bool isUserItem = ((CACFG_Item)itemcfg).IsUser;
					if(isUserItem)
					{
						return user == null || user.items_user == null ? 0 : user.items_user.Sum((CAUO_Item obj) => { return obj.Tid == s_tID ? obj.item_count : 0; });
					}
					else
					{
						return items == null ? 0 : items.Sum((CAUO_Item obj) => { return obj.Tid == s_tID ? obj.item_count : 0; });
					}
				case CACFG.Type.research: return user != null && user.HasResearch(s_tID) == true ? 1 : 0;
				case CACFG.Type.ship: return ships == null ? 0 : ships.Count((CAUO_Ship obj) => 					{ return obj.Tid == s_tID; });
				case CACFG.Type.quest:
					if(user == null || user.quest_clear == null) return 0;
					CAUO_Quest_Clear qc = user.quest_clear.ContainsKey(s_tID) ? user.quest_clear[s_tID] : null;
					return qc == null ? 0 : qc.count_clear;
			}
			return 0;
		}

		public CAUO_Building GetBuilding(long Id_build)
		{
			return buildings.Find(obj => obj.Id == Id_build);
		}

		public CAUO_Building GetBuildAgentManaging(CAUO_Agent ag)
		{
			return ag == null ? null : GetBuildAgentManaging(ag.Id);
		}
		/// <summary>
		/// Gives the first building whose AgentId is the given agent, or null.
		/// </summary>
		public CAUO_Building GetBuildAgentManaging(long Id_Agent)
		{
			return buildings.Find(bd => bd.AgentId == Id_Agent);
		}

		public List<CAUO_Building> GetBuilds(BUILD_TGROUP tgroup)
		{
			return buildings.FindAll(
				(CAUO_Building d) => { return d.Tgroup == tgroup; }
				);
		}

		/// <summary>
		/// Free means a matching group, a level of at least iMinLv, and not working.
		/// </summary>
		public List<CAUO_Building> GetBuildsFree(BUILD_TGROUP tgroup, int iMinLv)
		{
			return buildings.FindAll(
				(CAUO_Building d) => { return d.Tgroup == tgroup && d.config.Lv >= iMinLv && d.isWorking == false; }
			);
		}

		/// <summary>
		/// Among the free candidates, picks the lowest Tier and, within equal tiers, the lowest Lv.
		/// Candidates at tier 1 level 3 and tier 1 level 2 give the level 2 building.
		/// </summary>
		public CAUO_Building GetBuildFreeFirst(BUILD_TGROUP tgroup, int iMinLv)
		{
			List<CAUO_Building> l = buildings.FindAll(
				(CAUO_Building d) => { return d.Tgroup == tgroup && d.config.Lv >= iMinLv && !d.isWorking; }
			);
			if(l.Count <= 0) return null;
			l.Sort((CAUO_Building s1, CAUO_Building s2) =>
			       {
				if(s1.Tier == s2.Tier) return s1.Lv.CompareTo(s2.Lv);
				return s1.Tier.CompareTo(s2.Tier);
			} );
			return l[0];
		}

		/// <summary>
		/// Gives S1 if the building is already being upgraded. Otherwise every building recipe is
		/// checked against this building's Tid; S6 returns at once, and any other result keeps the
		/// highest ranked status seen, in the order S1 &lt; S3 &lt; S4 &lt; S2 &lt; S5.
		/// </summary>
		public CAHaven.ExcuteStatus CheckBuildUpgradable(CAUO_Building build)
		{
			if(GetWorkUpgradeBuild(build) != null) return CAHaven.ExcuteStatus.S1_NO_VIEW;
			List<CACFG_Create_Building> l = CACFG_Create_Building.GetList();
			CAHaven.ExcuteStatus just_return = CAHaven.ExcuteStatus.S1_NO_VIEW;
			foreach(CACFG_Create_Building ccbd in l)
			{
				CAHaven.ExcuteStatus es = CheckCreation(ccbd, build.Tid);
				switch(es)
				{
					case ExcuteStatus.S3_VIEW_BUT_CANNOT_DO:
						if(just_return == CAHaven.ExcuteStatus.S1_NO_VIEW)
						{
							just_return = CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO;
						}
						break;
					case ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE:
						if(just_return == CAHaven.ExcuteStatus.S1_NO_VIEW || 
						   just_return == CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO)
						{
							just_return = CAHaven.ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE;
						}
						break;
					case ExcuteStatus.S2_LIMIT_MAX_COUNT:
						if(just_return == CAHaven.ExcuteStatus.S1_NO_VIEW || 
						   just_return == CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO ||
						   just_return == CAHaven.ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE)
						{
							just_return = CAHaven.ExcuteStatus.S2_LIMIT_MAX_COUNT;
						}
						break;
					case ExcuteStatus.S5_EXCUTE_BUT_NO_WORKER:
						if(just_return == CAHaven.ExcuteStatus.S1_NO_VIEW || 
						   just_return == CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO ||
						   just_return == CAHaven.ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE ||
						   just_return == CAHaven.ExcuteStatus.S2_LIMIT_MAX_COUNT)
						{
							just_return = CAHaven.ExcuteStatus.S5_EXCUTE_BUT_NO_WORKER;
						}
						break;
					case ExcuteStatus.S6_EXCUTEABLE:
						return es;
				}
			}

			return just_return;
		}

		/// <summary>
		/// With bExcuteOnly, keeps only recipes at S6; otherwise keeps every recipe visible for
		/// this building's Tid.
		/// </summary>
		public List<CACFG_Create_Building> GetCreatesBuildUpgrade(CAUO_Building bd, bool bExcuteOnly=false)
		{
			List<CACFG_Create_Building> l = CACFG_Create_Building.GetList();
			if(bExcuteOnly)
			{
				l.RemoveAll(ccb => CheckCreation(ccb, bd.Tid) != CAHaven.ExcuteStatus.S6_EXCUTEABLE);
			}
			else
			{
				l.RemoveAll(ccb => CheckCreation(ccb, bd.Tid) == CAHaven.ExcuteStatus.S1_NO_VIEW);
			}
			return l;
		}

		/// <summary>
		/// HOL buildings can never be deleted. A builder or hospital can be deleted only if another
		/// of its group remains, counting wonders.
		/// </summary>
		public bool CheckBuildDeleteable(CAUO_Building bd)
		{
			if(bd == null) return false;
			switch(bd.Tgroup)
			{
			case BUILD_TGROUP.HOL:
				return false;
			case BUILD_TGROUP.BUILDER:
				return this.GetBuildCount(bd.Tgroup, true) > 1;
			case BUILD_TGROUP.HOSPITAL:
				return this.GetBuildCount(bd.Tgroup, true) > 1;
			default:
				return true;
			}
		}
		public bool HasBuild(BUILD_TGROUP tgroup)
		{
			return buildings.FindIndex(
				(CAUO_Building d) => { return d.Tgroup == tgroup; }
				) >= 0;
		}
		public bool HasBuildDestroy()
		{
			// Counts a building as destroyed only when it has a positive MaxHp and its Hp is zero
			// or less.
			return buildings.FindIndex(
				(CAUO_Building d) => { return d.MaxHp>0 && d.Hp<=0; }
				) >= 0;
		}

		public bool GetBuildHave(string s_tid)
		{
			return null != buildings.Find(
				(CAUO_Building d) => { return d.Tid == s_tid; }
				);
		}
		
		public int GetBuildCount(BUILD_TGROUP tgroup, bool bIncludeWornder=true)
		{
			// bIncludeWornder set to false leaves wonder buildings out of the count.
			if(bIncludeWornder) return buildings.Count((CAUO_Building d) => { return d.Tgroup == tgroup; } );

			return buildings.Count((CAUO_Building d) => { return d.Tgroup == tgroup && !d.IsWonder; });
		}

		public int GetBuildCountNeedRepair()
		{
			// HOL buildings are left out of repair counts even at zero Hp.
			return buildings.Count((CAUO_Building bd) => { return bd.Tgroup != BUILD_TGROUP.HOL && bd.Hp <= 0; });
		}

		public List<CAUO_Building> GetBuildsNeedRepair()
		{
			return buildings.FindAll(bd => bd.Tgroup != BUILD_TGROUP.HOL && bd.Hp <= 0);
		}

		public int GetBuildCountFree(BUILD_TGROUP tgroup, bool bIncludeWornder=true)
		{
			if(bIncludeWornder) 
			{
				return buildings.Count((CAUO_Building d) => { return d.Tgroup == tgroup && d.isWorking == false; } );
			}
			else
			{
				return buildings.Count((CAUO_Building d) => { return d.Tgroup == tgroup && !d.IsWonder && d.isWorking == false; } );
			}
		}

		public int GetBuildCountFreeHospital()
		{
			// A hospital is free when no CURE_2 medical work uses it as worker, whatever its
			// isWorking flag says.
			return buildings.Count((CAUO_Building d) => { return d.Tgroup == BUILD_TGROUP.HOSPITAL && this.op_works.Find(wk => wk.WorkerId == d.Id && wk.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL && wk.WorkType == CONSTANT.WORK_TYPE.CURE_2) == null; } );
		}

		public int GetBuildCountFree(CACFG.Type type)
		{
			// Ship and canon recipes both map to dockyard buildings; other types give 0.
			switch(type)
			{
				case CACFG.Type.create_building: return GetBuildCountFree(BUILD_TGROUP.BUILDER, true);
				case CACFG.Type.create_workshop: return GetBuildCountFree(BUILD_TGROUP.WORKSHOP, true);
				case CACFG.Type.create_forge: return GetBuildCountFree(BUILD_TGROUP.FORGE, true);
				case CACFG.Type.create_ship: return GetBuildCountFree(BUILD_TGROUP.DOCKYARD, true);
				case CACFG.Type.create_canon: return GetBuildCountFree(BUILD_TGROUP.DOCKYARD, true);
			}
			return 0;
		}

		public int GetBuildCountWork(BUILD_TGROUP tgroup)
		{
			return buildings.Count((CAUO_Building d) => { return d.Tgroup == tgroup && d.isWorking == true; } );
		}

		public int GetBuildCountManagable()
		{
			return buildings.Count((CAUO_Building d) => { return d.config.UseManager; } );
		}
		public int GetAgentManagerCount()
		{
			return buildings.Count((CAUO_Building d) => { return d.AgentId > 0; } );
		}

		public int GetLvFinance()
		{
			return buildings.Sum(bd => bd.config.LvFinance);
		}

		public bool GetAgentInMedical(CAUO_Agent ag)
		{
			return ag == null ? false : GetAgentInMedical(ag.Id);
		}
		public bool GetAgentInMedical(long Id_Agent)
		{
			return op_works.Find(wk => wk.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL &&
			                     wk.WorkType == CONSTANT.WORK_TYPE.CURE && 
			                     wk.TargetId == Id_Agent) != null;
		}

		public int GetShipsTotalSize()
		{
			return ships.Sum((CAUO_Ship s) => { return s.config.Size; });
		}

		public List<CAOP_Work> GetWorks(CAUO_Building bd)
		{
			// Gives null for a null or non-workable building, and otherwise a list that may be
			// empty.
			if(bd != null && bd.isWorkable == false) return null;
			return bd == null ? null : GetWorks(bd.Id);
		}
		public List<CAOP_Work> GetWorks(long Id_build)
		{
			return op_works.FindAll((CAOP_Work work) =>
			       {
				return work.WorkerId == Id_build;
			});
		}

		/// <summary>
		/// Cocoons map to their release work and buildings, ships and items to their upgrade work.
		/// Other types give null.
		/// </summary>
		public CAOP_Work GetWorkUpgradeOrRelease(CAUO uo)
		{
			if(uo is CAUO_Cocoon) return this.GetWorkCocconRelease((CAUO_Cocoon)uo);
			if(uo is CAUO_Building) return this.GetWorkUpgradeBuild((CAUO_Building)uo);
			if(uo is CAUO_Ship) return this.GetWorkUpgradeShip((CAUO_Ship)uo);
			if(uo is CAUO_Item) return this.GetWorkUpgradeItem((CAUO_Item)uo);
			return null;
		}

		public CAOP_Work GetWorkCocconRelease(CAUO_Cocoon target_cc)
		{
			return op_works.Find((CAOP_Work w) => {
				return w.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL && 
					w.WorkType == CONSTANT.WORK_TYPE.CURE_2 &&
						w.TargetId == target_cc.Id;
			});
		}

		public CAOP_Work GetWorkUpgradeBuild(CAUO_Building target_build)
		{
			// Matches any builder work aimed at this building, whatever its work type.
			return op_works.Find((CAOP_Work work) => {
				return work.WorkerType == CONSTANT.WORKER_TYPE.BUILDER && work.TargetId == target_build.Id;
			});
		}

		public CAOP_Work GetWorkUpgradeShip(CAUO_Ship target_ship)
		{
			return op_works.Find((CAOP_Work work) => {
				return work.WorkerType == CONSTANT.WORKER_TYPE.DOCK && work.WorkType == CONSTANT.WORK_TYPE.UPGRADE && work.TargetId == target_ship.Id;
			});
		}

		public CAOP_Work GetWorkUpgradeItem(CAUO_Item it)
		{
			// Items whose config type is gladia never have a forge upgrade.
			if(it.config_type == CACFG.Type.gladia) return null;
			return op_works.Find((CAOP_Work work) => {
				return work.WorkerType == CONSTANT.WORKER_TYPE.FORGE && work.WorkType == CONSTANT.WORK_TYPE.UPGRADE && work.TargetId == it.Id;
			});
		}

		public int GetWorkCount()
		{
			return op_works.Count;
		}
		
		public int GetWorkCount(CONSTANT.WORKER_TYPE workerType)
		{
			return op_works.Count((CAOP_Work w) => {
				return w.WorkerType == workerType;
			});
		}

		public int GetWorkCount(CONSTANT.WORKER_TYPE workerType, CONSTANT.WORK_TYPE workType)
		{
			return op_works.Count((CAOP_Work w) => {
				return w.WorkerType == workerType && w.WorkType == workType;
			});
		}

		public int GetWorkCount(CONSTANT.WORKER_TYPE workerType, string target_tID)
		{
			return op_works.Count((CAOP_Work w) => {
				return w.WorkerType == workerType && w.TargetTid == target_tID;
			});
		}

		public int GetWorkCountCocoon()
		{
			return GetWorkCount(CONSTANT.WORKER_TYPE.AGENT_MEDICAL, CONSTANT.WORK_TYPE.CURE_2);
		}

		/// <summary>
		/// Counts cocoons that have a release work; GetWorkCountCocoon counts CURE_2 works
		/// themselves, including any whose target is not in cocoons.
		/// </summary>
		public int GetWorkCountCocoonWithID()
		{
			int i = 0;
			foreach(CAUO_Cocoon cc in this.cocoons)
			{
				if(cc == null) continue;
				if(GetWorkCocconRelease(cc) != null)++i;
			}
			return i;
		}

		public int GetWorkCountComplete()
		{
			// Completed works, leaving out agent medical ones.
			return op_works.Count((CAOP_Work w) => {
				return w.isAgentMedical == false && w.isComplete;
			});
		}

		public List<CAOP_Work> GetWorks(CONSTANT.WORKER_TYPE workerType)
		{
			return op_works.FindAll((CAOP_Work w) => {
				return w.WorkerType == workerType;
			});
		}

		public CAOP_Work GetWorkMedical(CAUO_Agent ag)
		{
			return ag == null ? null : GetWorkMedical(ag.Id);
		}
		
		public CAOP_Work GetWorkMedical(long Id_Agent)
		{
			return op_works.Find(wk => wk.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL && 
			                     wk.WorkType == CONSTANT.WORK_TYPE.CURE && 
			                     wk.TargetId == Id_Agent);
		}

		public long GetWorkIdMedical(CAUO_Agent ag)
		{
			return ag == null ? 0 : GetWorkIdMedical(ag.Id);
		}
		
		/// <summary>
		/// Gives 0 when the agent has no CURE work.
		/// </summary>
		public long GetWorkIdMedical(long Id_Agent)
		{
			CAOP_Work wk = op_works.Find(x => x.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL && 
			                             x.WorkType == CONSTANT.WORK_TYPE.CURE && 
			                             x.TargetId == Id_Agent);
			return wk != null ? wk.Id : 0;
		}

		/// <summary>
		/// A null work counts as stopped. A work also stops when its worker building has zero or
		/// less Hp, or when Food is zero or less, unless it is a cocoon work. With Food 0, a build
		/// work stops but a cocoon release does not.
		/// </summary>
		public bool GetWorkIsStop(CAOP_Work wk)
		{
			if(wk == null) return true;
			CAUO_Building bd = this.GetBuilding(wk.WorkerId);
			if(bd != null)
			{
				if(bd.Hp <= 0) return true;
			}

			if(wk.type_simple != CAOP_Work.TYPE.cocoon)
			{
				if(this.Food <= 0) return true;
			}

			return false;
		}

		/// <summary>
		/// Same buffer handling as GetItemIdsInAgent: slot n goes into index n-1 and out-of-range
		/// slots are left out.
		/// </summary>
		public long[] GetAgentIdsInShip (long id_ship, long[] arr=null)
		{
			if(arr == null) arr = new long[CAUO_Ship.SLOT_AGENT_MAX];
			if(arr.Length != CAUO_Ship.SLOT_AGENT_MAX) Array.Resize(ref arr, CAUO_Ship.SLOT_AGENT_MAX);
			Array.Clear(arr, 0, CAUO_Ship.SLOT_AGENT_MAX);

			foreach(CAUO_Agent ag in agents)
			{
				if(ag.ShipId == id_ship)
				{
					if(ag.ShipSlotNo >= 1 && ag.ShipSlotNo <= CAUO_Ship.SLOT_AGENT_MAX)
					{
						arr[ag.ShipSlotNo-1] = ag.Id;
					}
				}
			}
			return arr;
		}

		public List<CAUO_Agent> GetAgentsInShip(CAUO_Ship sh, List<CAUO_Agent> rlt=null)
		{
			if(rlt == null) rlt = new List<CAUO_Agent>();
			if(sh == null) return rlt;
			return GetAgentsInShip(sh.Id, rlt);
		}

		/// <summary>
		/// Appends to the given list without clearing it, so passing one list for several ships
		/// gathers all their agents.
		/// </summary>
		public List<CAUO_Agent> GetAgentsInShip (long id_ship, List<CAUO_Agent> rlt=null)
		{
			if(rlt == null) rlt = new List<CAUO_Agent>();
			foreach(CAUO_Agent ag in agents)
			{
				if(ag.ShipId == id_ship)
				{
					if(ag.ShipSlotNo >= 1 && ag.ShipSlotNo <= CAUO_Ship.SLOT_AGENT_MAX)
					{
						rlt.Add(ag);
					}
				}
			}
			return rlt;
		}

		public int GetAgentCountInShip( long id_ship )
		{
			// Counts every agent with this ShipId, including slot numbers outside the valid range
			// that GetAgentsInShip leaves out.
			return agents.Count (ag => ag.ShipId == id_ship);
		}

		public CAUO_Agent GetAgentInShipAt (long Id_ship, int slotNo_1_to_4)
		{
			CAUO_Agent equipped = agents.Find (agt => agt.ShipId == Id_ship && agt.ShipSlotNo == slotNo_1_to_4);
			return equipped;
		}

		public bool HasAgentInShip (long Id_ship)
		{
			// Ids of zero or less give false without searching.
			if (Id_ship <= 0)
				return false;
			CAUO_Agent equipped = agents.Find (agt => agt.ShipId == Id_ship);
			return equipped != null;
		}

		public bool HasUseableItemToAgent(long id_agent)
		{
			return HasUseableItemToAgent(GetAgent(id_agent));
		}

		public bool HasUseableItemToAgent(CAUO_Agent ag)
		{
			return ag == null ? false : items.Find(it => it.CheckAgentUseable(ag)) != null;
		}

		public List<CAUO_Item> GetItemsAgentUseable (long id_agent)
		{
			CAUO_Agent ag = GetAgent(id_agent);
			if(ag == null) return new List<CAUO_Item>();
			return items.FindAll(it => it.CheckAgentUseable(ag));
		}

		public bool HasBuildManagable(BUILD_TGROUP tgroup)
		{
			// True when some agent can manage this group and does not manage any building yet.
			return agents.FindIndex(ag => ag.CheckBuildManagable(tgroup) && this.GetBuildAgentManaging(ag) == null) >= 0;
		}

		public int GetBuildCountLvOver(string tid)
		{
			CACFG_Building cfg_bd = CACFG_Building.Get(tid);
			if(cfg_bd == null) return 0;

			return buildings.Count(bd => bd.TgroupString == cfg_bd.TgroupString && bd.config.Lv >= cfg_bd.Lv);
		}

		public CAUO_Cocoon GetCocoon(long id)
		{
			return this.cocoons.Find(cc => cc.Id == id);
		}

		/// <summary>
		/// With isNotWorking set, cocoons that already have a release work are skipped.
		/// </summary>
		public CAUO_Cocoon GetCocoonFirst(string tid, bool isNotWorking)
		{
			if(isNotWorking)
			{
				return this.cocoons.Find(cc => cc.Tid == tid && this.GetWorkCocconRelease(cc) == null);
			}
			else
			{
				return this.cocoons.Find(cc => cc.Tid == tid);
			}
		}

		/// <summary>
		/// Skips research the user already has. An iTier of 0 counts all tiers; otherwise only that
		/// tier is counted.
		/// </summary>
		public int GetResearchCountExcuteable(int iTier=0)
		{
			List<CACFG_Research> l = CACFG_Research.table.GetList();
			Dic<string, CAUO_Research> user_researchs = CAPlay.user.research;
			return l.Count(r => {
				if(user_researchs.ContainsKey(r.Tid)) return false;
				if(iTier>0 && r.Tier != iTier) return false;
				return CheckResearch(r) == CAHaven.ExcuteStatus.S6_EXCUTEABLE;
			});
		}

		public int GetCountCreateBuildNewExcutable()
		{
			return this.GetListCreateBuildNewExcutable().Count;
		}
		/// <summary>
		/// Removes upgrade recipes without a target, recipes whose building is not new, and recipes
		/// below S6. A null target tid leaves BeforeTid unchecked.
		/// </summary>
		public List<CACFG_Create_Building> GetListCreateBuildNewExcutable()
		{
			List<CACFG_Create_Building> l = CACFG_Create_Building.GetList();
			l.RemoveAll(obj => {
				if (obj.isUpgrade && this.GetCreateUpgradeTarget(obj) == null) return true;
				if (this.GetCreateBuildIsNew(obj) == false) return true;
				return CheckCreation(obj, null) != CAHaven.ExcuteStatus.S6_EXCUTEABLE;
			});
			return l;
		}
		public bool GetHasCreateBuildNewExcutable()
		{
			List<CACFG_Create_Building> l = CACFG_Create_Building.GetList();
			return l.Find(cb => {
				return ((cb.isUpgrade == false) || (cb.isUpgrade == true && this.GetCreateUpgradeTarget(cb) != null)) && 
						(this.GetCreateBuildIsNew(cb)  == true && CheckCreation(cb, null) == CAHaven.ExcuteStatus.S6_EXCUTEABLE);
			}) != null;
		}

		/// <summary>
		/// Not new if a building of the same group at the recipe level or higher exists, or if a
		/// build_new work for this recipe's Tid is already running.
		/// </summary>
		public bool GetCreateBuildIsNew(CACFG_Create_Building r)
		{
			if(buildings.Find(bd => bd.TgroupString == r.TgroupString && bd.Lv >= r.Lv) != null) return false;
			if(this.op_works.Find(wk => wk.type_simple == CAOP_Work.TYPE.build_new && wk.TargetTid == r.Tid) != null) return false;
			return true;
		}

		public CA.ServerData.CASD_Invasion GetInvasion(long l_Id_Invasion)
		{
			return invasions.Find(iv => iv.Id == l_Id_Invasion);
		}
	}
}
