/*
 * Hooks an object implements to run before serialization and after deserialization.
 */
namespace Util.Serialization {
	public interface IAssistedSerializable {
		void preSerialize();

		void postDeserialize();
	}
}
