// Stand-in for the UnityScript/Boo runtime pieces the converted scripts call: string concatenation
// and type coercion helpers (Boo.Lang.Runtime.RuntimeServices), UnityScript's dynamic Array, and
// the enumeration helpers of UnityScript.Lang.UnityRuntimeServices.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

		// The value itself when it already is of toType; numbers and strings are converted.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(string)))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}

namespace UnityScript.Lang
{
	// UnityScript's growable untyped array.
	public class Array : CollectionBase
	{
		public Array() { }

		public Array(params object[] items)
		{
			foreach (object item in items) InnerList.Add(item);
		}

		// Copies the elements: changing this Array leaves the built-in array alone.
		public static implicit operator Array(System.Array builtin)
		{
			Array copy = new Array();
			foreach (object item in builtin) copy.InnerList.Add(item);
			return copy;
		}

		public int length { get { return Count; } }

		public object this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		// Appends and returns the new length.
		public int Push(object value)
		{
			return InnerList.Add(value) + 1;
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		// A built-in array of the given element type holding the elements.
		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, Count);
			for (int i = 0; i < Count; i++)
				result.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(InnerList[i], type), i);
			return result;
		}

		// Null elements are allowed, as in UnityScript.
		protected override void OnValidate(object value) { }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			return ((IEnumerable)obj).GetEnumerator();
		}

		// Writes a changed loop variable back into the collection; the elements here are objects
		// changed in place, so there is nothing to write.
		public static void Update(IEnumerator enumerator, object newValue) { }
	}
}
