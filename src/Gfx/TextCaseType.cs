using UnityEngine;

namespace Gfx {
	public enum TextCaseType {
		/// <summary>
		/// Text appears naturally.
		/// </summary>
		NORMAL,
		
		/// <summary>
		/// All letters are uppercase.
		/// </summary>
		ALL_CAP,
		
		/// <summary>
		/// All letters are lowercase.
		/// </summary>
		ALL_LOWERCASE
	}
}
