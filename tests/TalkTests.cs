using System.Globalization;
using System.IO;
using CA;
using CA.UI.Talk;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;

// A talk file played by CATalk.New over TalkPlayer, driven by frames and taps.
public class TalkTests
{
	// Stage units are screen pixels centred on the screen (GScreen is not initialised here).
	static CATalk Play( string tid, string scripts, string subs = "" )
	{
		string dir = CAPath.data_path + "talk/";
		Directory.CreateDirectory( dir );
		File.WriteAllText( dir + tid + ".xml", "<talk><table_script>" + scripts + "</table_script><table_sub_script>" + subs + "</table_sub_script></talk>" );
		return CATalk.New( tid, false );
	}

	static GameObject Find( Component root, string name )
	{
		return Find( root.transform, name );
	}

	static GameObject Find( Transform t, string name )
	{
		if( t.gameObject.name == name ) return t.gameObject;
		for( int i = 0; i < t.childCount; i++ )
		{
			GameObject g = Find( t.GetChild( i ), name );
			if( g != null ) return g;
		}
		return null;
	}

	static string Text( Component talk, string label = "lb_text" )
	{
		return Find( talk, label ).GetComponent<UILabel>().text;
	}

	// Presses and releases the pointer on the object's place: two frames.
	static void Tap( Component talk, string name )
	{
		Vector3 p = Find( talk, name ).transform.position;
		ZenbeniaTests.Kit.Tap( p.x, p.y );
	}

	[Fact]
	public void Lines_RevealByFrame_FastOnTap_NextOnTap_Log_DisposeAtEnd()
	{
		GameKit.Boot();
		CATalk talk = Play( "TK_LINES", "<r index='1' name='alice' text='Hello, [ffcc00]captain[-]!'/><r index='2' name='bob' text='Bye {{ok}}\\nnow'/>" );
		int disposed = 0;
		talk.addEventListener( GEvent.EVENT_DISPOSE, ( e ) => { disposed++; } );
		Assert.Equal( "alice", Text( talk, "lb_name" ) );

		// One character, then one more after each term (2 frames waited, the 3rd shows).
		StandIn.Step();
		Assert.Equal( "H", Text( talk ) );
		StandIn.Step( 3 );
		Assert.Equal( "He", Text( talk ) );
		StandIn.Step( 3 * 6 );
		// The colour tag comes whole with the 'c'.
		Assert.Equal( "Hello, [ffcc00]c", Text( talk ) );

		// A tap during reveal shows the rest at once (after the wait already running).
		Tap( talk, "btn_next" );
		StandIn.Step( 2 );
		Assert.Equal( "Hello, [ffcc00]captain[-]!", Text( talk ) );

		// The next tap goes to the next line (a newline mark and doubled braces are one act each).
		Tap( talk, "btn_next" );
		Assert.Equal( "bob", Text( talk, "lb_name" ) );
		StandIn.Step( 40 );
		Assert.Equal( "Bye {ok}\nnow", Text( talk ) );

		Tap( talk, "btn_log" );
		Assert.Equal( "alice: Hello, [ffcc00]captain[-]!\nbob: Bye {ok}\nnow\n", Text( talk, "lb_log" ) );
		// The log blocks the next button; the log button closes it.
		Tap( talk, "btn_next" );
		Assert.Equal( 0, disposed );
		Tap( talk, "btn_log" );
		Assert.False( Find( talk, "lb_log" ).activeSelf );

		// After the last line the next tap ends the talk.
		Tap( talk, "btn_next" );
		Assert.Equal( 1, disposed );
		Assert.True( talk.isDisposed );
		StandIn.Step();
		Assert.True( talk == null );
	}

	[Fact]
	public void MissingTalk_DisposesOnALaterFrame()
	{
		GameKit.Boot();
		CATalk talk = CATalk.New( "TK_NONE", false );
		Assert.NotNull( talk );
		int disposed = 0;
		talk.addEventListener( GEvent.EVENT_DISPOSE, ( e ) => { disposed++; } );
		StandIn.Step();
		Assert.Equal( 1, disposed );
	}

	const string SEL = "<r cd_subID='sel' type='SELECTION' title='Go?' select_texts='Yes|No' indexs='10|20'/>";
	const string SEL_LINES = "<r index='3' text='{sel}'/><r index='10' text='Yes line'/><r index='20' text='No line'/>";

	[Fact]
	public void Selection_JumpsToTheChosenIndex()
	{
		GameKit.Boot();
		CATalk talk = Play( "TK_SEL", "<r index='1' text='Go?'/>" + SEL_LINES, SEL );
		StandIn.Step( 10 );
		Tap( talk, "btn_next" );
		StandIn.Step( 2 );
		// The choice shows over the line before; the next button does nothing meanwhile.
		Assert.NotNull( Find( talk, "select_1" ) );
		Assert.Equal( "Go?", Text( talk ) );
		Tap( talk, "btn_next" );
		Assert.Equal( "Go?", Text( talk ) );

		Tap( talk, "select_1" );
		StandIn.Step( 30 );
		Assert.Equal( "No line", Text( talk ) );
		Assert.Null( Find( talk, "selection" ) );
	}

	[Fact]
	public void Skip_RunsToTheNextSelection()
	{
		GameKit.Boot();
		CATalk talk = Play( "TK_SKIP", "<r index='1' text='One line'/><r index='2' text='Two line'/>" + SEL_LINES, SEL );
		StandIn.Step();
		Tap( talk, "btn_skip" );
		StandIn.Step( 10 );
		Assert.NotNull( Find( talk, "selection" ) );
		Assert.Equal( "Two line", Text( talk ) );
		// The choice ends skip mode: the chosen line is revealed at the normal pace.
		Tap( talk, "select_0" );
		StandIn.Step( 2 );
		Assert.Equal( "Y", Text( talk ) );
		StandIn.Step( 30 );
		Tap( talk, "btn_log" );
		Assert.Equal( "One line\nTwo line\nYes line\n", Text( talk, "lb_log" ) );
	}

	[Fact]
	public void Selection_OnTheLastLineWaitsForThePick()
	{
		GameKit.Boot();
		CATalk talk = Play( "TK_SEL_END", "<r index='1' text='Go?'/><r index='3' text='{sel}'/>", SEL.Replace( "10|20", "1|20" ) );
		int disposed = 0;
		talk.addEventListener( GEvent.EVENT_DISPOSE, ( e ) => { disposed++; } );
		StandIn.Step( 10 );
		Tap( talk, "btn_next" );
		StandIn.Step( 2 );
		Assert.Equal( 0, disposed );
		// The first choice goes back to the first line.
		Tap( talk, "select_0" );
		StandIn.Step( 30 );
		Assert.Equal( "Go?", Text( talk ) );
		Assert.Null( Find( talk, "selection" ) );
	}

	static void WriteData( string file )
	{
		string path = CAPath.data_path + file;
		Directory.CreateDirectory( Path.GetDirectoryName( path ) );
		File.WriteAllBytes( path, new byte[] { 1, 2, 3 } );
	}

	static SpriteRenderer Sprite( CATalk talk, string name )
	{
		return Find( talk, name ).GetComponent<GTextureObject>().sprite_renderer;
	}

	[Fact]
	public void Commands_Reserve_Sound_Music_Background_Characters_Focus_Remove()
	{
		GameKit.Boot();
		WriteData( "se/ok" );
		WriteData( "bgm/town" );
		CATalk talk = Play( "TK_CMD",
			"<r index='1' text='{!BGDIRECT bg/room}{!CHRADD alice/alice01/1/4}{!CHRADD bob/bob01/3/4}{!SND se/ok}{!MUSON bgm/town}{!MUSVOL 0.5}{!RESERVE 5}A'/>" +
			"<r index='2' text='skipped'/>" +
			"<r index='5' text='{!FOCUS alice}{!BG bg/sky}B'/>" +
			"<r index='6' text='{!REMOVE bob}C'/>" );
		// A decimal comma in the device's culture does not change the volume's reading.
		CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );
		StandIn.Step( 30 );
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal( "A", Text( talk ) );
		Assert.Equal( "layer_bg", Find( talk, "background" ).transform.parent.name );
		Assert.Equal( -307.2f, Find( talk, "alice" ).transform.localPosition.x, 3 );
		Assert.Equal( 102.4f, Find( talk, "bob" ).transform.localPosition.x, 3 );
		Assert.Equal( "layer_chr", Find( talk, "bob" ).transform.parent.name );
		Assert.Equal( 1f, Find( talk, "alice" ).GetComponent<GTextureObject>().alpha, 3 );
		Assert.Equal( "bgm/town", CAPlay.snd.musicFile );
		Assert.True( talk.hasMusicFromTalkPlayer );
		Assert.Contains( CAPlay.snd.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && !s.loop );
		Assert.Contains( CAPlay.snd.GetComponentsInChildren<AudioSource>(), s => s.loop && s.volume == 0.5f );

		Tap( talk, "btn_next" );
		StandIn.Step( 5 );
		Assert.Equal( "B", Text( talk ) );
		Assert.Equal( 1f, Sprite( talk, "alice" ).color.r, 3 );
		Assert.Equal( 0.6f, Sprite( talk, "bob" ).color.r, 3 );
		// BG fades the new background in (30 frames) while the old one fades out.
		Transform bg = Find( talk, "layer_bg" ).transform;
		Assert.Equal( 2, bg.childCount );

		Tap( talk, "btn_next" );
		StandIn.Step( 5 );
		GameObject bob = Find( talk, "bob" );
		Assert.InRange( bob.GetComponent<GTextureObject>().alpha, 0.01f, 0.9f );
		StandIn.Step( 20 );
		Assert.True( bob == null );
		Assert.NotNull( Find( talk, "alice" ) );
		Assert.Equal( 1, bg.childCount );
		Assert.Equal( 1f, bg.GetChild( 0 ).GetComponent<GTextureObject>().alpha, 3 );
	}

	[Fact]
	public void SubScripts_AddChr_AddImg_Set_Place()
	{
		GameKit.Boot();
		CATalk talk = Play( "TK_SUB", "<r index='1' text='{c1}{i1}{s1}{p1}Hi'/>",
			"<r cd_subID='c1' type='ADD_CHR' name='alice' value_of_chr='alice01' pos='1' pos_max='4' scale='0.5' y='-50'/>" +
			"<r cd_subID='i1' type='ADD_IMG' layer='front' file='img/star' name='star' x='100' y='50' scale='2'/>" +
			"<r cd_subID='s1' type='SET' name='star' alpha='0.5' rotation='30' scaleY='3'/>" +
			"<r cd_subID='p1' type='PLACE' name='alice' pos='3' pos_max='4' motion_frame='10'/>" );
		StandIn.Step();
		// The character fades in over 20 frames, which holds the line.
		GameObject alice = Find( talk, "alice" );
		Assert.Equal( -307.2f, alice.transform.localPosition.x, 3 );
		Assert.Null( Find( talk, "star" ) );
		StandIn.Step( 40 );
		Assert.Equal( "Hi", Text( talk ) );
		Assert.Equal( 102.4f, alice.transform.localPosition.x, 3 );
		Assert.Equal( -50f, alice.transform.localPosition.y, 3 );
		Assert.Equal( 0.5f, alice.transform.localScale.x, 3 );
		Assert.Equal( 1f, alice.GetComponent<GTextureObject>().alpha, 3 );

		GameObject star = Find( talk, "star" );
		Assert.Equal( "layer_front", star.transform.parent.name );
		Assert.Equal( 100f, star.transform.localPosition.x, 3 );
		Assert.Equal( 50f, star.transform.localPosition.y, 3 );
		Assert.Equal( 2f, star.transform.localScale.x, 3 );
		Assert.Equal( 3f, star.transform.localScale.y, 3 );
		Assert.Equal( 30f, star.transform.localEulerAngles.z, 3 );
		Assert.Equal( 0.5f, star.GetComponent<GTextureObject>().alpha, 3 );
	}
}
