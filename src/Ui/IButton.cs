/*
 * Contract for a fadeable UI element button with settings for activation, visibility, click
 * callback, z group and index, and input groups given as a uint.
 */
using System;

using Scene;

using Limbo;

using Math;

using Util;

namespace Ui {
	public interface IButton : IUiElement, IFadeable {
		void setActive(bool active);
		void setVisible(bool visible);
		bool isVisible();
		void setOnClick(Action onClick);
		void setZGroup(ZGroup zGroup);
		void setZIndex(float z);
		void setInputGroups(uint inputGroups);
	}
}
