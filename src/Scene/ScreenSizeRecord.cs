/*
 * Holds one screen size sample, a width and height tagged with a frame stamp, as a node in a
 * circular doubly linked list. Nodes from Create come from a pool and go back to it on free, while
 * CreateEmpty makes an unpooled node used as a list sentinel. Records convert to and from text as
 * stamp, width and height joined by LOG_INNER_DIVIDER, in the field order FromString parses.
 */
namespace Scene {
    public class ScreenSizeRecord : Util.IFreeable {
        internal ScreenSizeRecord prev_;
        internal ScreenSizeRecord next_;
        public int width_;
        public int height_;

        /// <summary>
        /// A value of -1 marks a node that was never given a stamp, such as a list sentinel.
        /// </summary>
        public int stamp_ = -1;

        public static ScreenSizeRecord CreateEmpty() {
            return new ScreenSizeRecord();
        }

        public static ScreenSizeRecord Create(
            int width,
            int height,
            int stamp
        ) {
            var output = Pool_.create();
            output.width_ = width;
            output.height_ = height;
            output.stamp_ = stamp;
            return output;
        }

        private ScreenSizeRecord() {
            this.next_ = this;
            this.prev_ = this;
        }

        internal void removeFromList() {
            prev_.next_ = next_;
            next_.prev_ = prev_;
            prev_ = this;
            next_ = this;
        }

        internal void addAfter(ScreenSizeRecord o) {
            o.next_ = next_;
            o.prev_ = this;
            next_.prev_ = o;
            next_ = o;
        }

        /// <summary>
        /// Inserts o just before this node; called on a sentinel, it appends o at the tail of the
        /// list.
        /// </summary>
        internal void addBefore(ScreenSizeRecord o) {
            o.next_ = this;
            o.prev_ = prev_;
            prev_.next_ = o;
            prev_ = o;
        }

        public override string ToString() {
            return
                this.stamp_.ToString() + 
                Util.LogUtil.LOG_INNER_DIVIDER[0] +
                this.width_ +
                Util.LogUtil.LOG_INNER_DIVIDER[0] +
                this.height_;
        }

        public void ToString(System.Text.StringBuilder builder) {
            builder.Append(this.stamp_);
            builder.Append(Util.LogUtil.LOG_INNER_DIVIDER);
            builder.Append(this.width_);
            builder.Append(Util.LogUtil.LOG_INNER_DIVIDER);
            builder.Append(this.height_);
        }

        /// <summary>
        /// Expects at least three fields: int.Parse throws on non-numeric text, and an entry with
        /// fewer fields throws when indexed.
        /// </summary>
        public static ScreenSizeRecord FromString(string data) {
            var words = data.Split(Util.LogUtil.LOG_INNER_DIVIDER);

            var stamp = int.Parse(words[0]);
            var width = int.Parse(words[1]);
            var height = int.Parse(words[2]);
            return Create(width, height, stamp);
        }

        /// <summary>
        /// Unlinks the record before returning it to the pool, so no list keeps pointing at a
        /// reused node.
        /// </summary>
        public void free() {
            removeFromList();
            Pool_.free(this);
        }

        private static readonly Util.Pool<ScreenSizeRecord> Pool_ =
            Util.PoolMgr.CreatePool(() => CreateEmpty(), 25, false);
    }
}
