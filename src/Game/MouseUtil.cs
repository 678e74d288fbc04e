/*
 * Where the mouse is, in the space of a viewport (the space its scene objects are placed in).
 */
using UnityEngine;
using Input;
using Scene;

namespace Game {
	public static class MouseUtil {
		public static Vector2 getMousePosition(SceneMgr sceneMgr, ViewportType viewport) {
			return sceneMgr.toViewportSpace(InputMgr.Instance_.getMousePosition(), viewport);
		}
	}
}
