/*
 * Maps JSON to typed objects by reflection on top of MiniJSON. Deserialize and DeserializeList
 * parse text into dictionaries and lists, then ParseJSONObject and ParseJSONList recurse through
 * the public fields returned by GetFields to build instances. Stringify walks the same fields in
 * the other direction to write JSON text. Properties are not read or written.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

using MiniJSON;

public class MomoJson
{
	public MomoJson()
	{
	}
	
	public static T Deserialize<T>(string strJSON)
	{
		// The JSON root must be an object, because the parsed result is cast to a dictionary.
		return ParseJSONObject<T>((Dictionary<string, object>)Json.Deserialize(strJSON));
	}

	public static List<T> DeserializeList<T>(string strJSON)
	{
		return ParseJSONList<T>(Json.Deserialize(strJSON));
	}

	private static List<T> ParseJSONList<T>(object json)
	{
		if( json == null )
		{
			return null;
		}

		List<object> data = (List<object>)json;
		List<T> result = new List<T>();;
		// 만약 배열 원소의 타입이 값 타입이라면 캐스팅만 시키면 된다.
		bool isValueType = IsValueType(typeof(T));
		if (isValueType)
		{
			foreach (var item in data)
			{
				// (T)item is an unboxing cast, so each element's boxed type must be exactly T.
				// Non-value T elements must each be JSON objects.
				result.Add((T)item);
			}
		}
		else
		{
			foreach (Dictionary<string, object> item in data)
			{
				result.Add(ParseJSONObject<T>(item));
			}
		}
		return result;
	}

	private static object ParseJSONObject( Type type, object d )
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)d;
		if( dict == null )
		{
			return null;
		}

		// The type needs a public parameterless constructor for Activator.CreateInstance.
		object returnObj = Activator.CreateInstance( type );
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			// 만약 JSON 파일에 변수가 있다면
			if (dict.ContainsKey(fieldInfo.Name))
			{
				object value = dict[fieldInfo.Name];
				// A JSON null, like a key missing from the dictionary, leaves the field at its
				// default value.
				if( value == null ) {
					continue;
				}

				// 값 타입이면
				bool isValueType = IsValueType(fieldInfo.FieldType);
				if (isValueType)
				{
					// 강제 캐스팅
					fieldInfo.SetValue(returnObj, Convert.ChangeType(value, fieldInfo.FieldType));
				}
				// 오브젝트라면
				else if (value.GetType() == typeof(object) || value.GetType() == typeof(Dictionary<string, object>) )
				{
					fieldInfo.SetValue(returnObj, Convert.ChangeType(ParseJSONObject(fieldInfo.FieldType, value), fieldInfo.FieldType));
				}
				// 배열이라면
				else if (value.GetType() == typeof(List<object>))
				{
					fieldInfo.SetValue(returnObj, Convert.ChangeType(ParseJSONList(fieldInfo.FieldType, value), fieldInfo.FieldType));
				}
				// Enum 이라면
				else if( fieldInfo.FieldType.BaseType == typeof(Enum) ) {
					fieldInfo.SetValue(returnObj, Convert.ChangeType(value, typeof(byte)));
				}
			}
		}
		return returnObj;
	}

	public static string Stringify(object obj)
	{
		// A null field is written as JSON null, which the parser skips.
		if (obj == null)
			return "null";
		Type type = obj.GetType();
		string ret = string.Empty;
		// 값 타입이면
		if (type.IsPrimitive)
		{
			if (type == typeof(bool))
			{
				// A bool's ToString gives True or False, which is written in JSON's lowercase
				// form.
				if (obj.ToString() == "True")
				{
					ret = "true";
				}
				else
				{
					ret = "false";
				}
			}
			else
			{
				// Numbers are written in the invariant culture, whatever the device's locale.
				ret = Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		// 문자열이면
		else if (type == typeof(string))
		{
			// Backslashes, quotes and line breaks inside the string are escaped.
			ret = '"' + obj.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + '"';
		}
		else if (IsListType(type))
		{
			ret += "[";

			IList list = obj as IList;
			string[] strings = new string[list.Count];
			for (int i = 0; i < list.Count; ++i)
			{
				strings[i] = Stringify(list[i]);
			}
			ret += string.Join(",", strings);

			ret += "]";
		}
		else if (type.BaseType == typeof(Enum))
		{
			Type targetType = Enum.GetUnderlyingType(type);
			ret = Convert.ChangeType(obj, targetType).ToString();
		}
		else
		{
			// Any other type is written as an object of its public fields in GetFields order, with
			// each value stringified recursively.
			ret += "{";
			
			FieldInfo[] fields = type.GetFields();
			string[] strings = new string[fields.Length];
			for (int i = 0; i < fields.Length; ++i)
			{
				FieldInfo fieldInfo = fields[i];
				string str = string.Empty;
				str += '"';
				str += fieldInfo.Name;
				str += '"';
				str += ':';
				str += Stringify(fieldInfo.GetValue(obj));
				strings[i] = str;
			}
			ret += string.Join(",", strings);
			
			ret += "}";
		}
		
		return ret;
	}
	public static T ParseJSONObject<T>(object dict)
	{
		return (T)ParseJSONObject(typeof(T), dict);
	}
	public static bool IsValueType(Type type)
	{
		// Strings count as value types here, so they are assigned directly rather than parsed as
		// objects.
		return type.IsPrimitive || type == typeof(string) || type == typeof(bool);
	}
	public static bool IsListType(Type type)
	{
		return typeof(IList).IsAssignableFrom(type);
	}
	public static IList ParseJSONList(Type type, object d)
	{
		if( d == null ) {
			return null;
		}

		List<object> data = (List<object>)d;
		IList returnList = (IList)Activator.CreateInstance(type);
		// The element type comes from the first generic argument, so the type must be a
		// constructible generic list such as List<int>.
		Type underlyingType = type.GetGenericArguments()[0];
		
		// 만약 배열 원소의 타입이 값 타입이라면 캐스팅만 시키면 된다.
		bool isValueType = IsValueType(underlyingType);
		if (isValueType)
		{
			foreach (var item in data)
			{
				returnList.Add(Convert.ChangeType(item, underlyingType));
			}
		}
		else if (IsListType(underlyingType))
		{
			// Nested lists recurse with the inner list type, for example the List<int> elements of
			// a List<List<int>>.
			foreach (List<object> item in data)
			{
				returnList.Add(ParseJSONList(underlyingType, item));
			}
		}
		else
		{
			foreach (Dictionary<string, object> item in data)
			{
				returnList.Add(ParseJSONObject(underlyingType, item));
			}
		}
		return returnList;
	}
}
