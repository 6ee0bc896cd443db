/*
 * Holds one form line's label, description and untyped value, and can reset the value to a default
 * chosen by its runtime type.
 */
using System;
using System.Collections.Generic;

namespace west.tax
{
	[Serializable]
	public class FormLine
	{
		private object mValue;
		private static Dictionary<Type, object> sDefaultValues;
		/// <summary>
		/// Only bool, decimal, double, int, DateTime and string have defaults here, which limits
		/// which values ClearValue can reset.
		/// </summary>
		static FormLine()
		{
			sDefaultValues = new Dictionary<Type, object>();
			sDefaultValues.Add(typeof(bool), false);
			sDefaultValues.Add(typeof(decimal), 0M);
			sDefaultValues.Add(typeof(double), 0.0D);
			sDefaultValues.Add(typeof(int), 0);
			sDefaultValues.Add(typeof(DateTime), DateTime.MinValue);
			sDefaultValues.Add(typeof(string), "");
		}

		public FormLine()
		{
			// A line built without arguments holds decimal zero, with an empty label and
			// description.
			mValue = 0M;
		}

		public FormLine(string label, string descr, object val)
		{
			SetProps(label, descr, val);
		}

		public FormLine(string label, string descr, decimal val)
		{
			SetProps(label, descr, val);
		}

		public FormLine(string label, string descr, int val)
		{
			SetProps(label, descr, val);
		}

		public FormLine(string label, string descr, double val)
		{
			// A double is stored as decimal, so Value reads back as a decimal.
			SetProps(label, descr, new decimal(val));
		}

		public FormLine(string label, string descr, bool val)
		{
			SetProps(label, descr, val);
		}

		public FormLine(string label, string descr, DateTime val)
		{
			// The copy is rebuilt from ticks alone, so its Kind is Unspecified.
			SetProps(label, descr, new DateTime(val.Ticks));
		}

		public void SetProps(string label, string descr, object val)
		{
			mLabel = label;
			mDescr = descr;
			mValue = val;

		}

		public object Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		private string mLabel = "";
		public string Label
		{
			get { return mLabel; }
			set { mLabel = value; }
		}

		private string mDescr = "";
		public string Description
		{
			get { return mDescr; }
			set { mDescr = value; }
		}

		/// <summary>
		/// Picks the default by the value's current runtime type. An int line resets to int 0, and
		/// a decimal line to 0M. A type missing from the table throws KeyNotFoundException, and a
		/// null value throws NullReferenceException.
		/// </summary>
		public void ClearValue()
		{
			// Get the default value, if there is one
			mValue = sDefaultValues[mValue.GetType()];
		}
	}
}
