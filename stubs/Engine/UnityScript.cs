// Stand-in for the UnityScript runtime piece the converted scripts use: UnityScript's dynamic Array.
using System;
using System.Collections;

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
				result.SetValue(InnerList[i], i);
			return result;
		}

		// Null elements are allowed, as in UnityScript.
		protected override void OnValidate(object value) { }
	}
}
