/*
 * Fires on the release frame when a bound button was held for at least duration seconds. A press
 * stores Time.time in timer, and release compares the elapsed time against duration.
 */
using System;
using UnityEngine;

namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add Button Binding/Duration Button", nickname = "Duration Button")]
    public class DurationButtonAction : InputButtonBase
    {
        public float duration = 1;

        public float CurrentTimer { get { return timer; } }

        float timer = 0;
        public DurationButtonAction()
        {
        }
        [InputActionTrigger]
        public override bool IsTriggered()
        {
            if (GetBindingDown())
                timer = Time.time;

            return GetBindingUp() && Time.time - timer >= duration;
        }
    }
}
