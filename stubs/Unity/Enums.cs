// Stand-in of the Unity engine (the enums the code names: keys, platforms, languages, texture formats
// and filters, and the renderer's UnityEngine.Rendering settings). Values are Unity's.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42,
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}
}

namespace UnityEngine.Rendering
{
	public enum LightProbeUsage
	{
		Off = 0,
	}

	public enum ReflectionProbeUsage
	{
		Off = 0,
	}

	public enum ShadowCastingMode
	{
		Off = 0,
	}
}
