/*
 * Declares the shared enumerations the input code uses to name players, devices, axes, buttons,
 * comparisons and return kinds; it holds no logic or state.
 */
using UnityEngine;

namespace BelbeRo
{
    /// <summary>
    /// Members take implicit values starting at 0, so One is 0 and Four is 3.
    /// </summary>
    public enum PlayerIndex : int
    {
        One,
        Two,
        Three,
        Four,
    };

    public enum InputDevice : int
    {
        Keyboard = 0,
        Mouse = 1,
        XboxOneController = 2,
    };

    public enum AxisType : int
    {
        MouseX,
        MouseY,
        XboxLX,
        XboxLY,
        XboxRX,
        XboxRY,
        XboxLT,
        XboxRT,
        MouseScroll
    };

    public enum MouseAxis : int
    {
        Horizontal,
        Vertical,
        Scroll
    };
    public enum XboxAxis : int
    {
        LX,
        LY,
        RX,
        RY,
        LT,
        RT,
    };

    public enum XboxButton : int
    {
        None,
        X,
        Y,
        A,
        B,
        Menu,
        View,

        L, // Xbox One
        R, // Xbox One

        LB, // Xbox 360
        RB, // Xbox 360

        Up,
        Down,
        Left,
        Right,
    };

    /// <summary>
    /// The nonzero values equal UnityEngine.KeyCode's Mouse0 to Mouse6 entries, so casting between
    /// the two enums keeps the same button.
    /// </summary>
    public enum MouseKeyCode : int
    {
        None = 0,
        Left = 323,
        Right = 324,
        Mid = 325,
        MouseButton3 = 326,
        MouseButton4 = 327,
        MouseButton5 = 328,
        MouseButton6 = 329,
    }


    /// <summary>
    /// Each stick axis is split into a positive and a negative half, while each trigger keeps one
    /// entry, giving ten members.
    /// </summary>
    public enum XboxAxisDetail : int
    {
        LXPos, LXNeg, LYPos, LYNeg,
        RXPos, RXNeg, RYPos, RYNeg,
        LT, RT
    }

    public enum DimensionDirection : int
    {
        Horizontal, Vertical
    }

    public enum CompareType : int
    {
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Equal,
        NotEqualTo
    };
    public enum GamePadDeadZone : int
    {
        Circular,
        IndependentAxes,
        None
    }
    public enum AxisDirection : int { Positive, Negative };

    public enum ButtonState { Pressed, Released };
    public enum ButtonActionType : int { Down, Up, Hold };



    public enum InputReturnType : int
    {
        Bool,
        AxisInfo,
        Float,
        Vector2,
        Object
    };


}
