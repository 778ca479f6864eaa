using System;
using System.Collections.Generic;
using System.Reflection;

namespace MsgPack
{
	/// <summary>
	///		Provides cache for reflection opeartion.
	/// </summary>
	public static class ReflectionCache
	{
		/// <summary>
		///		Cache registry.
		/// </summary>
		private static Dictionary<Type, ReflectionCacheEntry> _cache =
			new Dictionary<Type, ReflectionCacheEntry>();


		/// <summary>
		///		Gets the <see cref="ReflectionCacheEntry"/> which describes the specified type.
		/// </summary>
		/// <param name="type">Type to look up.</param>
		/// <returns>Cache which contains the cache entry of the type.</returns>
		public static ReflectionCacheEntry Lookup( Type type )
		{
			ReflectionCacheEntry result;

			lock( _cache )
			{
				if( _cache.TryGetValue( type, out result ) )
				{
					return result;
				}
			}

			// The entry is built outside the lock, so two threads may build one for the same type
			// at once. The later write wins, and the indexer below never throws on a duplicate
			// key.
			result = new ReflectionCacheEntry( type );

			lock( _cache )
			{
				_cache[ type ] = result;
			}

			return result;
		}

		/// <summary>
		///		Removes cache of specified type.
		/// </summary>
		/// <param name="type">Type to remove.</param>
		public static void RemoveCache( System.Type type )
		{
			lock( _cache )
			{
				_cache.Remove( type );
			}
		}

		/// <summary>
		///		Removes all caches.
		/// </summary>
		public static void Clear()
		{
			lock( _cache )
			{
				_cache.Clear();
			}
		}

	}


	/// <remarks>
	///		Serializer can performs regardless of fields/properties are public or private by using the cache.
	/// </remarks>
	public class ReflectionCacheEntry
	{
		private const System.Reflection.BindingFlags FieldBindingFlags =
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
			BindingFlags.GetField | BindingFlags.SetField;

		public IDictionary<string, FieldInfo> FieldMap
		{
			get { return this._fieldMap; }
		}
		private IDictionary<string, FieldInfo> _fieldMap;

		public ReflectionCacheEntry( Type t )
		{
			// Instance fields only, public and non-public. Private fields declared on base classes
			// are not returned by GetFields.
			FieldInfo[] fields = t.GetFields( FieldBindingFlags );
			IDictionary<string, FieldInfo> memberMap = new Dictionary<string, FieldInfo>( fields.Length );
			for ( int i = 0; i < fields.Length; i++ )
			{
				var field = fields[ i ];
				var fieldName = field.Name;
				// Auto-property backing fields are named like "<Name>k__BackingField". They are
				// keyed by the property name instead.
				if ( fieldName[ 0 ] == '<' )
				{
					// Expect to backing field, so discard the lessAccessibleOne.
					int ltIndex;
					// A '>' at index 1 or less leaves the raw name as the key, so an empty "<>"
					// name is not cut to "".
					if ( ( ltIndex = fieldName.IndexOf( '>' ) ) > 1 )
					{
						fieldName = fieldName.Substring( 1, ltIndex - 1 );
					}
				}

				// Duplicate keys overwrite, so the field that GetFields returns last wins.
				memberMap[ fieldName ] = field;
			}

			this._fieldMap = memberMap;
		}
	}

}
