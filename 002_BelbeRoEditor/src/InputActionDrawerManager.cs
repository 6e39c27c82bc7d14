/*
 * Builds a table from data types to the editor drawer types marked with
 * CustomInputActionDrawerAttribute, and uses it to draw those types in the inspector and to size
 * them. InitializeOnLoad runs the static constructor when the editor loads scripts. That
 * constructor calls OnEditorEnable, which clears the table and scans the current assembly, plus
 * the user and user editor assemblies when they are present. Each marked drawer is registered
 * through MappingDrawer, which keeps the pairing one-to-one. DrawInspectorGUI and
 * GetPropertyHeight look up the drawer, make a fresh instance on each call and invoke its OnGUI or
 * GetPropertyHeight by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
    /// <summary>
    /// 自定義Drawer的類別管理
    /// </summary>
    [InitializeOnLoad]
    internal static class InputActionDrawerManager
    {
        /// <summary>
        /// 自定義input類別集合
        /// </summary>
        private static Dictionary<Type, Type> drawerMapping = new Dictionary<Type, Type>();
        /// <summary>
        /// Assigning this replaces the whole table that OnEditorEnable fills and that the draw
        /// methods read.
        /// </summary>
        public static Dictionary<Type, Type> DrawerMapping { get => drawerMapping; set => drawerMapping = value; }

        static InputActionDrawerManager()
        {
            OnEditorEnable();
        }

        /// <summary>
        /// 用lambda比對Attribute是否相同，用List.Contains比對無法比對到小於net3.5的屬性
        /// </summary>
        static Func<Attribute[], bool> IsCustomAttribute = (Attribute[] e) =>
        {
            // Returns true on the first attribute that is CustomInputActionDrawerAttribute or a
            // subclass of it, since the is test also matches derived attribute types.
            foreach (Attribute L in e)
                if (L is CustomInputActionDrawerAttribute)
                    return true;
            return false;
        };

        /// <summary>
        /// 加入自定義Input類別集合
        /// <para>切換AssetPage</para>
        /// <para>scripts重新編譯</para>
        /// </summary>
        public static void OnEditorEnable()
        {
            // Clearing first lets repeated calls, such as after a recompile, start over, instead
            // of MappingDrawer reporting every drawer as already mapped.
            drawerMapping.Clear();
            // 取得目前Assembly類別
            Type[] types = AssemblyManager.CurrentAssembly.GetTypes();
            // With inherit set to true, a type also counts when a base class carries the
            // attribute. Every type of the current assembly is scanned, non-public ones included,
            // while the user assemblies below contribute only their exported types.
            List<Type> typesInBelbeRo = types.Where((Type o) => IsCustomAttribute.Invoke(Attribute.GetCustomAttributes(o, true))).ToList();
            // 如果有User Assembly的話
            if (AssemblyManager.UserAssembly != null)
            {
                // 取得User Assembly元件
                types = AssemblyManager.UserAssembly.GetExportedTypes();
                typesInBelbeRo.AddRange(types.Where((Type o) => IsCustomAttribute.Invoke(Attribute.GetCustomAttributes(o, true))));
            }
            // 如果有User Editor Assembly的話
            if (AssemblyManager.UserEditorAssembly != null)
            {
                // 取得User Editor Assembly
                types = AssemblyManager.UserEditorAssembly.GetExportedTypes();
                typesInBelbeRo.AddRange(types.Where((Type o) => IsCustomAttribute.Invoke(Attribute.GetCustomAttributes(o, true))));
            }
            // 搜尋Reflection類別BelbeRo.Editor底下的所有屬性CustomInputActionDrawer
            foreach (Type type in typesInBelbeRo)
            {
                // 找出CustomInputActionDrawer屬性，並將編輯器的Type加入集合                
                CustomInputActionDrawerAttribute attribute = (CustomInputActionDrawerAttribute)type.GetCustomAttributes(false).Where((object a) => a is CustomInputActionDrawerAttribute).First();
                // The attribute's ClassType becomes the key and the drawer type becomes the value.
                MappingDrawer(attribute.ClassType, type);
            }
        }
        /// <summary>
        /// Adds the pair only when the class has no drawer yet and the drawer serves no other
        /// class. Either collision logs an error and keeps the existing entry, so the first
        /// registered pair wins.
        /// </summary>
        public static void MappingDrawer(Type classType, Type drawerType)
        {
            if (!drawerMapping.ContainsKey(classType))
            {
                if (DrawerMapping.ContainsValue(drawerType))
                    Log.PrintError(string.Format("{0} already has mapping.", drawerType));
                else
                    drawerMapping.Add(classType, drawerType);
            }
            else
            {
                Log.PrintError(string.Format("{0} already has customDrawer.", classType));
            }
        }
        /// <summary>
        /// 透過指定的類別搜尋與呼叫繪製的方法
        /// </summary>
        /// <param name="typeClass"></param>
        /// <param name="parameters"></param>
        public static void DrawInspectorGUI(Type typeClass, params object[] parameters)
        {
            // A type with no registered drawer is skipped and nothing is drawn.
            if (drawerMapping.ContainsKey(typeClass) == false) return;

            // CreateInstance by full name needs a public parameterless constructor. A new drawer
            // is made on every call, so fields set in one call do not carry over to the next.
            object instance = drawerMapping[typeClass].Assembly.CreateInstance(drawerMapping[typeClass].FullName);
            // GetMethod finds a public method named OnGUI, and the parameters array must match its
            // signature. If no such method exists, the null-conditional calls do nothing.
            drawerMapping[typeClass]?.GetMethod("OnGUI")?.Invoke(instance, parameters);
        }
        /// <summary>
        /// 透過指定的類別搜尋繪製的高度方法，如業有相對應的之編輯器類表則呼叫該類別之指定的GetPropertyHeight方法，反之則更改成傳回內建單行的View高
        /// </summary>
        /// <param name="typeClass"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static float GetPropertyHeight(Type typeClass, params object[] parameters)
        {
            if (drawerMapping.ContainsKey(typeClass) == false)
            {
                // A type with no drawer falls back to the height of one standard editor line.
                return EditorGUIUtility.singleLineHeight;
            }
            else
            {
                object instance = drawerMapping[typeClass].Assembly.CreateInstance(drawerMapping[typeClass].FullName);
                // The drawer's result is turned into a string and parsed back to float, so it must
                // return a value whose ToString parses under the current culture. A drawer without
                // a public GetPropertyHeight gets one line height.
                if (drawerMapping[typeClass] == null) return EditorGUIUtility.singleLineHeight;
                else if (drawerMapping[typeClass].GetMethod("GetPropertyHeight") == null) return EditorGUIUtility.singleLineHeight;

                else return float.Parse(drawerMapping[typeClass]?.GetMethod("GetPropertyHeight")?.Invoke(instance, parameters).ToString());
            }
        }
    }
}
