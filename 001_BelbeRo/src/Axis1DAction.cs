/*
 * Wraps one AxisDimension as an input action: GetAxisValue reads the value of the single entry
 * that the dimension's ToAxisInfos returns, and GetAxisInfo hands back that whole array.
 */
using System;
using UnityEngine;

namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add Axis Binding/1D Axis", nickname = "1D Axis")]
    public class Axis1DAction : InputAxisBase
    {
        [SerializeField] AxisDimension axis;
        public AxisDimension Dimension { get { return axis; } set { axis = value; } }
        public Axis1DAction()
        {
            axis = new AxisDimension();
        }
        [InputActionTrigger]
        public float GetAxisValue()
        {
            // ToAxisInfos builds a new one-element array on each call, so index 0 is always
            // present.
            return axis.ToAxisInfos()[0].Value;
        }
        public override InputAxisInfo[] GetAxisInfo()
        {
            return axis.ToAxisInfos();
        }
    }
}
