using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA
{
	/// <summary>
	/// The configuration tables of the client data. InitClass reads one array per Type member,
	/// named after it ("agent", "building", "create_building", ...); each row is an object whose
	/// members are named like the C# members of its row class. Rows without a Tid, and entries
	/// that are not objects, are skipped; a repeated Tid replaces the earlier row. Every row gets
	/// the Type of the table it came from as config_type.
	/// </summary>
	public static class CACFG
	{
		public enum Type
		{
			none,
			agent,
			agent_group,
			building,
			hoi,
			cocoon,
			gladia,
			item_canon,
			item_equip,
			item_material,
			item_use,
			research,
			ship,
			quest,
			create_building,
			create_workshop,
			create_forge,
			create_ship,
			create_canon,
			create_agent,
			create_gladia,
		}

		private static Dictionary<Type, CACFG_Table> __tables = new Dictionary<Type, CACFG_Table> ();
		private static JsonSerializer __serializer = null;

		public static void	InitClass( JToken root )
		{
			__tables.Clear ();
			JsonSerializer js = GetSerializer ();
			foreach ( Type t in Enum.GetValues (typeof(Type)) ) {
				if ( t == Type.none )
					continue;
				CACFG_Table table = NewTable (t);
				JArray jArr = GJSConvert.GetArray (root, t.ToString ());
				if ( jArr != null )
					table.Load (jArr, js);
				__tables [t] = table;
			}
		}

		/// <summary>
		/// The type a tid belongs to, from its first two letters; none for anything else.
		/// </summary>
		public static Type	GetTypeFromTID( string tid )
		{
			if ( tid == null || tid.Length < 2 )
				return Type.none;
			switch ( tid.Substring (0, 2) ) {
			case "AG":	return Type.agent;
			case "GG":	return Type.agent_group;
			case "BD":	return Type.building;
			case "HO":	return Type.hoi;
			case "CC":	return Type.cocoon;
			case "GL":	return Type.gladia;
			case "IC":	return Type.item_canon;
			case "IE":	return Type.item_equip;
			case "IM":	return Type.item_material;
			case "IU":	return Type.item_use;
			case "RS":	return Type.research;
			case "SH":	return Type.ship;
			case "QU":	return Type.quest;
			case "CB":	return Type.create_building;
			case "CW":	return Type.create_workshop;
			case "CF":	return Type.create_forge;
			case "CS":	return Type.create_ship;
			case "CN":	return Type.create_canon;
			case "CR":	return Type.create_agent;
			case "CG":	return Type.create_gladia;
			}
			return Type.none;
		}

		public static CACFG_Row	GetConfig( string tid )
		{
			return GetConfig (tid, GetTypeFromTID (tid));
		}

		/// <summary>
		/// The row of that tid in the table of that type, or null.
		/// </summary>
		public static CACFG_Row	GetConfig( string tid, Type type )
		{
			if ( tid == null )
				return null;
			CACFG_Table table;
			return __tables.TryGetValue (type, out table) ? table.GetRow (tid) : null;
		}

		/// <summary>
		/// The typed table of a type; an empty one before InitClass or when the type's rows are of
		/// another class.
		/// </summary>
		internal static CACFG_Table<T>	GetTable<T>( Type type ) where T : CACFG_Row
		{
			CACFG_Table table;
			if ( __tables.TryGetValue (type, out table) && table is CACFG_Table<T> )
				return (CACFG_Table<T>)table;
			return new CACFG_Table<T> (type);
		}

		private static CACFG_Table	NewTable( Type t )
		{
			switch ( t ) {
			case Type.agent:			return new CACFG_Table<CACFG_Agent> (t);
			case Type.building:			return new CACFG_Table<CACFG_Building> (t);
			case Type.item_canon:
			case Type.item_material:
			case Type.item_use:			return new CACFG_Table<CACFG_Item> (t);
			case Type.item_equip:		return new CACFG_Table<CACFG_Item_Equip> (t);
			case Type.research:			return new CACFG_Table<CACFG_Research> (t);
			case Type.ship:				return new CACFG_Table<CACFG_Ship> (t);
			case Type.create_building:	return new CACFG_Table<CACFG_Create_Building> (t);
			case Type.create_forge:		return new CACFG_Table<CACFG_Create_Forge> (t);
			case Type.create_agent:		return new CACFG_Table<CACFG_Create_Agent> (t);
			case Type.create_workshop:
			case Type.create_ship:
			case Type.create_canon:
			case Type.create_gladia:	return new CACFG_Table<CACFG_Create> (t);
			}
			return new CACFG_Table<CACFG_Row> (t);
		}

		private static JsonSerializer	GetSerializer()
		{
			if ( __serializer == null ) {
				// A JSON null keeps the member's initial value (non-null lists and sets).
				__serializer = JsonSerializer.Create (new JsonSerializerSettings {
					NullValueHandling = NullValueHandling.Ignore,
					ObjectCreationHandling = ObjectCreationHandling.Replace,
				});
				__serializer.Converters.Add (new CAResourceSetConverter ());
			}
			return __serializer;
		}
	}

	/// <summary>
	/// One table of rows keyed by Tid, in the order of the client data.
	/// </summary>
	public abstract class CACFG_Table
	{
		protected readonly CACFG.Type	type;

		internal CACFG_Table( CACFG.Type t )
		{
			type = t;
		}

		internal abstract CACFG_Row	GetRow( string tid );
		internal abstract void		Load( JArray jArr, JsonSerializer js );
	}

	public class CACFG_Table<T> : CACFG_Table where T : CACFG_Row
	{
		// A Dictionary keeps the order rows were added in while none is removed.
		private Dictionary<string, T>	_dic	= new Dictionary<string, T> ();

		internal CACFG_Table( CACFG.Type t ) : base (t)
		{
		}

		internal override CACFG_Row	GetRow( string tid )
		{
			T row;
			return _dic.TryGetValue (tid, out row) ? row : null;
		}
		/// <summary>
		/// A fresh copy each call: callers remove from it.
		/// </summary>
		public List<T>	GetList()
		{
			return new List<T> (_dic.Values);
		}

		internal override void	Load( JArray jArr, JsonSerializer js )
		{
			foreach ( JToken jr in jArr ) {
				if ( jr.Type != JTokenType.Object )
					continue;
				T row = jr.ToObject<T> (js);
				if ( string.IsNullOrEmpty (row.Tid) )
					continue;
				row.config_type = type;
				_dic [row.Tid] = row;
			}
		}
	}

	/// <summary>
	/// Reads a CAResourceSet from an array [A,B,C,D] or a string "A&amp;B&amp;C&amp;D"; missing
	/// values are 0.
	/// </summary>
	internal class CAResourceSetConverter : JsonConverter<CAResourceSet>
	{
		public static CAResourceSet	Read( JToken jt )
		{
			if ( jt == null )
				return new CAResourceSet ();
			switch ( jt.Type ) {
			case JTokenType.Array:
				return CAResourceSet.NewFromJson (jt);
			case JTokenType.String:
				return CAResourceSet.NewFromString ((string)jt);
			}
			return new CAResourceSet ();
		}

		public override CAResourceSet	ReadJson( JsonReader reader, System.Type objectType, CAResourceSet existingValue, bool hasExistingValue, JsonSerializer serializer )
		{
			JToken jt = JToken.Load (reader);
			return jt.Type == JTokenType.Null ? existingValue : Read (jt);
		}

		public override void	WriteJson( JsonWriter writer, CAResourceSet value, JsonSerializer serializer )
		{
			if ( value == null ) {
				writer.WriteNull ();
				return;
			}
			new JArray (value.A, value.B, value.C, value.D).WriteTo (writer);
		}
	}
}
