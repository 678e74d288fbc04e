/*
 * Object whose scale is read and set as one uniform float.
 */
namespace Math {
	public interface IScalableUniform {
		void setScaleUniform(float scale);
		float getScaleUniform();
	}
}
