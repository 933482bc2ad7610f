using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using Zenbenia.Unity.IO;

namespace Zenbenia.Unity
{
	public class GMesh2D : GMonoBehaviour
	{
		public delegate void OnLoadComplete ( GMesh2D to, GLoaderTexture gtx );

		private const string NAME_OBJECT	= "tex_object";
		private const string NAME_SPRITE	= "texture";

		public GameObject mesh_object 		= null;
		public MeshRenderer mesh_renderer 	= null;
		public int width = 0;
		public int height = 0;
		
		private GLoaderTexture _texture_loader;
		private OnLoadComplete _callback_on_load;
		protected MeshFilter _mesh_filter;
		protected Mesh _mesh;

		protected GMesh2D ()
		{
			this.pixels_per_unit = 1;
		}

		private static Shader __default_shader = null;
		public static Shader default_shader
		{
			get
			{
				if( __default_shader == null )
				{
					__default_shader = Shader.Find( "Sprites/Custom" );
				}
				return __default_shader;
			}
		}

		public static GMesh2D New( Texture2D tx, string name = null, int i_pixels_to_unit = 1 )
		{
			if( name == null )
			{
				name = NAME_OBJECT;
			}
			GameObject go = new GameObject( name );
			GMesh2D sc = go.AddComponent<GMesh2D>();
			sc.SetPixelsToUnit( i_pixels_to_unit );
			sc.SetTexture( tx );
			return sc;
		}

		public static GMesh2D NewWith( GLoaderTexture gtx, string name = null, int i_pixels_to_unit = 1, bool pointFilter = false )
		{
			if( name == null )
			{
				name = NAME_OBJECT;
			}
			GameObject go = new GameObject( name );
			GMesh2D sc = go.AddComponent<GMesh2D>();
			sc.InitWithLoader( gtx, i_pixels_to_unit, pointFilter );
			return sc;
		}

		public int pixels_per_unit { get; protected set; }
		public bool hasTextureSet { get; private set; }

		public override void OnDestroy ()
		{
			base.OnDestroy();
			mesh_object = null;
			mesh_renderer = null;
			this._texture_loader = null;
		}

		public override void Awake ()
		{
			base.Awake();
			GameObject subObject = new GameObject( NAME_SPRITE );
			GUnity.AddChildTo( subObject, gameObject, true, true );
			this.mesh_object = subObject;
			this._mesh_filter = subObject.AddComponent< MeshFilter >();
			this._mesh = this._mesh_filter.mesh;
			this.mesh_renderer = subObject.AddComponent< MeshRenderer >();

			this.mesh_renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
			this.mesh_renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
			this.mesh_renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			this.mesh_renderer.receiveShadows = false;
			this.mesh_renderer.allowOcclusionWhenDynamic = false;
		}

		public void InitWithLoader( GLoaderTexture gtx, int i_pixels_to_unit = 1, bool pointFilter = false )
		{
			this.SetPixelsToUnit( i_pixels_to_unit );
			this.SetLoader( gtx, null );
			if( pointFilter )
			{
				gtx.SetFilterPoint();
			}
		}

		public void SetPixelsToUnit( int i_pixels_to_unit )
		{
			pixels_per_unit = i_pixels_to_unit;
			GUnity.SetScales( this.mesh_object, 1f / i_pixels_to_unit );
		}

		public virtual void SetTexture( Texture2D tx )
		{
			hasTextureSet = true;
			if( this.mesh_renderer == null )
			{
				return;
			}
			if( tx != null )
			{
				this.width = tx.width;
				this.height = tx.height;
				Material mat = new Material( default_shader );
				mat.mainTexture = tx;
				this.mesh_renderer.material = mat;
				GUnity.SetXY( this.mesh_object, this.width / -2.0f, this.height / -2.0f );
			}
		}

		public void SetLoader( GLoaderTexture gtx )
		{
			this._texture_loader = gtx;
		}

		public void SetLoader( GLoaderTexture gtx, OnLoadComplete callback = null )
		{
			if( gtx != null )
			{
				this._texture_loader = gtx;
				this._callback_on_load = callback;
				gtx.Load();
			}
		}

		public override void Update ()
		{
			base.Update();
			if( this._texture_loader != null )
			{
				if( this._texture_loader.isComplete == true )
				{
					this.SetTexture( this._texture_loader.texture );
					if( this._callback_on_load != null )
					{
						this._callback_on_load.Invoke( this, this._texture_loader );
					}
					this._texture_loader = null;
					this._callback_on_load = null;
				}
			}
		}

		public override void SetAlpha ( float value, bool bWithUIWidget )
		{
			base.SetAlpha( value, bWithUIWidget );
			if( _mesh == null )
			{
				return ;
			}
			Color[] pixelData;
			pixelData = _mesh.colors;
			if( pixelData == null )
			{
				return ;
			}
			for( int i=0, imax=pixelData.Length; i<imax; ++i )
			{
				pixelData[i].a = this.alpha;
			}
			_mesh.colors = pixelData;
		}

		public override void SetColor ( Color value, bool bWithUIWidget )
		{
			base.SetColor( value, bWithUIWidget );
			if( this.mesh_renderer == null )
			{
				return;
			}
			if( _mesh == null )
			{
				return ;
			}
			Color[] pixelData;
			pixelData = this._mesh.colors;
			if( pixelData == null )
			{
				return ;
			}
			for( int i=0, imax=pixelData.Length; i<imax; ++i )
			{
				pixelData[i] = this._color;
			}
			_mesh.colors = pixelData;
		}
	}
}
