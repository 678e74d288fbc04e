/*
 * Contract for reading stat values by type, optionally from a base value.
 */
namespace Combat {
	public interface IStat {
		float getValue(StatType type);
		float getValue(StatType type, float baseValue);
		StatSnapshot getSnapshot();
	}
}
