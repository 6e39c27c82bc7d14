/*
 * Provides helpers for the editor code: Rect extension methods, a factory for binding tree
 * elements, a name sanitizer for generated identifiers, and a type check used when repairing
 * profiles. Each Rect method cuts a strip off one edge of a layout rectangle and shrinks that
 * rectangle in place through ref this. Repeated calls therefore lay out rows or columns one after
 * another. The enum below names the two kinds of axis output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
    internal static class Util
    {
        /// <summary>
        /// Takes a strip from the top: other moves down and shrinks. For example, other at y 0 with
        /// height 100 and a height of 20 returns y 0 h 20 and leaves other at y 20 h 80.
        /// </summary>
        public static Rect GetHeightRectFromOther(ref this Rect other, float height)
        {
            Rect result = other;
            result.height = height;
            other.y += height;
            other.height -= height;
            return result;
        }

        /// <summary>
        /// Takes a strip from the bottom, so other keeps its y and only loses height. For example,
        /// y 0 h 100 with 20 returns y 80 h 20 and leaves other at h 80.
        /// </summary>
        public static Rect GetBottomHeightRectFromOther(ref this Rect other, float height)
        {
            Rect result = new Rect(other);
            result.y = other.y + (other.height - height);
            result.height = height;
            other.height -= height;
            return result;
        }
        /// <summary>
        /// Takes a strip from the left: other moves right by the width and narrows by the same
        /// amount.
        /// </summary>
        public static Rect GetWidthRectFromOther(ref this Rect other, float width)
        {
            Rect result = other;
            result.width = width;
            other.x += width;
            other.width -= width;
            return result;
        }

        /// <summary>
        /// Takes a strip ending at other's right edge xMax, so other keeps its x and only narrows.
        /// </summary>
        public static Rect GetRightWinthRectFromOther(ref this Rect other, float width)
        {
            Rect result = other;
            result.x = other.xMax - width;
            result.width = width;
            other.width -= width;
            return result;
        }

        internal static InputBindingElement CreateBindingTreeElement(int id, string name, string bindingType)
        {
            // The element starts without a binding object. It then gets an instance made from the
            // type name, cast to InputActionBase, and is serialized after its name is set.
            InputBindingElement element = new InputBindingElement(id, name, null);
            var type = ActionManager.CreateActionInstance(bindingType);
            element.Binding = (InputActionBase)type;
            element.Binding.name = name;
            element.Serialize();
            return element;
        }

        internal static string ReplaceInvaildFilePathName(string name, string rpStr)
        {
            // Null or empty names come back unchanged.
            if (string.IsNullOrEmpty(name))  
                return name;
            // 移除字串中不對的字元
            var charsNeedRemove = new List<char>(Path.GetInvalidFileNameChars());            
            // Spaces are replaced along with the characters invalid in file names on the current
            // platform.
            charsNeedRemove.Add(' ');
            foreach (var inv in charsNeedRemove)
                name = name.Replace(string.Format("{0}", inv), rpStr);
            // 開頭不能是數字
            if (name.Length > 0 && Char.IsDigit(name[0]))
                name = "_" + name;

            // For example, "3 Jump" with "_" becomes "3_Jump", then gets an underscore prefix for
            // its leading digit, giving "_3_Jump".
            return name;
        }

        internal static bool IsVaildType(InputBindingElement binding)
        {
            // Returns true unless reading binding.Binding or its type throws InvalidCastException.
            // Other exceptions are not caught here.
            try
            {
                var g = binding.Binding.GetType().ToString();
                return true;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }
    }
    /// <summary>
    /// 輸入軸產生的維度類型
    /// </summary>
    public enum AxisDimensionType
    {
        /// <summary>
        /// 類比式的輸出 ex: [-1f，1f]
        /// </summary>
        RawAxis = 0,
        /// <summary>
        /// 數位式的輸出 ex: -1f、0、1f
        /// </summary>
        Button
    }
}
