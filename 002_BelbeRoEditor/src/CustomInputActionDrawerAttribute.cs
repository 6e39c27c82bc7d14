/*
 * Tags a class with a Type passed to the constructor, readable inside this assembly through
 * ClassType; it applies to classes only and is not inherited by subclasses.
 */
using System;

namespace BelbeRo.Editor
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, Inherited = false)]
    public class CustomInputActionDrawerAttribute : System.Attribute
    {
        private System.Type classType = null;

        public CustomInputActionDrawerAttribute(System.Type type)
        {
            this.classType = type;
        }

        internal System.Type ClassType { get => classType; set => classType = value; }
    }
}
