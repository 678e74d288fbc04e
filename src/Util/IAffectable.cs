namespace Util {
	/**
	 * An interface for objects that can apply effects.
	 */
	public interface IAffectable<T> : IFinishable where T : IAffectable<T> {
		void applyFx<ReqType>(Fx<ReqType> fx) where ReqType : class;
		void applyFx<ReqType>(ref Fx<ReqType> fx) where ReqType : class;
	}
}
