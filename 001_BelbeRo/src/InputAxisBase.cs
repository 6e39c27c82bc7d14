/*
 * Base for axis actions; each subclass supplies GetAxisInfo, marked as the trigger.
 */
using UnityEngine;
namespace BelbeRo
{
    [System.Serializable]
    public abstract class InputAxisBase : InputActionBase
    {
        [InputActionTrigger]
        public abstract InputAxisInfo[] GetAxisInfo();
    }
}
