/*
 * Offers reflection-based list helpers that compare objects by property name: one keeps items
 * whose property text equals a given string, the other returns a sorted copy ordered by several
 * properties in turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Torravan;

public class SortFilterHelper  {

	/// <summary>
	/// Looks up the property on each item's runtime type, public or not, turns its value into text
	/// with ToString and keeps the item only on an exact, case-sensitive match; the input list is
	/// not changed.
	/// </summary>
	public static List<T> FilterObjectsByProperty<T> ( List<T> list , string property , string filterValue ) {
		List<T> filteredCollection = new List<T>();
		list.ForEach(
			(obj) => {
				var objType = obj.GetType();
				var prop = (objType.GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public));
				DebugUtils.Assert( prop!=null,"The object you are passing doesn't have property "+property , DebugUtils.Hockey.SEND_ALWAYS);
				var valueObj = prop.GetValue(obj, null).ToString();
				if ( valueObj == filterValue )
					filteredCollection.Add(obj);
			}
		);
		
		return filteredCollection;
	}

	/// <summary>
	/// Bubble sort over a copy, so the caller's list keeps its order. For each neighbouring pair,
	/// only public properties are read, in array order, until one differs. int, long, string and
	/// bool are compared, and any other type counts as equal so the next property decides. Example:
	/// with properties {"level","name"}, items (2,"b") and (2,"a") tie on level and are swapped on
	/// name. Descending order reverses the ascending result, so items tied on every property also
	/// come out reversed.
	/// </summary>
	public static List<T> SortListWithMultipleProperties <T> (List<T> list , string[] properties , bool ascendant = true) {
		// first we copy the incoming list
		List<T> auxiliarList = new List<T> (list);

		for ( int i = 0 ; i < auxiliarList.Count-1	; i ++ ) {
			for ( int j = 0 ; j < auxiliarList.Count-1 ; j++ ) {
				int result = 0 ; 
				int p = 0;
				while ( p < properties.Length && result == 0 ) {
					// we check the types of the properties, this will select the ordering function
					var firstValue = auxiliarList[j].GetType().GetProperty(properties[p]).GetValue(auxiliarList[j],null);
					var secondValue = auxiliarList[j+1].GetType().GetProperty(properties[p]).GetValue(auxiliarList[j+1],null);
					
					if ( firstValue.GetType() == typeof(int) ) {
						result = CompareElements((int) firstValue , (int) secondValue);
					} else if (firstValue.GetType() == typeof(long)) {
						result = CompareElements((long)firstValue, (long)secondValue);
					} else if ( firstValue.GetType() == typeof(string) ) {
						result = CompareElements((string) firstValue , (string) secondValue);
					} else if ( firstValue.GetType() == typeof(bool) ) {
						result = CompareElements((bool) firstValue, (bool)secondValue) ;
					}

					if ( result > 0 ) {
						T aux = auxiliarList[j+1];
						auxiliarList[j+1] = auxiliarList[j];
						auxiliarList[j] = aux;
						break;
					}
					p++;
				}
			}
		}
		
		if (!ascendant) {
			auxiliarList.Reverse();
		}

		return auxiliarList;
	}

	/// <summary>
	/// The IComparable&lt;T&gt; constraint lets int, long, string and bool each use their own
	/// CompareTo; for bool, false orders before true.
	/// </summary>
	private static int CompareElements<T> ( T value1 , T value2 ) where T : System.IComparable <T> {
		return value1.CompareTo(value2);
	}

}
