/*
 * Tags action classes with a nickname and a menu path; subclasses don't inherit it.
 */
using System;
namespace BelbeRo
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InputActionTypeAttribute : Attribute
    {
        public string nickname;

        public string menuItemName;
    }
}
