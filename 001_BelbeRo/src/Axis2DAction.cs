/*
 * Combines two AxisDimension fields into a 2D axis action. GetAxisValue reads the horizontal
 * dimension into x and the vertical one into y, while GetAxisInfo joins both dimensions' info
 * arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add Axis Binding/2D Axis", nickname = "2D Axis")]
    public class Axis2DAction : InputAxisBase
    {
        [SerializeField] AxisDimension horizontal;
        [SerializeField] AxisDimension vertical;
        public AxisDimension Horizontal { get { return horizontal; } set { horizontal = value; } }
        public AxisDimension Vertical { get { return vertical; } set { vertical = value; } }

        public Axis2DAction()
        {
            horizontal = new AxisDimension();
            vertical = new AxisDimension();
        }
        public AxisDimension GetDimension(DimensionDirection dir)
        {
            switch (dir)
            {
                case DimensionDirection.Horizontal:
                    return horizontal;
                case DimensionDirection.Vertical:
                    return vertical;
            }
            // Any direction other than the two handled cases yields null.
            return null;
        }
        public override InputAxisInfo[] GetAxisInfo()
        {
            List<InputAxisInfo> infos = new List<InputAxisInfo>();
            // Horizontal entries go first, then vertical. With one entry per dimension the result
            // has two, with horizontal at index 0.
            infos.AddRange(horizontal.ToAxisInfos());
            infos.AddRange(vertical.ToAxisInfos());
            return infos.ToArray();
        }
        [InputActionTrigger]
        public Vector2 GetAxisValue()
        {
            Vector2 vector2 = Vector2.zero;
            // Each ToAxisInfos call samples the dimension anew, so x and y are read at call time
            // and nothing is cached.
            vector2.x = horizontal.ToAxisInfos()[0].value;
            vector2.y = vertical.ToAxisInfos()[0].value;
            return vector2;
        }
    }
}
