/*
 * Builds a GameObject that shows a texture through a SpriteRenderer on a child object. Awake
 * creates that child and its renderer, so the setters work only after Awake has run. The texture
 * comes either directly through SetTexture or from a GLoaderTexture. The loader is polled in
 * Update, and once it completes its texture is applied and the optional callback runs a single
 * time. SetPixelsToUnit sets both the sprite's pixels-per-unit and the child's scale, so it should
 * come before SetTexture.
 */
using UnityEngine;
using Zenbenia.Unity.IO;

namespace Zenbenia.Unity
{
	/// <summary>
	/// GTextureにObject階層付けて、SpriteRenderで表示するクラス
	///    
	/// 使い方
	/// いずれかの方法で、texture作成
	/// ○ PrefabをAdd
	/// ○ AddComponent
	/// ○ Texture Set    : SetTexture(Texture2D tx)
	/// ○ Loader Set     : SetLoader(GLoaderTexture gtx)
	/// ○ Color Set      : SetColor, SetAlpha
	/// ○ With Loader    : NewWith( gtx )
	/// ○ With Loader set: texture.InitWithLoader( gtx )   or  texture.SetLoader( gtx, callback )
	/// 
	/// 注意事項
	/// Awakeでの処理に依存する色々な処理がある
	/// AddしたObjectに対して編集等する場合は、AddしたGameobject経由で操作する
	/// 
	/// </summary>
	public class GTextureObject : GMonoBehaviour
	{
		/// <summary>
		/// Raised from Update once the loader reports completion, after its texture has been
		/// applied.
		/// </summary>
		public delegate void OnLoadComplete( GTextureObject to, GLoaderTexture gtx );
		private const string NAME_OBJECT  = "tex_object";
		private const string NAME_SPRITE  = "texture";

		public GameObject		sprite_object;
		public SpriteRenderer	sprite_renderer;
		public int				width, height;

		private GLoaderTexture	_texture_loader;
		private OnLoadComplete	_callback_on_load;

		/// <summary>
		/// Used as the pixels-per-unit of each sprite SetTexture creates, and its reciprocal is
		/// used as the child's scale.
		/// </summary>
		public int pixels_per_unit{ get; protected set; }
		public bool hasTextureSet{ get; private set; }

		protected GTextureObject()
		{
			pixels_per_unit = 1;
		}

		public static Shader default_shader
		{
			get
			{
				// The shader is looked up on first access and cached; if the lookup yields null,
				// it is tried again on the next access.
				if( __default_shader == null )
				{
					__default_shader = Shader.Find( "Sprites/Custom" );
				}
				return __default_shader;
			}
		}
		private static Shader __default_shader = null;

		public static GTextureObject New( Texture2D tx, string name = null, int i_pixels_to_unit = 1 )
		{
			if( name == null ) name = NAME_OBJECT;
			GameObject obj = new GameObject( name );
			// AddComponent on a freshly created active GameObject runs Awake right away, so the
			// sprite child exists before the setters below use it.
			GTextureObject texture = obj.AddComponent<GTextureObject>();

			texture.SetPixelsToUnit( i_pixels_to_unit );
			texture.SetTexture( tx );
			return texture;
		}

		public static GTextureObject NewWith( GLoaderTexture gtx, string name = null, int i_pixels_to_unit = 1, bool pointFilter = false )
		{
			if( name == null ) name = NAME_OBJECT;
			GameObject obj = new GameObject( name );
			GTextureObject texture = obj.AddComponent<GTextureObject>();

			texture.InitWithLoader( gtx, i_pixels_to_unit, pointFilter );
			return texture;
		}

		//------------------------------------------------------------
		// MonoBeheviour
		//------------------------------------------------------------
		public override void OnDestroy()
		{
			base.OnDestroy();
			sprite_object = null;
			sprite_renderer = null;
			_texture_loader = null;
		}
		public override void Awake()
		{
			base.Awake();

			GameObject obj = new GameObject( NAME_SPRITE );
			GUnity.AddChildTo( obj, gameObject, true, true );

			sprite_object = obj;
			sprite_renderer = obj.AddComponent<SpriteRenderer>();
		}

		public void InitWithLoader( GLoaderTexture gtx, int i_pixels_to_unit = 1, bool pointFilter = false ) 
		{
			SetPixelsToUnit( i_pixels_to_unit );
			SetLoader( gtx, null );

			if( pointFilter )
			{
				gtx.SetFilterPoint();
			}
		}

		public void SetPixelsToUnit( int i_pixels_to_unit )
		{
			pixels_per_unit = i_pixels_to_unit;
			// For example, 100 scales the child by 0.01. A value of 0 yields an infinite float
			// scale.
			GUnity.SetScales( sprite_object, 1f / i_pixels_to_unit );
		}

		public virtual void SetTexture( Texture2D tx )
		{
			// The flag is set even when the renderer or texture is null and nothing is displayed.
			hasTextureSet = true;
			if( sprite_renderer == null ) return;
			if( tx == null ) return;

			width = tx.width;
			height = tx.height;

			// The sprite covers the whole texture with a centred pivot, so with pixels_per_unit
			// 100 a 200x100 texture becomes a 2x1-unit sprite.
			Sprite spr = Sprite.Create(
				tx,
				new Rect( 0f, 0f, width, height ),
				new Vector2( 0.5f, 0.5f ),
				pixels_per_unit 
				 );

			sprite_renderer.sprite = spr;
			// Reading .material gives this renderer its own material instance, so the shader
			// change affects only this object.
			sprite_renderer.material.shader = default_shader;
		}

		public void SetLoader( GLoaderTexture gtx )
		{
			_texture_loader = gtx;
		}
		public void SetLoader( GLoaderTexture gtx, OnLoadComplete callback = null )
		{
			if( gtx != null )
			{
				_texture_loader = gtx;
				_callback_on_load = callback;
				// Loading starts at once, but the result is only picked up by the per-frame check
				// in Update.
				gtx.Load();
			}
		}
		public override void Update()
		{
			base.Update();

			// Checked every frame; clearing both fields afterwards ensures the texture is set and
			// the callback fires once per loader.
			if( ( _texture_loader != null )&&( _texture_loader.isComplete ) )
			{
				SetTexture( _texture_loader.texture );
				if( _callback_on_load != null )
				{
					_callback_on_load( this, _texture_loader );
				}

				_texture_loader = null;
				_callback_on_load = null;
			}
		}

		//------------------------------------------------------------
		// Alpha, Color
		//------------------------------------------------------------
		public override void SetAlpha( float value, bool bWithUIWidget )
		{
			base.SetAlpha( value, bWithUIWidget );

			if( sprite_renderer == null ) return;
			Color col = sprite_renderer.color;
			{
				col.a = aly;
			}
			sprite_renderer.color = col;
		}	

		public override void SetColor( Color value, bool bWithUIWidget )
		{
			base.SetColor( value, bWithUIWidget );

			if( sprite_renderer == null ) return;
			// After the base call, the renderer takes the base class's stored _color rather than
			// the argument directly.
			sprite_renderer.color = _color;
		}
		
	}
}
