using System.Collections.Generic;

/// <summary>
/// Dictionary of the framework (global namespace; write global::Dic inside Zenbenia.Unity.*,
/// where the namespace Zenbenia.Unity.Dic hides it).
/// </summary>
public class Dic<K, V> : Dictionary<K, V>
{
}
