using System;

namespace BelbeRo
{
    /// <summary>
    /// This custom Attribute allow this method to be used as the trigger of the InputAction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class InputActionTriggerAttribute : Attribute
    {
    }
}
