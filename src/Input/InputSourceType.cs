/*
 * Names the three input device types and provides a helper that settles transitional key states
 * into steady ones.
 */
using System.Collections.Generic; 
using UnityEngine;
using System;
using Util;
using Collision;
using Math;

namespace Input
{
    public sealed class InputSourceType : CustomEnum<InputSourceType>
    {
        private InputSourceType(string name) : base(name) { }
        public static readonly InputSourceType KEYBOARD = new InputSourceType("Keyboard");
        public static readonly InputSourceType MOUSE = new InputSourceType("Mouse");
        public static readonly InputSourceType CONTROLLER = new InputSourceType("Controller");
    }

    public static class InputSourceUtil
    {
        /// <summary>
        /// Pops as many indices as were queued when called. At each one it turns PRESSED into DOWN
        /// and RELEASED into UP and leaves other states alone. An index queued twice does no harm,
        /// because the second visit finds a steady state.
        /// </summary>
        public static void DecayKeyStates(List<InputState> keyStates, List<int> awaitingCleanup)
        {
            for (int j = awaitingCleanup.Count, k = 0; k < j; k++)
            {
                var index = awaitingCleanup.Pop();
                var state = keyStates[index];

                if (state == InputState.PRESSED)
                {
                    keyStates[index] = InputState.DOWN;
                }
                else if (state == InputState.RELEASED)
                {
                    keyStates[index] = InputState.UP;
                }
            }
        }
    }
}
