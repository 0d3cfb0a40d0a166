// Stand-in for Unity's JsonUtility.ToJson: the object's public and [SerializeField] fields, written as Unity's serializer writes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			// Engine objects other than MonoBehaviour or ScriptableObject are written here, unlike
			// Unity, which throws ArgumentException for them.
			if (obj == null)
			{
				return string.Empty;
			}
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream))
				{
					WriteObject(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void WriteObject(Utf8JsonWriter writer, object obj)
		{
			writer.WriteStartObject();
			var chain = new List<Type>();
			for (Type type = obj.GetType(); type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
			{
				chain.Insert(0, type);
			}
			foreach (Type type in chain)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && Serializable(field.FieldType))
					{
						writer.WritePropertyName(field.Name);
						WriteValue(writer, field.FieldType, field.GetValue(obj));
					}
				}
			}
			writer.WriteEndObject();
		}

		static Type ElementType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetElementType();
			}
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		}

		static bool Serializable(Type type)
		{
			Type element = ElementType(type);
			if (element != null)
			{
				return ElementType(element) == null && Serializable(element);
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType);
		}

		static void WriteValue(Utf8JsonWriter writer, Type type, object value)
		{
			Type element = ElementType(type);
			if (element != null)
			{
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
					{
						WriteValue(writer, element, item);
					}
				}
				writer.WriteEndArray();
			}
			else if (type == typeof(string))
			{
				writer.WriteStringValue((string)value ?? string.Empty);
			}
			else if (type == typeof(bool))
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (type == typeof(float))
			{
				writer.WriteNumberValue((float)value);
			}
			else if (type == typeof(double))
			{
				writer.WriteNumberValue((double)value);
			}
			else if (type.IsPrimitive || type.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", value == null ? 0 : value.GetHashCode());
				writer.WriteEndObject();
			}
			else
			{
				WriteObject(writer, value ?? Activator.CreateInstance(type, true));
			}
		}
	}
}
