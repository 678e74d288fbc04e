/*
 * Defines a fixed set of named categories for Description lines, each carrying a label color. The
 * instances are static readonly singletons built through the CustomEnum base, which receives the
 * display name. Each one shown uses the one-argument constructor, so all of them share
 * DEFAULT_LABEL_COLOR, which is green lightened by LightenedCopy(2/3).
 */
using UnityEngine;
using Util;

namespace Combat
{
	public sealed class DescriptionType : CustomEnum<DescriptionType>
	{
		/// <summary>
		/// This field must stay above the instances. Static initializers run in textual order, so
		/// if it were moved below them, every instance would be built while this field still held
		/// the default Color value.
		/// </summary>
		public static Color DEFAULT_LABEL_COLOR = ColorUtil.GREEN.LightenedCopy(2.0f / 3.0f);

		public static readonly DescriptionType NAME = new DescriptionType("Name");
		public static readonly DescriptionType SHORTCUT = new DescriptionType("Shortcut Key");
		public static readonly DescriptionType COST = new DescriptionType("Cost");
		public static readonly DescriptionType UPGRADE_COST = new DescriptionType("Upgrade");
		public static readonly DescriptionType HP = new DescriptionType("Health");
		public static readonly DescriptionType DMG = new DescriptionType("Damage");
		public static readonly DescriptionType DMG_OVER_TIME = new DescriptionType("Damage ");
		public static readonly DescriptionType EXPLOSION_DMG = new DescriptionType("Explosion");
		public static readonly DescriptionType MOLTEN_DMG = new DescriptionType("Heat");
		public static readonly DescriptionType CLUSTER_DMG = new DescriptionType("Clusters");
		public static readonly DescriptionType DEF = new DescriptionType("Defense");
		public static readonly DescriptionType ATK_SPD = new DescriptionType("Atk Speed");
		public static readonly DescriptionType DELAY = new DescriptionType("Atk Delay");
		public static readonly DescriptionType AREA = new DescriptionType("Area");
		public static readonly DescriptionType EFFECT = new DescriptionType("Effect");
		public static readonly DescriptionType TARGETS = new DescriptionType("Targets");
		public static readonly DescriptionType BOUNCES = new DescriptionType("Bounces");
		public static readonly DescriptionType SLOW = new DescriptionType("Slow");
		public static readonly DescriptionType STUN = new DescriptionType("Stun");
		public static readonly DescriptionType ARMOR_BREAK = new DescriptionType("Defense Loss");
		public static readonly DescriptionType BUFF = new DescriptionType("Boost");
		public static readonly DescriptionType DEBUFF = new DescriptionType("Loss");
		public static readonly DescriptionType DISTANCE = new DescriptionType("Distance");
		public static readonly DescriptionType DURATION = new DescriptionType("Duration");
		public static readonly DescriptionType COOLDOWN = new DescriptionType("Cooldown");
		public static readonly DescriptionType DESCRIPTION = new DescriptionType("Description");
		public static readonly DescriptionType GAME_TIME = new DescriptionType("Game Time");
		public static readonly DescriptionType SCORE = new DescriptionType("Score");

		private float width_;
		private Color labelColor_;

		private DescriptionType(string name) : this(name, DEFAULT_LABEL_COLOR)
		{
		}

		/// <summary>
		/// A null name leaves labelColor_ at the default Color, whatever labelColor is passed.
		/// </summary>
		private DescriptionType(string name, Color labelColor) : base(name)
		{
			if (name != null)
			{
				labelColor_ = labelColor;
			}
		}

		public Color getLabelColor()
		{
			return labelColor_;
		}
	}
}
