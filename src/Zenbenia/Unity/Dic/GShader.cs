/*
 * Caches Shader.Find results by name in a static dictionary until Clear.
 */
using System;
using UnityEngine;

namespace Zenbenia.Unity.Dic
{
	public class GShader
	{
		static private global::Dic<String, Shader> __dic_shader = new global::Dic<String, Shader>();

		public GShader()
		{
		}

		static public Shader GetShader( String s )
		{
			Shader o = null;
			if( ! __dic_shader.TryGetValue(s,out o ) )
			{
				o = Shader.Find(s);
				// Lookups that find nothing are cached too, so they stay null until Clear.
				__dic_shader.Add(s, o);
			}
			return o;
		}

		static public void Clear()
		{
			__dic_shader.Clear();
		}

	}
}
