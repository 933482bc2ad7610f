using System.Collections.Generic;

/// <summary>
/// Dictionary of the framework (global namespace; write global::Dic inside Zenbenia.Unity.*,
/// where the namespace Zenbenia.Unity.Dic hides it). Add is forgiving: a null key is ignored and
/// a repeated key takes the later value, so settings read row by row never throw.
/// </summary>
public class Dic<K, V> : Dictionary<K, V>
{
	public Dic() : base()
	{
	}

	public new void Add( K key, V value )
	{
		if( key == null ) return;
		this[key] = value;
	}
}
