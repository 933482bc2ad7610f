/*
 * Carries the parameters of one hit from an attacker to its targets: position, flinch, push,
 * pause, stiffness, element, effects, per-role multipliers and hit limits. An instance is filled
 * from an animation frame event (constructor and SetFromFrameEvent), from a field effect
 * (SetFromJangpan) or as an attack without an attacker (SetAsNonAttacker). The latter two draw a
 * fresh ID from a static counter shared by all instances and install a dummy frame event.
 * GetDamage later uses the stored formula and invoker when both exist, otherwise the flat value.
 */
using System;
using UnityEngine;


namespace CA.Act
{
	public class SetDamageInfo
	{	
		public int Id_damage;
		public bool Pull;
		public int victimLv;
		public FRAME_EVENT frame_event;
		public Vector2 position;
		public Vector2 range;
		public int FOETickInterval;

		public int pulse;//ひるみ判定; 0:なし 1~:あり
		public IMPACT_TYPE impactType;
		public int absolutePulseLv;
		public int absolutePushLv;
		public int absoluteStiffLv;
		public int headAche;
		public int pauseTime;
		public int hitRotate;
		public int hitRotateRandom;
		public int hitPositionRandom;
		public int el_type;
		public EFFECT effect;

		public int skillNum;//0:チャージ打ち 1~:スキル
		public int action;
		public string subType = string.Empty;
		public int stiffTime;
		public int superArmorBreak;
		public CsSpineMissile con_missile;
		public int hitAllPause;
		public bool isChecked;

		public int pgEffectNum;
		public float pgEffectSize = 1f;
		public SOUND_EVENT sound;
		public int hitCount;
		protected int _hitMaxCount;
		public float dmFontSize = 1f;
		public int specialSkAdd;
		public float allyHeal;
		public int allyHealLimit;

		public bool guardBreak;

		public SizeSpecial[] sizeSpecial;
		public int stunFrame;

		public int hitAllPauseButMyFx;

		public float pushX;
		public float pushY;
		public bool isEnemyAttack;
		public int guardCrashLv;
		public PullingStun pullingStun;
		public float impTank = 1f;
		public float impDeal = 1f;
		public float impLong = 1f;
		public float impSurp = 1f;

		public float attractX;
		
		protected int _damage;
		protected ACCalculator _damageFormula;
		protected ChrState _chrInvoker;
		protected double _rate_damage = 1;

		public SetDamageInfo(){}

		

		
		public SetDamageInfo (Vector2 pos , FRAME_EVENT fe, ChrState cs, int i_damage = 0)
		{
			// Position is assigned before SetFromFrameEvent because that method copies position.x
			// into attractX when the event attracts.
			position = pos;
			SetFromFrameEvent(fe, cs);

			// i_damage only survives when fe is null; with an event, fe.damage replaces it and the
			// event's formula plus cs are kept for GetDamage.
			_damage = i_damage;
			if(fe != null){
				_damageFormula = fe.damageCalc;
				_chrInvoker = cs;

				_damage = fe.damage;
			}
		}










		//################### static ###################

		protected static int __last_damage_id = 0;
		/// <summary>
		/// IDs start at 1 after ResetClass and grow by one per call, so IDs handed out before a
		/// reset can repeat.
		/// </summary>
		public static int GetNextDID() {
			__last_damage_id++;
			return __last_damage_id;
		}

		public static void ResetClass() {
			__last_damage_id = 0;
		}

		/// <summary>
		/// A fifth of the level is added before truncating: pulse 2 at level 23 gives (int)(2 +
		/// 4.6) = 6; pulse 0 stays 0 and a null character leaves pulse as is.
		/// </summary>
		public static int GetPulse(int pulse, ChrState cs){
			if(pulse == 0) return 0;
			if(cs == null) return pulse;
			return (int)((pulse) + (cs.level / 5.0));
		}

		//##################### property ################

		public virtual GActData.GADBuffAdd[] add_buff{
			get{ 
				return (frame_event == null)?null:frame_event.add_buff_parsed;
			}
		}


		public bool isFOE{
			get{
				return FOETickInterval > 0;
			}
		}

		public virtual bool isSkill{ 
			get{
				return skillNum > 0;
			}
		}

		public MISSILE missile{
			get{
				return (con_missile != null && con_missile.frame_event != null)?
				con_missile.frame_event.missile
				:null;			
			}
		}

		public int hitMaxCount{
			get{
				return _hitMaxCount;
			}
		}

		public bool thisFrameDisable{
			get{
				return (frame_event != null)?frame_event.thisFrameDisable:false;
			}
		}

		public ChrState chrInvoker{
			get{
				return _chrInvoker;
			}
		}

		public double rate_damage{
			get{
				return _rate_damage;
			}
		}

		/// <summary>
		/// The formula is used only when an invoking character is also set, and only it receives
		/// the extra dps and tech values; the flat _damage ignores them.
		/// </summary>
		public virtual int GetDamage(int i_add_dps= 0, int i_add_tech = 0){
			int dmg = _damage;

			if(_damageFormula != null && _chrInvoker != null){
				dmg = _damageFormula.Caculate(_chrInvoker, 0, i_add_dps, i_add_tech, 0);
			}

			return dmg;
		}

		public void SetHitMaxCount(int i){
			_hitMaxCount = i;
		}





		/// <summary>
		/// Counts frames until a running total of speeds falls to 0.5 or below; speed starts at
		/// pushY*0.2 and drops each frame by a fifth of its size, at least 0.8. For pushY 10:
		/// speeds 1.2, 0.4, -0.4, -1.2 give totals 1.2, 1.6, 1.2, 0.0, so 3; pushY 0 gives 0.
		/// </summary>
		public static int GetAirTime(float pushY){
			float n_push = pushY * 0.2f;
			int time = 0;
			float sum = 0f;
			while(true){
				
				n_push -= Math.Abs(Math.Max(Math.Abs(n_push), 4f) * 0.2f);
				sum += n_push;
				if(sum <= 0.5){
					n_push = 0;
					sum = 0;
					break;
				}
				time++;
			}
			return time;
		}

		/// <summary>
		/// 距離を与えられて Vector2に変換
		/// </summary>
		/// <returns>The to push power.</returns>
		public static Vector2 DistanceToPushPower(float pushX, float pushY, int i_weight_def){
			// Both distances are scaled by the rate for i_weight_def first, so the air-time lookup
			// below uses the scaled pushY.
			pushX *= AC.Util_GetPushRateByWeight(i_weight_def);
			pushY *= AC.Util_GetPushRateByWeight(i_weight_def);

			Vector2 pow;
			pow = new Vector2();
			if(pushY != 0){
				//空中にある時間
				pow.y = pushY * 0.2f;
				// Horizontal speed spreads pushX over the air frames: scaled pushY 10 and pushX 30
				// give y 2, 3 frames, x 10; zero frames fall back to pushX/3.33, as a ground-only
				// push does.
				int time = GetAirTime(pushY);
				pow.x = (time==0)?pushX/3.33f:pushX/(float)time;
			}

			if(pushY == 0 && pushX != 0){
				pow.x = pushX/3.33f;
			}
			return pow;
		}

		public void SetHitRotateAsRandom(int v){
			// Integer halving plus Unity's int Range, whose max is exclusive: v 90 yields -45..44,
			// and v 0 or 1 yields 0.
			hitRotate = UnityEngine.Random.Range(v / 2 * -1, v / 2);
		}


		public void SetFromFrameEvent(FRAME_EVENT fe, ChrState cs)
		{
			if(fe == null) return;

			int victimLv = (cs != null)?cs.level:0;

			this.frame_event = fe;


			this.subType = fe.subType;
			this.Pull = fe.isPulling;
			this.victimLv = victimLv;


			this.pulse = GetPulse(fe.pulse, cs);
			this.impactType = (IMPACT_TYPE)fe.impactType;
			this.headAche = fe.headAche;
			this.pauseTime = fe.pauseTime;
			this.hitRotate = fe.hitRotate;
			this.hitRotateRandom = fe.hitRotateRandom;
			this.hitPositionRandom = fe.hitPositionRandom;

			// effect falls back to the character's attack element when the event gives 0, but
			// el_type is set to the character's element whenever cs exists, whatever the event
			// says.
			int el_type = fe.elementType;
			if(el_type == 0 && cs != null){//通常攻撃とか遊びで特に決めてなかったら。
				el_type = cs.elementAttackType;
			}
			this.effect = (EFFECT)el_type;
			if(cs != null) this.el_type = cs.elementAttackType;
			
			this.stiffTime = fe.stiffTime;
			this.superArmorBreak = fe.superArmorBreak;
			this.hitAllPause = fe.hitAllPause;

			this.pgEffectNum = fe.pgEffectNum;
			this.pgEffectSize = fe.pgEffectSize;
			this.sound = fe.sound;
			this.dmFontSize = fe.dmFontSize;
			this.absolutePulseLv = fe.absolutePulseLv;
			this.absolutePushLv = fe.absolutePushLv;
			this.specialSkAdd = fe.specialSkAdd;
			this.absoluteStiffLv = fe.absoluteStiffLv;
			this.stunFrame = fe.stunFrame;

			this.hitAllPauseButMyFx = fe.hitAllPauseButMyFx;

			pushX = fe.pushX;
			pushY = fe.pushY;

			attractX = (fe.isAttract)?position.x:0f;


			sizeSpecial = fe.sizeSpecial;

			this.impTank = fe.impTank;
			this.impDeal = fe.impDeal;
			this.impLong = fe.impLong;
			this.impSurp = fe.impSurp;
			
		}
		
		public void SetDamageFormula(ACCalculator calc, int i_damage){
			_damageFormula = calc;
			_damage = i_damage;
		}
		
		
		public void SetFromJangpan(
			EffFOE o_jang, 
			int i_skillNum, 
			ChrState chr, 
			double d_rate_damage
			){

			FOETickInterval = o_jang.tickInterval;
			// The effect's element is used unless it is 0, then the character's attack element.
			effect = (EFFECT)((o_jang.elementType == 0)?chr.elementAttackType:o_jang.elementType);
			el_type = (chr != null)?chr.elementAttackType:1; 
			Id_damage = GetNextDID();
			isEnemyAttack = (chr.enemy)?true:false;
			Pull = false;
			skillNum = i_skillNum;
			_hitMaxCount = o_jang.hitMaxCount;
			pulse = 1;
			impactType = IMPACT_TYPE.Normal;
			headAche = 1;
			pauseTime = 10;
			stiffTime = o_jang.stiffTime;
			_rate_damage = d_rate_damage;
			
			_chrInvoker = chr;

			// After this, add_buff and thisFrameDisable read the new dummy event rather than any
			// earlier one.
			SetDamageAsDummyFrameEvent(0);
		}

		public void SetAsNonAttacker(int i_damage,
			int iElementType,
			bool bTargetIsEnemy){
			effect = (EFFECT)iElementType;
			el_type = iElementType;

			// Pulse 0 and a single hit; isEnemyAttack is the opposite of bTargetIsEnemy, and
			// i_damage lands only on the dummy event, not in _damage.
			pulse  = 0;
			Id_damage = GetNextDID();
			isEnemyAttack = (bTargetIsEnemy)?false:true;
			Pull = false;
			skillNum = 0;
			_hitMaxCount = 1;
			impactType = IMPACT_TYPE.Normal;

			SetDamageAsDummyFrameEvent(i_damage);
		}

		public void SetDamageAsDummyFrameEvent(int i_dmg){
			FRAME_EVENT dummy_fe = new FRAME_EVENT();
			dummy_fe.damage = i_dmg;
			frame_event = dummy_fe;
		}

		public int GetPulse(ChrState atk_cs, ChrState def_cs){
			// The level bonus is truncated on its own: pulse 3 with attacker level 23 gives 3 + 4
			// = 7. def_cs must be non-null since its exData is read below.
			int ifinal_pulse = (atk_cs != null)?
				(pulse + (int)(atk_cs.level / 5.0))
				:pulse;

			if(ACSetting.isPVP){
				ifinal_pulse = 0;
			}

			//スーパーアーマー中はひるまない。
			if(def_cs.exData.superArmorLevel < superArmorBreak && !def_cs.exData.heavyArmor){
				ifinal_pulse = 99999999;
			}

			return ifinal_pulse;
		}

		public float GetAmplify(int attackRange){
			// Range codes 1 to 4 pick the tank, deal, long and surp multipliers; any other code
			// gives 1.
			switch(attackRange){
			case 1:
				return this.impTank;
			case 2:
				return this.impDeal;
			case 3:
				return this.impLong;
			case 4:
				return this.impSurp;
			}
			return 1f;
		}

	}
}
