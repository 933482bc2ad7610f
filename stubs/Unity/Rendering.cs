// Stand-in of the Unity engine (Shader, Material, Mesh, MeshFilter, the renderers and Camera). Nothing is
// drawn: each keeps the state the code gives it.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private Shader()
		{
		}

		// One Shader per name until StandIn.Reset.
		public static Shader Find( string name )
		{
			Shader s;
			if( !StandIn.__shaders.TryGetValue( name, out s ) || s == null )
			{
				s = new Shader();
				s.name = name;
				StandIn.__shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		public Material( Shader shader )
		{
			this.shader = shader;
		}

		public Material( Material source )
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			name = source.name + " (Instance)";
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	// Setters copy the arrays and getters return copies, as in Unity.
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private int[] _triangles = new int[0];
		private Vector2[] _uv = new Vector2[0];
		private Color[] _colors = new Color[0];

		public void Clear()
		{
			_vertices = new Vector3[0];
			_triangles = new int[0];
			_uv = new Vector2[0];
			_colors = new Color[0];
		}

		public Vector3[] vertices
		{
			get { return Copy( _vertices ); }
			set { _vertices = Copy( value ); }
		}

		public int[] triangles
		{
			get { return Copy( _triangles ); }
			set { _triangles = Copy( value ); }
		}

		public Vector2[] uv
		{
			get { return Copy( _uv ); }
			set { _uv = Copy( value ); }
		}

		public Color[] colors
		{
			get { return Copy( _colors ); }
			set { _colors = Copy( value ); }
		}

		private static T[] Copy<T>( T[] a ) { return a == null ? new T[0] : (T[])a.Clone(); }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; } = new Mesh();
	}

	public class Renderer : Component
	{
		private Material _material;
		private bool _ownsMaterial;

		// Reading gives this renderer its own copy of the material it was given (made once).
		public Material material
		{
			get
			{
				if( _material != null && !_ownsMaterial )
				{
					_material = new Material( _material );
					_ownsMaterial = true;
				}
				return _material;
			}
			set
			{
				_material = value;
				_ownsMaterial = false;
			}
		}

		public LightProbeUsage lightProbeUsage { get; set; }
		public ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public ShadowCastingMode shadowCastingMode { get; set; }
		public bool receiveShadows { get; set; }
		public bool allowOcclusionWhenDynamic { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public SpriteRenderer()
		{
			material = new Material( Shader.Find( "Sprites/Default" ) );
		}

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Camera : Behaviour
	{
	}
}
