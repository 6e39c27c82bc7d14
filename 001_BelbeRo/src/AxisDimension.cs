/*
 * Represents one axis read either from a raw AxisType or from a pair of ButtonAxis objects, one
 * pushing positive and one negative. isButtonAxis picks the source for Value, and the
 * SetDimensionKey overloads switch it. Each button overload replaces both ButtonAxis objects, for
 * any mix of keyboard, mouse and Xbox inputs. ToAxisInfos packages the mode, the axis and the
 * current value into a one-element array for the axis actions.
 */
using System;
using UnityEngine;
using BelbeRo;

namespace BelbeRo
{
    [Serializable]
    public class AxisDimension
    {
        [SerializeField]
        bool isButtonAxis = false;
        [SerializeField]
        AxisType axis = AxisType.MouseX;
        [SerializeField]
        ButtonAxis btnPositive = null;
        /// <summary>
        /// Both button slots start null in the field initializers, but the constructor fills them,
        /// so a freshly constructed instance has two empty buttons that read 0.
        /// </summary>
        [SerializeField]
        ButtonAxis btnNagetive = null;
        public AxisDimension()
        {
            isButtonAxis = false;
            axis = AxisType.MouseX;
            ButtonPositive = new ButtonAxis();
            ButtonNagetive = new ButtonAxis();
        }
        public float Value
        {
            get
            {
                // The positive button takes priority over the negative one rather than the two
                // being summed. Both held gives 1, only the negative held gives -1, and neither
                // gives 0.
                if (isButtonAxis)
                {
                    float pos = ButtonPositive.Value;
                    float neg = -ButtonNagetive.Value;
                    if (pos != 0) return pos;
                    if (neg != 0) return neg;
                    return 0;
                }
                // In raw mode the button slots are kept but not read.
                return GInput.GetAxisValue(axis);
            }
        }
        public bool IsButtonAxis { get { return isButtonAxis; } set { isButtonAxis = value; } }
        public AxisType Axis { get { return axis; } set { axis = value; } }
        public ButtonAxis ButtonPositive { get { return btnPositive; } set { btnPositive = value; } }
        public ButtonAxis ButtonNagetive { get { return btnNagetive; } set { btnNagetive = value; } }
        /// <summary>
        /// Directions other than Positive and Negative give null.
        /// </summary>
        public ButtonAxis GetButtonAxis(AxisDirection dir)
        {
            switch (dir)
            {
                case AxisDirection.Positive:
                    return btnPositive;
                case AxisDirection.Negative:
                    return btnNagetive;
            }
            return null;
        }
        public void SetDimensionKey(AxisType rawAxis)
        {
            // Only the mode flag and the axis change. The button pair stays and comes back into
            // use if isButtonAxis is set true again.
            isButtonAxis = false;
            axis = rawAxis;
        }
        public void SetDimensionKey(KeyboardKeyCode pos, KeyboardKeyCode neg)
        {
            // The nine button overloads differ only in which device each side uses. Every call
            // builds two new ButtonAxis objects, so the previous ones are dropped rather than
            // edited.
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(KeyboardKeyCode pos, MouseKeyCode neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(KeyboardKeyCode pos, XboxButton neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(MouseKeyCode pos, KeyboardKeyCode neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(MouseKeyCode pos, MouseKeyCode neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(MouseKeyCode pos, XboxButton neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(XboxButton pos, KeyboardKeyCode neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(XboxButton pos, MouseKeyCode neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public void SetDimensionKey(XboxButton pos, XboxButton neg)
        {
            isButtonAxis = true;
            btnPositive = new ButtonAxis();
            btnPositive.SetButtonAsAxis(pos);
            btnNagetive = new ButtonAxis();
            btnNagetive.SetButtonAsAxis(neg);
        }
        public InputAxisInfo[] ToAxisInfos()
        {
            // The array always has exactly one entry. The axis field is copied even in button
            // mode, and unlike AxisBinding.ToAxisInfo no key codes are set, so a reader sees only
            // the mode, the axis and the value sampled now.
            InputAxisInfo[] axises = new InputAxisInfo[1];
            axises[0] = new InputAxisInfo()
            {
                useButtonAsAxis = isButtonAxis,
                type = axis,
                value = Value
            };
            return axises;
        }
    }
}
