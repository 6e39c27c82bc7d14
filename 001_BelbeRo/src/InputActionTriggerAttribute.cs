using System;

namespace BelbeRo
{
    /// <summary>
    /// This custom Attribute allow this class to be used as the trigger of the InputAction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InputActionTriggerAttribute : Attribute
    {
    }
}
