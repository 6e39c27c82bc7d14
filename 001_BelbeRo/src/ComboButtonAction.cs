/*
 * Fires when any one of several button sequences is completed within a time limit. Each Combo
 * walks its buttons one press at a time through IsTriggeredOnce, timing from the first button. In
 * repeat mode it counts whole completions within maxDuration before firing. State lives in private
 * fields of each Combo and advances only when IsTriggered is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add Button Binding/Combo Button", nickname = "Combo Button")]
    public class ComboButtonAction : InputActionBase
    {
        public List<Combo> combos = new List<Combo>();
        [Serializable]
        public class Combo
        {
            public List<BindingButton> Buttons { get { return buttons; } set { buttons = value; } }
            /// <summary>
            /// Measured in seconds and compared with differences of Time.time. It bounds a single
            /// sequence and, in repeat mode, the span of repeated completions.
            /// </summary>
            public float maxDuration = 1;
            public bool isRepeat = false;
            public int minRepeatCount = 2;
            [SerializeField]
            private List<BindingButton> buttons = null;

            /// <summary>
            /// Progress state has no SerializeField, so it is not part of the saved data.
            /// </summary>
            private bool isStart = false;
            private bool isRepeatStart = false;
            private float startTime = 0;
            private float repeatStartTime = 0;
            private int nowIndex = 0;
            private int repeatCount = 0;
            public Combo()
            {
                buttons = new List<BindingButton>();
            }
            public void AddKey(BindingButton key)
            {
                buttons.Add(key);
            }
            public void InsertKet(int index, BindingButton key)
            {
                buttons.Insert(index, key);
            }
            public void RemoveKey(BindingButton key)
            {
                buttons.Remove(key);
                // A sequence left past its end starts again from the first button.
                if (nowIndex >= buttons.Count)
                    nowIndex = 0;
            }
            internal bool IsTriggered()
            {
                if (isRepeat)
                {
                    // In repeat mode the first completion opens a window with a count of 1, and
                    // later completions inside maxDuration add to the count. Example with
                    // minRepeatCount 2 and maxDuration 1: completions at 0 and 0.8 return true at
                    // 0.8 and reset. A second completion at 1.2 instead resets and returns false,
                    // and it does not open a new window.
                    if (IsTriggeredOnce())
                    {
                        if (!isRepeatStart)
                        {
                            isRepeatStart = true;
                            repeatStartTime = Time.time;
                            repeatCount = 1;
                        }

                        else
                        {
                            if (Time.time - repeatStartTime <= maxDuration)
                            {
                                repeatCount++;
                                if (repeatCount >= minRepeatCount)
                                {
                                    isRepeatStart = false;
                                    repeatStartTime = 0;
                                    repeatCount = 0;
                                    return true;
                                }
                            }
                            else
                            {
                                isRepeatStart = false;
                                repeatStartTime = 0;
                                repeatCount = 0;
                                return false;
                            }
                        }
                    }
                    // Closes an expired window even on calls without a completion.
                    if (isRepeatStart && Time.time - repeatStartTime > maxDuration)
                    {
                        isRepeatStart = false;
                        repeatStartTime = 0;
                        repeatCount = 0;
                    }
                    return false;
                }
                // In non-repeat mode each completed sequence fires.
                return IsTriggeredOnce();
            }
            private bool IsTriggeredOnce()
            {
                // An empty sequence never fires.
                if (buttons.Count == 0)
                    return false;

                // Only the button expected next is checked; pressing a different button neither
                // advances nor resets the sequence.
                if (buttons[nowIndex].GetButtonDown())
                {
                    if (nowIndex == 0)
                    {
                        isStart = true;
                        // The clock starts at the first button. Example with buttons A, B, C and
                        // maxDuration 1: A at 0, B at 0.4 and C at 0.9 fire at 0.9. C at 1.1
                        // instead resets to the start and returns false.
                        startTime = Time.time;
                    }
                    if (Time.time - startTime <= maxDuration)
                    {
                        if (nowIndex == buttons.Count - 1)
                        {
                            isStart = false;
                            startTime = 0;
                            nowIndex = 0;
                            return true;
                        }
                        nowIndex++;
                    }
                    else
                    {
                        isStart = false;
                        startTime = 0;
                        nowIndex = 0;
                        return false;
                    }
                }
                // A started sequence whose window has passed is dropped on the next call, even
                // without a press.
                if (isStart && Time.time - startTime > maxDuration)
                {
                    isStart = false;
                    startTime = 0;
                    nowIndex = 0;
                }
                return false;
            }
        }

        [InputActionTrigger]
        public bool IsTriggered()
        {
            // Returns at the first combo that fires, so later combos are not polled on that call
            // and their state does not advance.
            foreach (Combo combo in combos)
                if (combo.IsTriggered())
                    return true;
            return false;
        }
        public void AddCombo(List<BindingButton> btns)
        {
            // The passed list is stored as is, not copied, so later changes to it change the
            // combo.
            combos.Add(new Combo { Buttons = btns });
        }
        public void AddKey(int comboIndex, BindingButton btn)
        {
            // An out-of-range index is ignored.
            if (comboIndex < 0 || comboIndex >= combos.Count)
                return;
            combos[comboIndex].AddKey(btn);
        }
    }
}
