/*
 * Maps JSON onto plain C# objects by reflection. Deserialize parses text with JsonFx's JsonReader
 * into a Dictionary<string, object>, and SetFromDictionary matches each key to a public property
 * of the same name. It recurses into nested objects and dictionaries, turns arrays into generic
 * lists through ArrayToList and converts enums and numbers in SetPrimitive. Only properties are
 * written, not fields, and failures inside a key's conversion go to LogError before the walk moves
 * on. The same reflection helpers also deep-copy objects, fill new objects with empty members,
 * copy matching properties and compute a structural hash of a type.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public static class JsonParser
{
	public static Action< string > LogFunc = null;
	public static Action< string > LogWarningFunc = null;
	public static Action< string > LogErrorFunc = null;

	/// <summary>
	/// Arguments for reflective calls are written into these static arrays, and the arrays are then
	/// handed to Invoke.
	/// </summary>
	private static object[] m_twoObjectParams = new object[ 2 ] { null, null };
	private static object[] m_oneObjectParam  = new object[ 1 ] { null };

	//------------------------------------------------------------------------
	// invokation.
	//------------------------------------------------------------------------
	private static IList ArrayToList( object srcValue, Type destType, int step ) {
		// The element type is read from the list's indexer, which reflection names Item, so
		// destType must have one, as List<T> does.
		Type destElementType = destType.GetProperty( "Item" ).PropertyType;
		Array srcArray = (Array)srcValue;
		IList destList = null;

		try {
			// Enum elements arrive as name strings and are parsed by name.
			if( destElementType.IsEnum ) {
				ConstructorInfo ci = destType.GetConstructor( Type.EmptyTypes );
				destList = (IList)ci.Invoke( null );
				foreach( object srcElement in srcArray ) {
					object enumObj = Enum.Parse( destElementType, srcElement as string );
					destList.Add( enumObj );
				}
			} else {
				Type srcElementType = srcValue.GetType().GetElementType();
				// For arrays of JSON objects, each element gets a fresh instance from its
				// parameterless constructor and is then filled recursively.
				if( srcElementType == typeof( Dictionary< string, object > ) ) {
					ConstructorInfo destConstructor = destType.GetConstructor( Type.EmptyTypes );
					ConstructorInfo destElemConstructor = destElementType.GetConstructor( Type.EmptyTypes );
					destList = (IList)destConstructor.Invoke( null );
					foreach( object srcElement in srcArray ) {
						object destElem = destElemConstructor.Invoke( null );
						SetFromDictionary( ref destElem, srcElement as Dictionary< string, object >, step + 1 );
						destList.Add( destElem );
					}
				} else {
					// Otherwise a constructor accepting the source array type is used if destType
					// has one. If not, each element goes through Convert.ChangeType, so a double
					// 1.5 becomes 1.5f for a List<float>.
					Type[ ] constructorParams = { srcValue.GetType() };
					ConstructorInfo destConstructorInfo = destType.GetConstructor( constructorParams );
					if( destConstructorInfo == null ) {
						ConstructorInfo ci = destType.GetConstructor( Type.EmptyTypes );
						destList = (IList)ci.Invoke( null );
						foreach( object srcElement in srcArray ) {
							destList.Add( Convert.ChangeType( srcElement, destElementType ) );
						}
					} else {
						destList = (IList)InvokeConstructorInfo( destConstructorInfo, srcValue );
					}
				}
			}
		} catch( Exception e ) {
			// After a failure, destList is returned as far as it got: null if construction failed,
			// or the partly filled list.
			LogError( e.ToString( ) );
		}

		return destList;
	}

	private static void SetPrimitive( ref object dest, PropertyInfo dest_pi, object srcValue, int step ) {
		try {
			if( dest_pi.PropertyType.IsEnum ) {
				object enumObj = Enum.Parse( dest_pi.PropertyType, srcValue as string );
				dest_pi.SetValue( dest, enumObj, null );
			} else if( srcValue.GetType().IsArray && dest_pi.PropertyType.IsGenericType ) {
				IList destList = ArrayToList( srcValue, dest_pi.PropertyType, step + 1 );
				dest_pi.SetValue( dest, destList, null );
			} else if( dest_pi.PropertyType != srcValue.GetType() ) {
				if( typeof( float ) == dest_pi.PropertyType
				 && typeof( double ) == srcValue.GetType() ) {
					double d = (double)srcValue;
					float f = (float)d;
					dest_pi.SetValue( dest, f, null );
				} else {
					dest_pi.SetValue( dest, srcValue, null );
				}
			} else {
				dest_pi.SetValue( dest, srcValue, null );
			}
		} catch( Exception e ) {
			LogError( "Name:" + dest_pi.Name
					+ " destType:" + dest_pi.PropertyType
					+ " srcType:" + srcValue.GetType( )
					+ ":" + e.ToString( ) );
		}
	}

	/// <summary>
	/// Keys with no matching property are ignored unless dest is itself a Dictionary&lt;,&gt;, in
	/// which case they become entries. Lookup uses the exact property name. dest is never
	/// reassigned here, so objects are filled in place.
	/// </summary>
	public static void SetFromDictionary( ref object dest, Dictionary< string, object > dict, int step = 0 ) {
		Type destType = dest.GetType( );

		foreach( KeyValuePair< string, object > pair in dict ) {
			string s         = pair.Key;
			object srcValue  = pair.Value;
			// A JSON null leaves the property at its current value.
			if( srcValue == null ) {
				continue;
			}

			Type srcValueType = srcValue.GetType( );

			PropertyInfo pi_dest = destType.GetProperty( s );
			// When dest is a Dictionary<,>, each key becomes an entry: it is parsed as an enum
			// name or converted to the key type, and Add is called by reflection. A key already
			// present makes Add throw, and that exception goes to LogError.
			if( pi_dest == null ) {
				// dest_typeと同じ型のDictionaryメンバが無いか？
				if( destType.IsGenericType && destType.GetGenericTypeDefinition( ) == typeof( Dictionary< , > ) ) {
					try {
						Type[ ] argss       = destType.GetGenericArguments( );
						Type    keyType     = argss[ 0 ];
						Type    valueType   = argss[ 1 ];
						MethodInfo method   = destType.GetMethod( "Add", argss );

						ConstructorInfo valueConstructor = valueType.GetConstructor( Type.EmptyTypes );
						// Value types without a public parameterless constructor, such as int, and
						// strings are converted directly. Other value types get a new instance,
						// filled from a nested object or built as a list from an array.
						if( valueConstructor == null ) {
							if( keyType.IsEnum ) {
								InvokeMethod( method, dest, Enum.Parse( keyType, s ), Convert.ChangeType( srcValue, valueType ) );
							} else {
								InvokeMethod( method, dest, Convert.ChangeType( s, keyType ), Convert.ChangeType( srcValue, valueType ) );
							}
						} else {
							object destElement  = valueConstructor.Invoke( null );

							if( srcValueType == typeof( Dictionary< string, object > ) ) {
								SetFromDictionary( ref destElement, srcValue as Dictionary< string, object >, 0 );
							} else {
								destElement = ArrayToList( srcValue, valueType, step + 1 );
							}
							if( keyType.IsEnum ) {
								InvokeMethod( method, dest, Enum.Parse( keyType, s ), destElement );
							} else {
								InvokeMethod( method, dest, Convert.ChangeType( s, keyType ), destElement );
							}
						}
					} catch( Exception e ) {
						LogError( e.ToString( ) );
					}
					continue;
				} else {
					continue;
				}
			}

			if( srcValueType == typeof( Dictionary< string, object > ) ) {
				if( pi_dest.PropertyType.IsGenericType
				&& pi_dest.PropertyType.GetGenericTypeDefinition( ) == typeof( Dictionary< , > ) ) {
					// Dictionary< type, obj >の場合の処理
					try {
						// A new dictionary is built and assigned, replacing any existing one
						// rather than merging into it. Keys follow the enum-or-convert rule, so
						// for Dictionary<int, string> the key "3" becomes 3.
						ConstructorInfo ci_dest = pi_dest.PropertyType.GetConstructor( Type.EmptyTypes );
						IDictionary dict_dest = (IDictionary)ci_dest.Invoke( null ) ;
						Type[ ] argss           = dict_dest.GetType().GetGenericArguments( );
						Type    keyType         = argss[ 0 ];
						Type    valueType       = argss[ 1 ];
						ConstructorInfo valueConstructor = valueType.GetConstructor( Type.EmptyTypes );
						if( valueConstructor == null ) {
							Dictionary< string, object > valueDict = srcValue as Dictionary< string, object >;
							foreach( KeyValuePair< string, object > keyValue in valueDict ) {
								object key = null;
								object valueElem = null;
								key = keyType.IsEnum ? Enum.Parse( keyType, keyValue.Key ) : Convert.ChangeType( keyValue.Key, keyType );
								if( keyValue.Value != null ) {
									valueElem = valueType.IsEnum ? Enum.Parse( valueType, (string)keyValue.Value ) : Convert.ChangeType( keyValue.Value, valueType );
								}
								dict_dest.Add( key, valueElem );
							}
							pi_dest.SetValue( dest, dict_dest, null );
						} else {
							Dictionary< string, object > valueDict = srcValue as Dictionary< string, object >;
							foreach( KeyValuePair< string, object > keyValue in valueDict ) {
								object key     = null;
								object valueElem = null;

								key = keyType.IsEnum ? Enum.Parse( keyType, keyValue.Key ) : Convert.ChangeType( keyValue.Key, keyType );
								// A null value is stored as a null entry.
								if( keyValue.Value == null ) {
								} else if( keyValue.Value.GetType( ) == typeof( Dictionary< string, object > ) ) {
									valueElem = valueConstructor.Invoke( null );
									SetFromDictionary( ref valueElem, keyValue.Value as Dictionary< string, object >, step + 1 );
								} else {
									valueElem = ArrayToList( keyValue.Value, valueType, step + 1 );
								}
								dict_dest.Add( key, valueElem );
							}
							pi_dest.SetValue( dest, dict_dest, null );
						}
					} catch( Exception e ) {
						LogError( e.ToString( ) );
					}
				} else {
					// An instance already in the property is filled in place, so members missing
					// from the JSON keep their values. Only when the getter returns null is a new
					// one made; without a parameterless constructor, the key is skipped.
					object destPropObj = null;

					try {
						destPropObj = pi_dest.GetValue( dest, null );//注意：GetValueをすることで、プロバティのnewが発生する場合がある
					} catch( Exception e ) {
						LogError( e.ToString( ) );
					}

					if( destPropObj == null ) {
						try {
							ConstructorInfo ci = pi_dest.PropertyType.GetConstructor( Type.EmptyTypes );
							if( ci != null ) {
								destPropObj = ci.Invoke( null ) ;
							}
						} catch( Exception e ) {
							LogError( e.ToString( ) );
						}
					}

					if( destPropObj != null ) {
						// srcValue はハッシュ
						// dest_piはclass.
						// 再帰的に初期化する
						SetFromDictionary( ref destPropObj, srcValue as Dictionary< string, object >, step + 1 );
						pi_dest.SetValue( dest, destPropObj, null );
					}
				}
			} else if( pi_dest != null ) {
				SetPrimitive( ref dest, pi_dest, srcValue, step );
			}
		}
	}

	public static void Deserialize( ref object obj, string jsonStr ) {
		// If the top-level JSON is not an object, dict is null, and SetFromDictionary throws when
		// it enumerates it, outside any catch.
		Dictionary< string, object > dict = JsonReader.Deserialize( jsonStr ) as Dictionary< string, object >;
		SetFromDictionary( ref obj, dict, 0 );
	}

	public static T Deserialize< T >( string jsonStr ) where T : class, new( ) {
		object obj = new T();
		Dictionary< string, object > dict = JsonReader.Deserialize( jsonStr ) as Dictionary< string, object >;
		SetFromDictionary( ref obj, dict, 0 );
		return obj as T;
	}

	//------------------------------------------------------------------------
	// deep copy.
	//------------------------------------------------------------------------
	private static object DeepCopyObj( object src ) {
		// Null comes back as null. Any type without a public parameterless constructor, such as
		// strings, arrays or int, is returned as is, so arrays end up shared between source and
		// copy.
		if( src == null ) {
			return src;
		}
		Type srcType = src.GetType();
		ConstructorInfo ci = srcType.GetConstructor( Type.EmptyTypes );
		if( ci == null ) {
			return src;
		}
		object dest = ci.Invoke( null );
		if( srcType.IsGenericType ) {
			Type genericType = srcType.GetGenericTypeDefinition();
			// Dictionary keys are shared and their values deep-copied, and List elements are
			// deep-copied. Other generic types fall through to the property copy below.
			if( genericType == typeof( Dictionary< , > ) ) {
				IDictionary srcDict   = (IDictionary)src;
				IDictionary destDict  = (IDictionary)dest;
				IDictionaryEnumerator enumrator = srcDict.GetEnumerator( );
				while( enumrator.MoveNext( ) ) {
					destDict.Add( enumrator.Key, DeepCopyObj( enumrator.Value ) );
				}
				return destDict;
			} else if( genericType == typeof( List< > ) ) {
				IList srcList = (IList)src;
				IList destList = (IList)dest;
				IEnumerator enumrator = srcList.GetEnumerator( );
				while( enumrator.MoveNext( ) ) {
					destList.Add( DeepCopyObj( enumrator.Current ) );
				}
				return destList;
			}
		}

		// Every public property with a setter is read and written; properties without one, such as
		// computed ones, are skipped, while write-only properties will throw here.
		PropertyInfo[ ] ary = srcType.GetProperties( );
		for( int i = 0, max = ary.Length; i < max; i++ ) {
			PropertyInfo pi = ary[ i ];
			if( !pi.CanWrite ) {
				continue;
			}
			object val  = pi.GetValue( src, null );
			object copy = DeepCopyObj( val );
			pi.SetValue( dest, copy, null );
		}
		return dest;
	}

	public static T DeepCopy< T >( T src ) where T : class, new( ) {
		return DeepCopyObj( src ) as T;
	}

	//------------------------------------------------------------------------
	// 初期化.
	//------------------------------------------------------------------------
	private static void InitializeObject( ref object obj, int step = 0 ) {
		// Fills every settable property with a new instance or an empty string so none is null after
		// Initialize; generic types such as lists are created empty without recursing into them.
		Type objType = obj.GetType();
		PropertyInfo[ ] ary = objType.GetProperties();
		for( int i = 0, max = ary.Length; i < max; i++ ) {
			PropertyInfo pi = ary[i];
			if( !pi.CanWrite ) {
				continue;
			}
			ConstructorInfo ci = pi.PropertyType.GetConstructor( Type.EmptyTypes );
			if( ci != null ) {
				object dest = ci.Invoke( null );
				if( !pi.PropertyType.IsGenericType ) {
					InitializeObject( ref dest, step + 1 );
				}
				pi.SetValue( obj, dest, null );
			} else if( pi.PropertyType == typeof( string ) ) {
				pi.SetValue( obj, string.Empty, null );
			}
		}
	}

	public static T Initialize< T >( ) where T : class, new( ) {
		object obj = new T();
		InitializeObject( ref obj, 0 );
		return obj as T;
	}
	//------------------------------------------------------------------------
	// copy class member.
	//------------------------------------------------------------------------
	public static void CopyMember( object src, object dest ) {
		// Copies only properties present on both objects with identical types and a setter on
		// dest; reference values are shared, not cloned.
		Type src_type  = src.GetType();
		Type dest_type = dest.GetType();
		PropertyInfo[] ary = src_type.GetProperties();
		for( int i = 0, max = ary.Length; i < max; i++ ) {
			PropertyInfo src_pi = ary[i];
			PropertyInfo dest_pi = dest_type.GetProperty( src_pi.Name );
			if( dest_pi == null ) {
				continue;
			}
			if( src_pi.PropertyType != dest_pi.PropertyType ) {
				continue;
			}
			if( !dest_pi.CanWrite ) {
				continue;
			}
			object val = src_pi.GetValue( src, null );
			dest_pi.SetValue( dest, val, null );
		}
	}

	//------------------------------------------------------------------------
	private static object InvokeMethod( MethodBase method, object invokerObject, object param0, object param1 ) {
		m_twoObjectParams[ 0 ] = param0;
		m_twoObjectParams[ 1 ] = param1;
		return method.Invoke( invokerObject, m_twoObjectParams );
	}

	private static object InvokeConstructorInfo( ConstructorInfo ci, object param0 ) {
		m_oneObjectParam[ 0 ] = param0;
		return ci.Invoke( m_oneObjectParam );
	}

	/// <summary>
	/// Contributions are combined by XOR, so property order does not change the result and two
	/// equal contributions cancel. List&lt;&gt; and Dictionary&lt;,&gt; first mix in their type
	/// arguments. Then every type, these generics included, adds each public property's name hash
	/// and its type's hash, recursively.
	/// </summary>
	public static int GetClassHash( Type type ) {
		int hash = 0;
		if( type != null ) {
			if( type.IsGenericType ) {
				Type genericType = type.GetGenericTypeDefinition();
				if( genericType == typeof( List< > ) ) {
					try {
						Type[ ] genericArgs = type.GetGenericArguments( );
						Type elemType       = genericArgs[ 0 ];
						hash ^= GetClassHash( elemType );
					} catch( Exception ) {
					}
				} else if( genericType == typeof( Dictionary< , > ) ) {
					try {
						Type[ ] genericArgs = type.GetGenericArguments( );
						Type keyType        = genericArgs[ 0 ];
						Type valueType      = genericArgs[ 1 ];
						hash ^= GetClassHash( keyType );
						hash ^= GetClassHash( valueType );
					} catch( Exception ) {
					}
				}
			}

			PropertyInfo[ ] ary = type.GetProperties( );
			for( int i = 0, max = ary.Length; i < max; i++ ) {
				PropertyInfo pi = ary[ i ];
				int nameHash = 0;
				// The name hash is h * 31 + c for each character in int arithmetic, so "ab" gives
				// 97 * 31 + 98 = 3105.
				foreach( char c in pi.Name ) { nameHash = nameHash * 31 + c; }
				hash ^= nameHash;
				hash ^= GetClassHash( pi.PropertyType );
			}
		}
		return hash;
	}

	//------------------------------------------------------------------------

	public static void Log( string msg ) {
	}

	public static void LogWarning( string msg ) {
	}

	public static void LogError( string msg ) {
	}
}
