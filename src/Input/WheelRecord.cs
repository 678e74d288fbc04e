/*
 * One mouse wheel event: the scroll delta and the time stamp of the frame it belongs to. Records
 * come from a pool and form a doubly linked list behind a self-linked sentinel, like MoveRecord,
 * and write themselves to and read themselves from the input log.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using Util;

namespace Input {

public class WheelRecord : IFreeable {
	public Vector2 ratio_;
	public int stamp_ = -1;
	public bool propagating_ = true;
	private static readonly Pool<WheelRecord> Pool_ =
		PoolMgr.CreatePool<WheelRecord>(CreateEmpty, 25, false);
	internal WheelRecord prev_;
	internal WheelRecord next_;

	public static WheelRecord CreateEmpty() {
		return new WheelRecord();
	}

	public static WheelRecord Create(Vector2 delta, int stamp) {
		WheelRecord retVal = Pool_.create();
		retVal.ratio_ = delta;
		retVal.stamp_ = stamp;
		retVal.propagating_ = true;
		return retVal;
	}

	private WheelRecord() {
		next_ = this;
		prev_ = this;
	}

	internal void removeFromList() {
		prev_.next_ = next_;
		next_.prev_ = prev_;
		prev_ = this;
		next_ = this;
	}

	internal void addBefore(WheelRecord o) {
		o.next_ = this;
		o.prev_ = prev_;
		prev_.next_ = o;
		prev_ = o;
	}

	// Floats are written round-trip in the invariant culture, so they never contain a log divider.
	public void ToString(StringBuilder builder) {
		builder.Append(stamp_);
		builder.Append(LogUtil.LOG_INNER_DIVIDER);
		builder.Append(ratio_.x.ToString("R", CultureInfo.InvariantCulture));
		builder.Append(LogUtil.LOG_INNER_DIVIDER);
		builder.Append(ratio_.y.ToString("R", CultureInfo.InvariantCulture));
	}

	public static WheelRecord FromString(string data) {
		string[] split = data.Split(LogUtil.LOG_INNER_DIVIDER, StringSplitOptions.RemoveEmptyEntries);
		int stamp = int.Parse(split[0]);
		float x = float.Parse(split[1], CultureInfo.InvariantCulture);
		float y = float.Parse(split[2], CultureInfo.InvariantCulture);
		return Create(new Vector2(x, y), stamp);
	}

	public void free() {
		removeFromList();
		Pool_.free(this);
	}
}

}
