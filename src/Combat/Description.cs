/*
 * Holds one labeled line of text made of a type, a string and a color, and can be sorted and
 * cloned. Instances are either built directly or filled field by field through the static setters
 * in GetLoadableParams, which default the type to DMG, the text to empty and the color to white.
 * DescriptionCompare sorts first by the type's val_ and then by the text.
 */
using System;
using UnityEngine;
using Util;

namespace Combat
{
	public class Description : ICloneable
	{
		private DescriptionType type_;
		private string desc_;
		private Color color_;

		/// <summary>
		/// Returns a negative, zero or positive int. For example, type values 2 and 5 give -3, so
		/// lhs sorts first; equal types fall through to the string comparison.
		/// </summary>
		public static int DescriptionCompare(Description lhs, Description rhs)
		{
			int comparison = lhs.type_.val_ - rhs.type_.val_;
			if (comparison == 0)
			{
				return CompareFunctions.CompareString(lhs.desc_, rhs.desc_);
			}
			return comparison;
		}

		static System.Collections.Generic.List<Loading.Loadable> GetLoadableParams()
		{
			System.Collections.Generic.List<Loading.Loadable> loadableParams = new System.Collections.Generic.List<Loading.Loadable>();
			loadableParams.Add(Loading.LoadableCustomEnum.CreateInstance("Type", DescriptionType.DMG, SetDescriptionType, true));
			loadableParams.Add(Loading.LoadableString.CreateInstance("Description", "", SetDescription));
			loadableParams.Add(Loading.LoadableColor.CreateInstance("Color", Color.white, SetColor));
			return loadableParams;
		}

		private static void SetDescriptionType(object target, DescriptionType type)
		{
			(target as Description).type_ = type;
		}

		private static void SetDescription(object target, string desc)
		{
			(target as Description).desc_ = desc;
		}

		private static void SetColor(object target, Color color)
		{
			(target as Description).color_ = color;
		}

		/// <summary>
		/// Leaves every field at its default; only the private static setters can fill such an
		/// instance afterwards.
		/// </summary>
		private Description()
        {

        }

        public Description(DescriptionType type, string desc) : this(type, desc, ColorUtil.WHITE)
        {

        }

        public Description(DescriptionType type, string desc, Color color)
        {
            type_ = type;
            desc_ = desc;
            color_ = color;
        }

        public DescriptionType getType()
        {
            return type_;
        }

        public string getDescription()
        {
            return desc_;
        }

        public Color getColor()
        {
            return color_;
        }

        public object Clone()
        {
            return new Description(type_, desc_, color_);
        }
    }
}
