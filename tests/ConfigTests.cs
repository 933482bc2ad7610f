/*
 * Tests of the app settings that CAPlayConst reads from client data, of the four-slot resource
 * sets CAResourceSet and CAResourceSetBool, and of CAHavenReport.Parse. Each test builds its input
 * as Newtonsoft JSON, passes it to a static initializer or a parse method, and asserts the values
 * read back. CAPlayConst and the CAPlay user are static state, so PlayConstTests resets the user
 * around each test and puts an empty settings root back afterwards. Tests that touch CAPlay.user
 * call CAPlay.InitUser first.
 */
using System;
using CA;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// CAPlayConst read from a client-data root, its getters and the gates on the user.
	/// </summary>
	public class PlayConstTests : IDisposable
	{
		/// <summary>
		/// Builds a root whose app_setting array holds one Key/Value object for each pair of
		/// arguments. The loop needs i + 1 inside the array, so a last key with no value is
		/// dropped: Root("A", "1", "B") gives only A = 1.
		/// </summary>
		static JObject Root( params string[] keyValues )
		{
			JArray arr = new JArray ();
			for ( int i = 0; i + 1 < keyValues.Length; i += 2 )
				arr.Add (new JObject { { "Key", keyValues [i] }, { "Value", keyValues [i + 1] } });
			return new JObject { { "app_setting", arr } };
		}

		/// <summary>
		/// xUnit makes a new instance for every test, so this runs before each test and Dispose
		/// runs after it; without both, one test's user and settings would carry into the next.
		/// </summary>
		public PlayConstTests()
		{
			CAPlay.ResetUser ();
		}
		public void Dispose()
		{
			CAPlay.ResetUser ();
			CAPlayConst.InitClass (new JObject ());
		}

		[Fact]
		public void AppSettingsAreReadFromTheClientData()
		{
			// Values stay strings in the JSON: GetInt parses "12", and GetInts splits "1,3,5" at
			// the commas.
			CAPlayConst.InitClass (Root ("TidResearchHunt", "RS010", "MaxSlot", "12", "Flags", "1,3,5"));

			Assert.Equal ("RS010", CAPlayConst.TidResearchHunt);
			Assert.Equal (12, CAPlayConst.GetInt ("MaxSlot"));
			Assert.Equal (new[] { 1, 3, 5 }, CAPlayConst.GetInts ("Flags"));
		}

		[Fact]
		public void MissingBadOrReplacedValuesReadAsEmptyOrZero()
		{
			// The second InitClass replaces the whole table, so the key set here reads as empty
			// afterwards. The bare number 5 appended to app_setting must not break the reading of
			// the other entries.
			CAPlayConst.InitClass (Root ("TidResearchBout", "RS001"));
			JObject root = Root ("Word", "abc");
			((JArray)root ["app_setting"]).Add (5);
			CAPlayConst.InitClass (root);

			Assert.Equal (string.Empty, CAPlayConst.TidResearchBout);
			Assert.Equal (0, CAPlayConst.GetInt ("Word"));
			// A missing key gives an empty int array but a null string array, so callers of
			// GetStrings need a null check.
			Assert.Empty (CAPlayConst.GetInts ("Nothing"));
			Assert.Null (CAPlayConst.GetStrings ("Nothing"));
		}

		[Fact]
		public void FlagFollowsTheUsersQuestFlag()
		{
			// CheckFlag is true when the user's QuestFlag is one of the listed values: 4 is in
			// "2,4", and 3 is not.
			CAPlayConst.InitClass (Root ("ShowShop", "2,4"));
			CAPlay.InitUser ();

			CAPlay.user.QuestFlag = 4;
			Assert.True (CAPlayConst.CheckFlag ("ShowShop"));
			CAPlay.user.QuestFlag = 3;
			Assert.False (CAPlayConst.CheckFlag ("ShowShop"));
			Assert.False (CAPlayConst.CheckFlag ("NoSuchKey"));
		}

		[Fact]
		public void MusicFallsBackToTheNearestLowerTierOrPicksFromTheList()
		{
			CAPlayConst.InitClass (Root ("mus_haven_tier1", "t1.ogg", "mus_haven_tier3", "t3.ogg", "mus_trade", "a.ogg,b.ogg"));

			// With tiers 1 and 3 set, tier 2 falls back to tier 1 and tier 7 to tier 3, the
			// highest set tier not above it. Tier 0 has no set tier at or below it and gives an
			// empty string.
			Assert.Equal ("t1.ogg", CAPlayConst.GetMusHaven (2));
			Assert.Equal ("t3.ogg", CAPlayConst.GetMusHaven (7));
			Assert.Equal (string.Empty, CAPlayConst.GetMusHaven (0));
			Assert.Contains (CAPlayConst.GetRandomString ("mus_trade"), new[] { "a.ogg", "b.ogg" });
		}

		[Fact]
		public void FeatureGateFollowsTheUsersResearch()
		{
			CAPlayConst.InitClass (Root ("TidResearchHunt", "RS010", "TidResearchBout", "RS011"));
			CAPlay.InitUser ();

			// No research tid set: the feature is open.
			Assert.True (CAPlayConst.isEnableGladia);
			// RS010 is set for the hunt, but the user holds no research yet.
			Assert.False (CAPlayConst.isEnableHunt);

			// Done research (no end time) opens the gate; a running one does not.
			CAPlay.user.research.Add ("RS010", new CAUO_Research ());
			CAPlay.user.research.Add ("RS011", new CAUO_Research { EndDt = DateTime.MaxValue });
			Assert.True (CAPlayConst.isEnableHunt);
			Assert.False (CAPlayConst.isEnableBout);
		}
	}

	/// <summary>
	/// CAResourceSet and CAResourceSetBool.
	/// </summary>
	public class ResourceSetTests
	{
		[Fact]
		public void ResourceSetsAreParsedCombinedAndAdded()
		{
			// The JSON array fills A to D in order; NewFromString splits on '&' when no separator
			// is given.
			CAResourceSet a = CAResourceSet.NewFromJson (JArray.Parse ("[1,2,3,4]"));
			CAResourceSet b = CAResourceSet.NewFromString ("10&20&30&40");

			// Combine gives the slot-by-slot sum (1 + 10 = 11, and so on) and leaves a unchanged.
			// The later a.Add(b) therefore still starts from 1..4 and reaches 11 + 22 + 33 + 44 =
			// 110.
			CAResourceSet c = CAResourceSet.Combine (a, b);
			Assert.Equal (new long[] { 11, 22, 33, 44 }, new[] { c.A, c.B, c.C, c.D });
			a.Add (b);
			Assert.Equal (110, a.sum);
		}

		[Fact]
		public void ParsingKeepsWhatAShortArrayDoesNotReachAndZeroesBadTokens()
		{
			CAResourceSet rs = new CAResourceSet (5, 6, 7, 8);
			// A two-element array writes only A and B, so C and D keep 7 and 8. The object form
			// changes nothing even with an A key, so A stays 1.
			rs.ParseJson (JArray.Parse ("[1,2]"));
			rs.ParseJson (JObject.Parse ("{\"A\":9}"));
			Assert.Equal (new long[] { 1, 2, 7, 8 }, new[] { rs.A, rs.B, rs.C, rs.D });

			// With ',' as the separator, the bad token x reads as 0, and the slots with no token
			// stay 0.
			rs = CAResourceSet.NewFromString ("x,3", ',');
			Assert.Equal (new long[] { 0, 3, 0, 0 }, new[] { rs.A, rs.B, rs.C, rs.D });
		}

		[Fact]
		public void CombineSharesTheOnlyNonNullInputAndZeroesTwoNulls()
		{
			CAResourceSet a = new CAResourceSet (1, 2, 3, 4);

			// With one null input, the other set itself is returned rather than a copy, so
			// changing the result changes a.
			Assert.Same (a, CAResourceSet.Combine (null, a));
			Assert.Equal (0, CAResourceSet.Combine (null, null).sum);
		}

		[Fact]
		public void ReadOnlySetIgnoresSettersAndParsingButNotAdd()
		{
			// The read-only flag blocks the setter, SetAt, ParseJson and ParseString, so the sum
			// stays 1 + 2 + 3 + 4 = 10; Add still writes, giving 10 + 4 = 14.
			CAResourceSet rs = new CAResourceSet (1, 2, 3, 4) { isReadOnly = true };
			rs.A = 100;
			rs.SetAt (CAResourceSet.IDX_D, 100);
			rs.ParseJson (JArray.Parse ("[9,9,9,9]"));
			rs.ParseString ("9&9");
			Assert.Equal (10, rs.sum);

			rs.Add (new CAResourceSet (1, 1, 1, 1));
			Assert.Equal (14, rs.sum);
		}

		[Fact]
		public void ItemTypesFollowTheIndexAndRawFlag()
		{
			// The index picks the resource and the flag picks raw or refined; index 4 is past D
			// and gives none.
			Assert.Equal (CAItemType.rscB, CAResourceSet.GetItemType (CAResourceSet.IDX_B, false));
			Assert.Equal (CAItemType.rscD_raw, CAResourceSet.GetItemType (CAResourceSet.IDX_D, true));
			Assert.Equal (CAItemType.none, CAResourceSet.GetItemType (4, true));
		}

		[Fact]
		public void ResourceSetBoolReadsRawAndRefinedFlagsInOrder()
		{
			// Raw and Refined are read slot by slot from A. A short array leaves the later slots
			// false, and a root without them leaves every slot false.
			CAResourceSetBool rsb = CAResourceSetBool.NewFromJson (JObject.Parse ("{\"Raw\":[true,false,true],\"Refined\":[false,true]}"));

			Assert.Equal (new[] { true, false, true, false }, new[] { rsb.rawA, rsb.rawB, rsb.rawC, rsb.rawD });
			Assert.Equal (new[] { false, true, false, false }, new[] { rsb.A, rsb.B, rsb.C, rsb.D });

			CAResourceSetBool none = CAResourceSetBool.NewFromJson (new JObject ());
			Assert.False (none.rawA || none.A);
		}
	}

	/// <summary>
	/// CAHavenReport.Parse of a spy report.
	/// </summary>
	public class HavenReportTests
	{
		[Fact]
		public void SpyReportReadsTurnsFoodNyangAndResources()
		{
			CAHavenReport r = new CAHavenReport ();
			r.Parse (JObject.Parse ("{\"Turn\":[3,5],\"Food\":120,\"Nyang\":40,\"Resource\":[1,2,3,4]}"));

			Assert.Equal (3, r.turn_before);
			Assert.Equal (5, r.turn_current);
			Assert.Equal (120, r.Food);
			Assert.Equal (40, r.Nyang);
			Assert.Equal (new long[] { 1, 2, 3, 4 }, new[] { r.rsc_Refined.A, r.rsc_Refined.B, r.rsc_Refined.C, r.rsc_Refined.D });
		}

		[Fact]
		public void MissingOrMisshapedFieldsKeepTheEarlierValues()
		{
			CAHavenReport r = new CAHavenReport ();
			r.Parse (JObject.Parse ("{\"Turn\":[3,5],\"Food\":120,\"Resource\":[1,2,3,4]}"));
			// A Turn array of three elements is not read, so 3 and 5 stay. Food is absent and
			// stays 120. Resource [10] writes only A, and B keeps 2.
			r.Parse (JObject.Parse ("{\"Turn\":[7,8,9],\"Resource\":[10]}"));

			Assert.Equal (new long[] { 3, 5, 120, 10, 2 }, new[] { r.turn_before, r.turn_current, r.Food, r.rsc_Refined.A, r.rsc_Refined.B });
		}
	}
}
