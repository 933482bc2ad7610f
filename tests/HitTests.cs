/*
 * Tests SetDamageInfo and SetDamageInfoByFactor. These hits are built from a frame event, an
 * EffFOE, a bare damage value, or an attack description with a factor. Chr builds the character,
 * and Event builds a frame event whose fields all have different values, so each assertion shows
 * which input a hit field came from. The tests check copied fields, the level-based pulse bonus,
 * damage formulas read from the invoker's stats, push and air-time conversions, amplification by
 * range class, and the class-wide Id_damage counter, which ResetClass zeroes before the tests that
 * count it. ACSetting.isPVP is static and is restored in a finally block.
 */
using CA.Act;
using CA.GActData;
using CA.GActObject;
using UnityEngine;
using Xunit;

namespace CA.Tests
{
	public class HitTests
	{
		/// <summary>
		/// isPlayer and enemy are always set as opposites, and dps and tech default to 0, so a
		/// formula that reads them sees zero unless a test passes values.
		/// </summary>
		static ChrState Chr(int level, int element, int dps = 0, int tech = 0, bool player = true)
		{
			return new ChrState { level = level, elementAttackType = element, dps = dps, tech = tech, isPlayer = player, enemy = !player };
		}

		/// <summary>
		/// Each field gets a different number, so a field copied from the wrong source shows up as
		/// a wrong value; sizeSpecial and add_buff_parsed are arrays whose entries stay null,
		/// because only their identity is compared.
		/// </summary>
		static FRAME_EVENT Event()
		{
			FRAME_EVENT fe = new FRAME_EVENT();
			fe.damage = 55; fe.subType = "slash"; fe.isPulling = true; fe.isAttract = true;
			fe.pulse = 2; fe.impactType = 0; fe.headAche = 1; fe.pauseTime = 7;
			fe.hitRotate = 30; fe.hitRotateRandom = 5; fe.hitPositionRandom = 6; fe.elementType = 2;
			fe.stiffTime = 12; fe.superArmorBreak = 3; fe.hitAllPause = 4; fe.hitAllPauseButMyFx = 8;
			fe.pgEffectNum = 9; fe.pgEffectSize = 1.5f; fe.dmFontSize = 2f; fe.absolutePulseLv = 11;
			fe.absolutePushLv = 13; fe.absoluteStiffLv = 14; fe.specialSkAdd = 15; fe.stunFrame = 16;
			fe.pushX = 40f; fe.pushY = 20f; fe.impTank = 1.1f; fe.impDeal = 1.2f; fe.impLong = 1.3f; fe.impSurp = 1.4f;
			fe.sound = new SOUND_EVENT(); fe.sizeSpecial = new SizeSpecial[1]; fe.add_buff_parsed = new GADBuffAdd[2];
			return fe;
		}

		[Fact]
		public void HitFromFrameEvent_TakesEventFieldsElementAndFormulaDamage()
		{
			FRAME_EVENT fe = Event();
			ChrState cs = Chr(23, 3, 100, 40);
			// The fourth argument is i_damage, which GetDamage returns only when there is no frame
			// event, as checked further down.
			SetDamageInfo hit = new SetDamageInfo(new Vector2(7f, 3f), fe, cs, 999);

			Assert.Same(fe, hit.frame_event);
			Assert.Equal("slash", hit.subType);
			Assert.True(hit.Pull);
			// victimLv takes the passed ChrState's level, 23, which also drives the pulse bonus.
			Assert.Equal(23, hit.victimLv);
			Assert.Equal(6, hit.pulse);   // 2 + 23/5 truncated
			Assert.Equal(IMPACT_TYPE.Normal, hit.impactType);
			// With the event's elementType set to 2, effect follows the event, while el_type (3)
			// still comes from the character's elementAttackType.
			Assert.Equal((EFFECT)2, hit.effect);
			Assert.Equal(3, hit.el_type);
			Assert.Equal(new[] { 1, 7, 30, 5, 6, 12, 3, 4, 8, 9, 11, 13, 14, 15, 16 }, new[] { hit.headAche, hit.pauseTime,
				hit.hitRotate, hit.hitRotateRandom, hit.hitPositionRandom, hit.stiffTime, hit.superArmorBreak, hit.hitAllPause,
				hit.hitAllPauseButMyFx, hit.pgEffectNum, hit.absolutePulseLv, hit.absolutePushLv, hit.absoluteStiffLv,
				hit.specialSkAdd, hit.stunFrame });
			// attractX equals the position's x, 7, because isAttract is set on the event.
			Assert.Equal(new[] { 1.5f, 2f, 40f, 20f, 7f }, new[] { hit.pgEffectSize, hit.dmFontSize, hit.pushX, hit.pushY, hit.attractX });
			Assert.Same(fe.sound, hit.sound);
			Assert.Same(fe.sizeSpecial, hit.sizeSpecial);
			Assert.Same(fe.add_buff_parsed, hit.add_buff);
			Assert.Same(cs, hit.chrInvoker);
			Assert.Equal(55, hit.GetDamage());   // the event's damage replaces i_damage

			// No element on the event: the attacker's fills in; no attract: no pull point.
			fe.elementType = 0;
			fe.isAttract = false;
			// No i_damage argument is given here; the event still decides the damage.
			hit = new SetDamageInfo(new Vector2(7f, 3f), fe, cs);
			Assert.Equal((EFFECT)3, hit.effect);
			Assert.Equal(0f, hit.attractX);

			// A formula computes from the invoker's stats plus the extra dps and tech.
			fe.damageCalc = new ACCalculator("10 + 2*dps + tech/4 + level");
			hit = new SetDamageInfo(new Vector2(0f, 0f), fe, cs);
			// With dps 100, tech 40 and level 23: 10 + 2*100 + 40/4 + 23 = 243.
			Assert.Equal(10 + 200 + 10 + 23, hit.GetDamage());
			// The two arguments are added to dps and tech: dps 105 gives 210, and tech 48 gives
			// 48/4 = 12.
			Assert.Equal(10 + 210 + 12 + 23, hit.GetDamage(5, 8));
			// Without an invoker the event's damage stands; without an event, i_damage.
			Assert.Equal(55, new SetDamageInfo(new Vector2(0f, 0f), fe, null).GetDamage());
			Assert.Equal(999, new SetDamageInfo(new Vector2(0f, 0f), null, cs, 999).GetDamage());
			// A formula set later replaces the fixed damage.
			hit.SetDamageFormula(new ACCalculator("-level + 1.15*100 - tech/8"), 0);
			// The new formula reads the same invoker: tech 40 gives 40/8 = 5, so -23 + 115 - 5 =
			// 87.
			Assert.Equal(-23 + 115 - 5, hit.GetDamage());
		}

		[Fact]
		public void StaticGetPulse_AddsOnePerFiveLevels()
		{
			// The bonus is level/5, truncated: level 0 adds 0, level 23 adds 4, and a null
			// character adds nothing.
			Assert.Equal(2, SetDamageInfo.GetPulse(2, Chr(0, 0)));
			Assert.Equal(6, SetDamageInfo.GetPulse(2, Chr(23, 0)));
			Assert.Equal(2, SetDamageInfo.GetPulse(2, null));
		}

		[Fact]
		public void GetPulse_AtkDef_PvpAndSuperArmour()
		{
			SetDamageInfo hit = new SetDamageInfo();
			hit.pulse = 2;
			hit.superArmorBreak = 3;
			ChrState atk = Chr(23, 0);
			ChrState def = Chr(0, 0, player: false);
			def.exData.superArmorLevel = 5;
			try{
				Assert.Equal(6, hit.GetPulse(atk, def));
				Assert.Equal(2, hit.GetPulse(null, def));
				ACSetting.isPVP = true;
				// In PVP the same hit gives no pulse, because the victim's superArmorLevel 5 is
				// above the hit's superArmorBreak 3.
				Assert.Equal(0, hit.GetPulse(atk, def));
				// Armour below the hit's break: a forced flinch, in PVP too.
				def.exData.superArmorLevel = 1;
				// With armour level 1 below break level 3, the forced flinch returns 99999999 even
				// in PVP.
				Assert.Equal(99999999, hit.GetPulse(atk, def));
				def.exData.heavyArmor = true;
				// heavyArmor wins over the break check and brings the pulse back to 0.
				Assert.Equal(0, hit.GetPulse(atk, def));
			}
			finally{
				// isPVP is static, so it is reset even when an assertion throws; otherwise later
				// tests would run in PVP.
				ACSetting.isPVP = false;
			}
		}

		[Fact]
		public void AirTimeAndPushPower()
		{
			Assert.Equal(0, SetDamageInfo.GetAirTime(0f));
			// A push height of 20 gives an air time of 8, and a height of 0 gives none.
			Assert.Equal(8, SetDamageInfo.GetAirTime(20f));

			// pushY 0: x over 3.33, weight 100 halves it.
			Vector2 pow = SetDamageInfo.DistanceToPushPower(30f, 0f, 100);
			// Weight 100 halves 30 to 15 before the division by 3.33.
			Assert.Equal(15 / 3.33, pow.x, 4);
			Assert.Equal(0f, pow.y);
			pow = SetDamageInfo.DistanceToPushPower(0f, 0f, 0);
			Assert.Equal(0f, pow.x);
			Assert.Equal(0f, pow.y);
			// pushY not 0: y a fifth of it, x spread over the air time.
			pow = SetDamageInfo.DistanceToPushPower(40f, 20f, 0);
			// y is 20/5 = 4, and x is 40 spread over the air time of 8 for height 20, giving 5.
			Assert.Equal(4.0, pow.y, 4);
			Assert.Equal(5.0, pow.x, 4);
			pow = SetDamageInfo.DistanceToPushPower(10f, 2f, 0);
			Assert.Equal(0.4, pow.y, 4);
			// y is 2/5 = 0.4, while x matches the pushY 0 rule, 10/3.33, rather than being spread
			// over an air time.
			Assert.Equal(10 / 3.33, pow.x, 4);
		}

		[Fact]
		public void SetFromJangpan_And_SetAsNonAttacker()
		{
			// The counter restarts here, so the three hits below get Id_damage 1, 2 and 3 in
			// creation order.
			SetDamageInfo.ResetClass();
			EffFOE foe = new EffFOE();
			foe.tickInterval = 30; foe.hitMaxCount = 5; foe.stiffTime = 8;
			ChrState chr = Chr(1, 4, player: false);
			SetDamageInfo hit = new SetDamageInfo();
			// The foe's elementType is 0, so effect falls back to the character's element 4; the
			// rate of 0.5 is stored as rate_damage.
			hit.SetFromJangpan(foe, 2, chr, 0.5);
			Assert.Equal(1, hit.Id_damage);
			Assert.True(hit.isFOE);
			Assert.Equal((EFFECT)4, hit.effect);
			Assert.Equal(4, hit.el_type);
			// isEnemyAttack follows chr.enemy, which Chr sets because player is false.
			Assert.True(hit.isEnemyAttack);
			Assert.False(hit.Pull);
			Assert.True(hit.isSkill);
			Assert.Equal(5, hit.hitMaxCount);
			// pulse, headAche and pauseTime are fixed at 1, 1 and 10; stiffTime comes from the
			// foe.
			Assert.Equal(new[] { 1, 1, 10, 8 }, new[] { hit.pulse, hit.headAche, hit.pauseTime, hit.stiffTime });
			Assert.Equal(IMPACT_TYPE.Normal, hit.impactType);
			Assert.Equal(0.5, hit.rate_damage);
			Assert.Same(chr, hit.chrInvoker);
			// SetFromJangpan leaves a non-null frame_event whose damage is 0.
			Assert.Equal(0, hit.frame_event.damage);
			foe.elementType = 2;
			chr.enemy = false;
			hit = new SetDamageInfo();
			hit.SetFromJangpan(foe, 0, chr, 1);
			Assert.Equal(2, hit.Id_damage);
			// The foe's own elementType 2 now sets effect, while el_type stays the character's 4.
			Assert.Equal((EFFECT)2, hit.effect);
			Assert.Equal(4, hit.el_type);
			Assert.False(hit.isEnemyAttack);

			hit = new SetDamageInfo();
			// Damage 70 goes into a new frame event, and element 3 sets both effect and el_type;
			// the bool maps to isEnemyAttack inverted, as the call with false shows.
			hit.SetAsNonAttacker(70, 3, true);
			Assert.Equal(3, hit.Id_damage);
			Assert.Equal((EFFECT)3, hit.effect);
			Assert.Equal(3, hit.el_type);
			Assert.Equal(0, hit.pulse);
			Assert.False(hit.isEnemyAttack);
			Assert.False(hit.isSkill);
			Assert.Equal(1, hit.hitMaxCount);
			Assert.Equal(70, hit.frame_event.damage);
			hit.SetAsNonAttacker(70, 3, false);
			Assert.True(hit.isEnemyAttack);
		}

		[Fact]
		public void GetAmplify_ByRange()
		{
			SetDamageInfo hit = new SetDamageInfo(new Vector2(0f, 0f), Event(), null);
			// Range classes 1 to 4 pick impTank, impDeal, impLong and impSurp; any other value
			// gives 1.
			Assert.Equal(new[] { 1.1f, 1.2f, 1.3f, 1.4f, 1f, 1f }, new[] { hit.GetAmplify(1), hit.GetAmplify(2),
				hit.GetAmplify(3), hit.GetAmplify(4), hit.GetAmplify(0), hit.GetAmplify(5) });
		}

		/// <summary>
		/// Each formula reads a different input (dps, tech, level or factor), so every result shows
		/// which input it used.
		/// </summary>
		static GADF_FxSub_Attack Attack()
		{
			GADF_FxSub_Attack gfa = new GADF_FxSub_Attack();
			gfa.damage = new GADF_FxSub_Damage();
			gfa.damage.value = new GADFormula("dps*factor + tech");
			gfa.pulse = new GADFormula("2");
			gfa.time_pause = new GADFormula("3 + factor*2");
			gfa.time_stiff = new GADFormula("level");
			gfa.push_x = new GADFormula("40");
			gfa.push_y = new GADFormula("20");
			gfa.is_pull = true; gfa.is_attract = true;
			gfa.absolute_super_armor_break_lv = 2; gfa.time_all_pause = 5; gfa.absolute_pulse_lv = 1;
			gfa.absolute_push_lv = 6; gfa.absolute_stiff_lv = 3; gfa.absolute_guard_crush_lv = 4;
			gfa.add_buff = new GADBuffAdd[1];
			return gfa;
		}

		/// <summary>
		/// Only rate is set, and the formulas read it as factor.
		/// </summary>
		static GAOFactor Factor(float rate)
		{
			return new GAOFactor { rate = rate };
		}

		[Fact]
		public void ByFactor_RangesDamageAndFields()
		{
			SetDamageInfo.ResetClass();
			GADF_FxSub_Attack gfa = Attack();
			ChrState cs = Chr(10, 2, 200, 30);
			SetDamageInfoByFactor hit = new SetDamageInfoByFactor(new Vector2(9f, 1f), gfa, cs, Factor(1.5f));
			Assert.Equal(1, hit.Id_damage);
			// With no range formulas, both axes default to 100.
			Assert.Equal(100f, hit.range.x);
			Assert.Equal(100f, hit.range.y);
			Assert.Equal(330, hit.GetDamage());          // 200*1.5 + 30
			Assert.False(hit.isEnemyAttack);
			Assert.Null(hit.frame_event);
			Assert.Equal("", hit.subType);
			Assert.True(hit.Pull);
			Assert.Equal(10, hit.victimLv);
			Assert.Equal(4, hit.pulse);                  // 2 + 10/5
			// The attack sets no effect, so effect is NONE and el_type comes from the character's
			// element 2.
			Assert.Equal(EFFECT.NONE, hit.effect);
			Assert.Equal(2, hit.el_type);
			// pauseTime is 3 + 1.5*2 = 6, and stiffTime reads level 10; hitMaxCount defaults to 1
			// and skillNum to 0.
			Assert.Equal(new[] { 6, 10, 2, 5, 1, 6, 3, 4, 1, 0 }, new[] { hit.pauseTime, hit.stiffTime, hit.superArmorBreak,
				hit.hitAllPause, hit.absolutePulseLv, hit.absolutePushLv, hit.absoluteStiffLv, hit.guardCrashLv,
				hit.hitMaxCount, hit.skillNum });
			// pgEffectSize defaults to 1 when there is no effect_scale, and attractX is the
			// position's x, 9.
			Assert.Equal(new[] { 1f, 40f, 20f, 9f }, new[] { hit.pgEffectSize, hit.pushX, hit.pushY, hit.attractX });
			Assert.True(hit.isSkill);

			gfa.range_x = new GADFormula("50 + level");
			gfa.range_y = new GADFormula("0*dps");
			gfa.max_hit_count = new GADFormula("factor*2");
			gfa.damage.el = 5;
			gfa.damage.effect_scale = 1.25f;
			gfa.damage.value = new GADFormula("tech/4 - level");
			gfa.is_attract = false;
			hit = new SetDamageInfoByFactor(new Vector2(9f, 1f), gfa, Chr(10, 2, 200, 30, false), Factor(1.5f));
			Assert.Equal(2, hit.Id_damage);
			// range_x is 50 + 10 = 60; range_y evaluates to 0, yet the range stays 100, so a zero
			// result keeps the default.
			Assert.Equal(60f, hit.range.x);
			Assert.Equal(100f, hit.range.y);
			// factor*2 with rate 1.5 gives 3.
			Assert.Equal(3, hit.hitMaxCount);
			// damage.el 5 overrides the character's element 2.
			Assert.Equal(5, hit.el_type);
			Assert.Equal(1.25f, hit.pgEffectSize);
			Assert.Equal(0f, hit.attractX);
			Assert.True(hit.isEnemyAttack);
			Assert.Equal(-2, hit.GetDamage());           // 7.5 - 10, truncated toward zero

			gfa.damage = null;
			// GetDamage reads gfa.damage when it is called, not when the hit is built, so clearing
			// it afterwards gives 0.
			Assert.Equal(0, hit.GetDamage());

			// A missing factor leaves every field at its default.
			hit = new SetDamageInfoByFactor(new Vector2(9f, 1f), Attack(), cs, null);
			Assert.Equal(0, hit.Id_damage);
			Assert.Equal(0f, hit.range.x);
			Assert.Equal(0, hit.hitMaxCount);

			// Built from a frame event: no scripted attack, no damage.
			hit = new SetDamageInfoByFactor(new Vector2(0f, 0f), Event(), cs, 999);
			Assert.Equal(0, hit.GetDamage());
			Assert.True(hit.isSkill);
		}

		[Fact]
		public void ByFactor_AddBuff_WithAndWithoutFx()
		{
			GADF_FxSub_Attack gfa = Attack();
			ChrState cs = Chr(10, 2);
			// add_buff is the attack's own array instance; with no attack, or when built from a
			// frame event, it is null.
			Assert.Same(gfa.add_buff, new SetDamageInfoByFactor(new Vector2(0f, 0f), gfa, cs, Factor(1f)).add_buff);
			Assert.Null(new SetDamageInfoByFactor(new Vector2(0f, 0f), null, cs, Factor(1f)).add_buff);
			Assert.Null(new SetDamageInfoByFactor(new Vector2(0f, 0f), Event(), cs).add_buff);
		}
	}
}
