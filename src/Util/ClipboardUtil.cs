/*
 * Reads and writes the system clipboard through Unity's GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

namespace Util {
	public static class ClipboardUtil {
		public static void ToClipboard(string text) {
			GUIUtility.systemCopyBuffer = text;
		}

		public static string FromClipboard() {
			return GUIUtility.systemCopyBuffer;
		}
	}
}
