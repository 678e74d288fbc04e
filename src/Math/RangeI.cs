using System;
using System.Text.RegularExpressions;

namespace Math
{
	/// <summary>
	/// Short form to represent a lower and upper bound of integers.<br/>
    /// start &lt;= end is not enforced.
	/// </summary>
	public struct RangeI
	{
		public int start_;
		public int diff_;

		public static RangeI ZERO
		{
			get
			{
				return new RangeI(0, 0);
			}
		}

		public static RangeI ONE
		{
			get
			{
				return new RangeI(1, 1);
			}
		}
		
        public static RangeI GROW
        {
            get
            {
                return new RangeI(0, 1);
            }
        }
		
        public static RangeI SHRINK
        {
            get
            {
                return new RangeI(1, 0);
            }
        }

		public static RangeI ANGLE_RANGE_DEG
		{
			get
			{
				return new RangeI(0, 360);
			}
		}

		public int end_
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

		public RangeI(int start, int end)
		{
			this.start_ = start;
			this.diff_ = (end - start);
		}

        public void reset(int start, int end)
        {
            this.start_ = start;
            this.diff_ = (end - start);
        }

		/// <summary>
		/// Returns the corresponding value in this range of the given ratio.<br/>
		/// start + (ratio * (end - start)).
		/// </summary>
		public int getValue(float ratio)
		{
			return start_ + MathUtil.RoundToInt(ratio * diff_);
		}

		/// <summary>
		/// Returns the correspondent value in this range of the given inverted ratio.<br/>
		/// start + ((1 - ratio) * (end - start)).
		/// </summary>
		public float getInvValue(float ratio)
		{
			return start_ + MathUtil.RoundToInt((1 - ratio) * diff_);
		}

        /// <summary>
        /// Returns the value corresponding to the ratio in this range, in such a way that the ratio value will fall in the range.<br/>
        /// If the ratio is less than 0, then the start value shall be returned.<br/>
        /// If the ratio is greater than 1, then the end value shall be returned.
        /// </summary>
        public int getBoundedValue(float ratio)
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
                return start_ + MathUtil.RoundToInt(ratio * diff_);
            }
        }

		/// <summary>
		/// Returns the value if "number" is in this range, else:<br/>
		/// returns the number in this range if "number" falls before.<br/>
		/// returns the other number in this range if "number" falls after.
		/// </summary>
		public int clamp(int number)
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
		
        public bool inBounds(int number)
        {
            return start_ <= number && number <= end_;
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
			return String.Format("[{0}, {1}]", start_, end_);
		}

        public static RangeI Parse(string data)
        {
            string[] parts = Regex.Split(data, ", ");
            string startString = parts[0];
            string endString = parts[1];

            startString = startString.Substring(1);
            endString = endString.Substring(0, endString.Length - 1);

            return new RangeI(int.Parse(startString), int.Parse(endString));
        }
	}
}
