namespace CA
{
	/// <summary>
	/// Kinds of currency and resource. The resources have two names each, equal values:
	/// rsc_a = rscA ... rsc_d = rscD (refined), rsc_ra = rscA_raw ... rsc_rd = rscD_raw (raw).
	/// point_challenge is the raid ticket.
	/// </summary>
	public enum CAItemType
	{
		none,
		food,
		nyang,
		sphere,
		point_fame,
		point_time,
		point_challenge,
		rscA,
		rscB,
		rscC,
		rscD,
		rscA_raw,
		rscB_raw,
		rscC_raw,
		rscD_raw,

		rsc_a	= rscA,
		rsc_b	= rscB,
		rsc_c	= rscC,
		rsc_d	= rscD,
		rsc_ra	= rscA_raw,
		rsc_rb	= rscB_raw,
		rsc_rc	= rscC_raw,
		rsc_rd	= rscD_raw,
	}
}
