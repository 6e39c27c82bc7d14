/*
 * Fires when a bound button is tapped enough times within maxDuration seconds of the first tap.
 * IsTriggered opens a window on the first press and counts later presses inside it. It closes the
 * window on success, on a late press, or when the window expires.
 */
using System;
using UnityEngine;

namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add Button Binding/Quick Tab Button", nickname = "Quick Tap Button")]
    public class QuickTapButtonAction : InputButtonBase
    {
        public float maxDuration = 1;
        /// <summary>
        /// The first press only opens the window, and the count is checked from the second press
        /// on. So with minTapCount 1 or 2 the action fires on the second tap.
        /// </summary>
        public int minTapCount = 1;
        private float startTime = 0;
        private int currentTapCount = 0;
        private bool isStart = false;
        public float CurrentTimer { get { return isStart ? Time.time - startTime : 0; } }
        public int CurrentTapCount { get { return currentTapCount; } }
        public QuickTapButtonAction()
        {
        }
        [InputActionTrigger]
        public override bool IsTriggered()
        {
            if (GetBindingDown())
            {
                if (!isStart)
                {
                    startTime = Time.time;
                    isStart = true;
                    currentTapCount = 1;
                }
                else
                {
                    if (Time.time - startTime <= maxDuration)
                    {
                        // Example with minTapCount 3 and maxDuration 1: taps at 0, 0.3 and 0.7
                        // fire on the third.
                        if (++currentTapCount >= minTapCount)
                        {
                            isStart = false;
                            startTime = 0;
                            currentTapCount = 0;
                            return true;
                        }
                    }
                    else
                    {
                        // A late press ends the window without opening a new one; the next press
                        // starts fresh.
                        isStart = false;
                        currentTapCount = 0;
                    }
                }
            }
            // An expired window is closed even on frames without a press, so CurrentTimer drops to
            // 0.
            if (isStart && Time.time - startTime > maxDuration)
            {
                isStart = false;
                currentTapCount = 0;
                startTime = 0;
            }
            return false;
        }
    }
}
