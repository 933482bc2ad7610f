namespace CA.GActData
{
	/// <summary>
	/// A scripted attack. A formula left null means the default SetDamageInfoByFactor gives it
	/// (range 100, one hit, 0 for the rest).
	/// </summary>
	public class GADF_FxSub_Attack
	{
		public GADBuffAdd[] add_buff;
		public GADF_FxSub_Damage damage;

		public GADFormula range_x;
		public GADFormula range_y;
		public GADFormula pulse;
		public GADFormula time_pause;
		public GADFormula time_stiff;
		public GADFormula push_x;
		public GADFormula push_y;
		public GADFormula max_hit_count;

		public bool is_pull;
		public bool is_attract;

		public int absolute_super_armor_break_lv;
		public int time_all_pause;
		public int absolute_pulse_lv;
		public int absolute_push_lv;
		public int absolute_stiff_lv;
		public int absolute_guard_crush_lv;
	}

	/// <summary>
	/// The damage of a scripted attack: its formula, its element (0: the attacker's) and the scale
	/// of its effect (0: unchanged).
	/// </summary>
	public class GADF_FxSub_Damage
	{
		public GADFormula value;
		public int el;
		public float effect_scale;
	}
}
