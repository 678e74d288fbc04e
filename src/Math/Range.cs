using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Math
{
	/// <summary>
	/// Short form to represent a lower and upper bound of floats.<br/>
    /// start &lt;= end is not enforced.
	/// </summary>
	public struct Range : IEase
	{
		public float start_;
		public float diff_;

		public static Range ZERO
		{
			get
			{
				return new Range(0.0f, 0.0f);
			}
		}

		public static Range ONE
		{
			get
			{
				return new Range(1.0f, 1.0f);
			}
		}
		
        public static Range GROW
        {
            get
            {
                return new Range(0.0f, 1.0f);
            }
        }
		
        public static Range SHRINK
        {
            get
            {
                return new Range(1.0f, 0.0f);
            }
        }

		public static Range ANGLE_RANGE_DEG
		{
			get
			{
				return new Range(0.0f, 360.0f);
			}
		}

		public static Range ANGLE_RANGE_RAD
		{
			get
			{
				return new Range(0, 2 * Mathf.PI);
			}
		}

		public float end_
		{
			get
			{
				return start_ + diff_;
			}

			set
			{
				diff_ = (value - start_);
			}
		}

		public Range(float start, float end)
		{
			this.start_ = start;
			this.diff_ = (end - start);
		}

        public void reset(float start, float end)
        {
            this.start_ = start;
            this.diff_ = (end - start);
        }

		/// <summary>
		/// Returns the ratio of the value in this range.<br/>
		/// (value - start) / (end - start).
		/// </summary>
		public float getRatio(float value)
		{
			return (value - start_) / diff_;
		}

		/// <summary>
		/// Returns the value in this range with the given ratio.<br/>
		/// start + (ratio * (end - start)).
		/// </summary>
		public float getValue(float ratio)
		{
			return start_ + (ratio * diff_);
		}

		/// <summary>
		/// Returns the correspondent value in this range of the given inverted ratio.<br/>
		/// start + ((1 - ratio) * (end - start)).
		/// </summary>
		public float getInvValue(float ratio)
		{
			return start_ + ((1 - ratio) * diff_);
		}

        /// <summary>
        /// Returns the value corresponding to the ratio in this range, in such a way that the ratio value will fall in the range.<br/>
        /// If the ratio is less than 0, then the start value shall be returned.<br/>
        /// If the ratio is greater than 1, then the end value shall be returned.
        /// </summary>
        public float getBoundedValue(float ratio)
        {
            if (ratio < 0)
            {
                return start_;
            }
            else if (ratio > 1.0f)
            {
                return start_ + diff_;
            }
            else
            {
                return start_ + (ratio * diff_);
            }
        }

		/// <summary>
		/// Returns the value if "number" is in this range, else:<br/>
		/// returns the number in this range if "number" falls before.<br/>
		/// returns the other number in this range if "number" falls after.
		/// </summary>
		public float clamp(float number)
		{
			if (number < start_)
			{
				return start_;
			}
			else if (number > end_)
			{
				return end_;
			}
			else
			{
				return number;
			}
		}
		
        public void order()
        {
           if (diff_ < 0)
           {
               start_ += diff_;
               diff_ = -diff_;
           }
        }
		
		public override string ToString()
		{
			return ToString(-1);
		}

		public string ToString(int precision)
		{
			if (precision < 0)
            {
                return "[" + start_.ToString() + ", " + end_.ToString() + "]";
            }
            else
            {
                string format = "F" + precision.ToString();

                return "[" + start_.ToString(format) + ", " + end_.ToString(format) + "]";
            }
        }

        public static Range Parse(string data)
        {
            string[] parts = Regex.Split(data, ", ");
            string startString = parts[0];
            string endString = parts[1];

            startString = startString.Substring(1);
            endString = endString.Substring(0, endString.Length - 1);

            return new Range(float.Parse(startString, CultureInfo.InvariantCulture), float.Parse(endString, CultureInfo.InvariantCulture));
        }
	}
}
