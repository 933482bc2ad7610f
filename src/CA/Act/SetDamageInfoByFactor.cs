/*
 * Builds a hit from attack data and a factor object instead of a frame event: each tunable value
 * is evaluated with Caculate(cs, of, true), with fallbacks when a formula is absent. The overrides
 * read damage and buffs from the stored attack data, and every instance reports itself as a skill.
 */
using UnityEngine;

using CA.GActData;



namespace CA.Act
{
	public class SetDamageInfoByFactor : SetDamageInfo
	{
		public readonly CA.GActObject.GAOFactor factor;
		public readonly GADF_FxSub_Attack fx;

		/// <summary>
		/// fx and factor stay null on this path, so GetDamage returns 0 and add_buff returns null.
		/// </summary>
		public SetDamageInfoByFactor(Vector2 pos , FRAME_EVENT fe, ChrState cs, int i_damage = 0) 
		: base(pos, fe, cs, i_damage){
			
		}
		
		
		public SetDamageInfoByFactor (
			Vector2 pos , 
			GADF_FxSub_Attack gfa, 
			ChrState cs, 
			CA.GActObject.GAOFactor of 
		){
			// Position and fx are set before SetFromActData, which reads position.x for attraction
			// and fx.damage for the effect size.
			position = pos;			
			factor = of;
			
			_chrInvoker = cs;
			
			fx = gfa;
			SetFromActData(gfa, cs, of);
		}
		
		
		
		public override GADBuffAdd[] add_buff{
			get{ 
				return (fx == null)?null:fx.add_buff;
			}
		}
		
		
		public override bool isSkill{ 
			get{
				return true;
			}
		}
		
		/// <summary>
		/// Returns 0 when any link of fx.damage.value is missing; otherwise evaluates it with the
		/// invoker and factor, ignoring both extra arguments.
		/// </summary>
		public override int GetDamage(int i_add_dps= 0, int i_add_tech = 0){
			
			return (fx == null 
				|| fx == null
				|| fx.damage == null
				|| fx.damage.value == null)?0: fx.damage.value.Caculate(
				_chrInvoker, factor, true
				);
		}
		
		public void SetFromActData(GADF_FxSub_Attack gfa, ChrState cs, CA.GActObject.GAOFactor of)
		{
			// Any null argument returns early, leaving defaults such as Id_damage 0 and a zero
			// range.
			if(gfa == null 
				|| cs == null
				|| of == null) return;

			Id_damage = GetNextDID();
			range.x = (gfa.range_x != null)?gfa.range_x.Caculate(cs, of, true):100;
			range.y = (gfa.range_y != null)?gfa.range_y.Caculate(cs, of, true):100;
			// A missing range formula or one evaluating to 0 both end as 100.
			if(range.x == 0) range.x = 100;
			if(range.y == 0) range.y = 100;

			int victimLv = (cs != null)?cs.level:0;


			if(cs != null) this.isEnemyAttack = !cs.isPlayer;

			// With no frame event, thisFrameDisable reads false.
			this.frame_event = null;
			this.subType = string.Empty;
			this.Pull = gfa.is_pull;
			this.victimLv = victimLv;
			
			
			this.pulse = (gfa.pulse != null)?GetPulse(gfa.pulse.Caculate(cs, of, true), cs):0;
			this.impactType = IMPACT_TYPE.Normal;
			this.headAche = 1;

			this.pauseTime = (gfa.time_pause != null)?gfa.time_pause.Caculate(cs, of, true):0;
			this.hitRotate = 0;
			this.hitRotateRandom = 0;
			this.hitPositionRandom = 0;
			this.effect = EFFECT.NONE;

			int el_type = (gfa.damage != null)?gfa.damage.el:0;
			if(el_type == 0 && cs != null){
				el_type = cs.elementAttackType;
			}
			this.el_type = el_type;
			
			this.stiffTime = (gfa.time_stiff != null)?gfa.time_stiff.Caculate(cs, of, true):0;
			this.superArmorBreak = gfa.absolute_super_armor_break_lv;
			this.hitAllPause = gfa.time_all_pause;
			
			this.pgEffectNum = 0;
			this.pgEffectSize = (fx.damage != null)?fx.damage.effect_scale:1f;
			if(pgEffectSize == 0) pgEffectSize = 1f;
			this.sound = null;
			this.dmFontSize = 1;
			this.absolutePulseLv = gfa.absolute_pulse_lv;
			this.absolutePushLv = gfa.absolute_push_lv;
			this.specialSkAdd = 0;
			this.absoluteStiffLv = gfa.absolute_stiff_lv;
			this.guardCrashLv = gfa.absolute_guard_crush_lv;
			
			this.hitAllPauseButMyFx = 0;
			
			pushX = (gfa.push_x != null)?gfa.push_x.Caculate(cs, of, true):0;
			pushY = (gfa.push_y != null)?gfa.push_y.Caculate(cs, of, true):0;
			
			attractX = (gfa.is_attract)?position.x:0f;
			
			
			sizeSpecial = null;
			// skillNum 0 here does not change isSkill, which is overridden to true.
			this.skillNum = 0;
			
			
			// The hit limit defaults to 1 without a formula.
			_hitMaxCount = (gfa.max_hit_count != null)?gfa.max_hit_count.Caculate(cs, of, true):1;
		}
	}
}
