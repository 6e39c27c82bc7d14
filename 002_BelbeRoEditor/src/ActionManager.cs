/*
 * Builds, when the editor loads, a registry of every action type marked with
 * InputActionTypeAttribute, and then creates instances and menu labels from it. Types come from
 * the core assembly and, if AssemblyManager found them, the user and user-editor assemblies. Each
 * type goes into one of three dictionaries, keyed by its assembly-qualified name. Its attribute is
 * stored under the same key in a shared map. CreateActionInstance and the two name lookups take
 * that same key string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
  [InitializeOnLoad]
  internal static class ActionManager
  {
    /// <summary>
    /// Registries for core, Assembly-CSharp and Assembly-CSharp-Editor actions, all keyed by the
    /// assembly-qualified name. Because that name includes the assembly, two types with the same
    /// name in different assemblies get separate keys.
    /// </summary>
    private static Dictionary<string, System.Type> internalActions = new Dictionary<string, System.Type>();
    private static Dictionary<string, System.Type> userActions = new Dictionary<string, System.Type>();
    private static Dictionary<string, System.Type> userEditorActions = new Dictionary<string, System.Type>();
    /// <summary>
    /// Holds the attribute of every registered type from all three registries. The name and
    /// GUI-content lookups read only this map.
    /// </summary>
    private static Dictionary<string, InputActionTypeAttribute> actionAtbs = new Dictionary<string, InputActionTypeAttribute>();
    /// <summary>
    /// Gives true when any attribute in the array is an InputActionTypeAttribute, and false for an
    /// empty array. The scans below pass inherit=true, so an attribute declared on a base class
    /// also counts.
    /// </summary>
    private static Func<Attribute[], bool> IsCustomAttribute = (Func<Attribute[], bool>) (e =>
    {
      foreach (Attribute attribute in e)
      {
        if (attribute is InputActionTypeAttribute)
          return true;
      }
      return false;
    });

    /// <summary>
    /// Each access copies the values into a new List, so a caller that edits the list leaves the
    /// registry unchanged.
    /// </summary>
    public static List<System.Type> UserActions => userActions.Values.ToList<System.Type>();

    public static List<System.Type> InternalActions => internalActions.Values.ToList<System.Type>();

    public static List<System.Type> UserEditorActions => userEditorActions.Values.ToList<System.Type>();

    /// <summary>
    /// InitializeOnLoad makes the editor run this static constructor on load and after script
    /// reloads, so the registries are filled before any drawer uses them.
    /// </summary>
    static ActionManager() => ActionManager.OnEditorEnable();

    public static void OnEditorEnable()
    {
      if (ActionManager.internalActions == null)
        ActionManager.internalActions = new Dictionary<string, System.Type>();
      ActionManager.internalActions.Clear();
      System.Type[] types1 = AssemblyManager.CurrentAssembly.GetTypes();
      System.Type[] types2 = AssemblyManager.CoreAssembly.GetTypes();
      List<System.Type> list1 = ((IEnumerable<System.Type>) types1).Where<System.Type>((Func<System.Type, bool>) (o => ActionManager.IsCustomAttribute.Invoke(Attribute.GetCustomAttributes((MemberInfo) o, true)))).ToList<System.Type>();
      List<System.Type> typeList1 = new List<System.Type>();
      List<System.Type> typeList2 = new List<System.Type>();
      // User assemblies are optional. When one is null, its registry stays empty. Only exported
      // types are scanned there, while the core scan uses GetTypes and also sees non-public types.
      if (AssemblyManager.UserAssembly != null)
      {
        types1 = AssemblyManager.UserAssembly.GetExportedTypes();
        IEnumerable<System.Type> collection = ((IEnumerable<System.Type>) types1).Where<System.Type>((Func<System.Type, bool>) (o => ActionManager.IsCustomAttribute.Invoke(Attribute.GetCustomAttributes((MemberInfo) o, true))));
        typeList1.AddRange(collection);
      }
      if (AssemblyManager.UserEditorAssembly != null)
      {
        types1 = AssemblyManager.UserEditorAssembly.GetExportedTypes();
        IEnumerable<System.Type> collection = ((IEnumerable<System.Type>) types1).Where<System.Type>((Func<System.Type, bool>) (o => ActionManager.IsCustomAttribute.Invoke(Attribute.GetCustomAttributes((MemberInfo) o, true))));
        typeList2.AddRange(collection);
      }
      List<System.Type> list2 = ((IEnumerable<System.Type>) types2).Where<System.Type>((Func<System.Type, bool>) (o => ActionManager.IsCustomAttribute.Invoke(Attribute.GetCustomAttributes((MemberInfo) o, true)))).ToList<System.Type>();
      foreach (System.Type key in list2)
      {
        InputActionTypeAttribute actionTypeAttribute = ((IEnumerable<object>) key.GetCustomAttributes(false)).Where<object>((Func<object, bool>) (a => a is InputActionTypeAttribute)).First<object>() as InputActionTypeAttribute;
        // Dictionary.Add throws on a duplicate key, so each key must be new to both this registry
        // and actionAtbs.
        ActionManager.internalActions.Add(key.AssemblyQualifiedName, key);
        ActionManager.actionAtbs.Add(key.AssemblyQualifiedName, actionTypeAttribute);
      }
      foreach (System.Type key in typeList1)
      {
        InputActionTypeAttribute actionTypeAttribute = ((IEnumerable<object>) key.GetCustomAttributes(false)).Where<object>((Func<object, bool>) (a => a is InputActionTypeAttribute)).First<object>() as InputActionTypeAttribute;
        ActionManager.userActions.Add(key.AssemblyQualifiedName, key);
        ActionManager.actionAtbs.Add(key.AssemblyQualifiedName, actionTypeAttribute);
      }
      foreach (System.Type key in typeList2)
      {
        InputActionTypeAttribute actionTypeAttribute = ((IEnumerable<object>) key.GetCustomAttributes(false)).Where<object>((Func<object, bool>) (a => a is InputActionTypeAttribute)).First<object>() as InputActionTypeAttribute;
        ActionManager.userEditorActions.Add(key.AssemblyQualifiedName, key);
        ActionManager.actionAtbs.Add(key.AssemblyQualifiedName, actionTypeAttribute);
      }
    }

    public static object CreateActionInstance(string actionType)
    {
      // A key is looked up in order: core actions first, then user actions, then user-editor
      // actions. Creation uses Assembly.CreateInstance with the FullName, which needs a public
      // parameterless constructor.
      bool flag1 = ActionManager.internalActions.ContainsKey(actionType);
      bool flag2 = ActionManager.userActions.ContainsKey(actionType);
      bool flag3 = ActionManager.userEditorActions.ContainsKey(actionType);
      if (!flag1 && !flag2 && !flag3)
      {
        Log.PrintError("Type: " + actionType + " is not mapped correctly.");
        return (object) null;
      }
      if (flag1)
      {
        string fullName = ActionManager.internalActions[actionType].FullName;
        return AssemblyManager.CoreAssembly.CreateInstance(fullName);
      }
      if (flag2)
      {
        string fullName = ActionManager.userActions[actionType].FullName;
        return AssemblyManager.UserAssembly.CreateInstance(fullName);
      }
      if (!flag3)
        return (object) null;
      string fullName1 = ActionManager.userEditorActions[actionType].FullName;
      return AssemblyManager.UserEditorAssembly.CreateInstance(fullName1);
    }

    public static string GetDisplayNameByActionType(string actionType)
    {
      if (!ActionManager.actionAtbs.ContainsKey(actionType))
        return "Undefinded";
      string nickname = ActionManager.actionAtbs[actionType].nickname;
      // With no nickname, the result is the text before the first comma, which is the
      // namespace-qualified type name. For example, "Game.Jump, Assembly-CSharp, Version=..."
      // gives "Game.Jump".
      return string.IsNullOrEmpty(nickname) ? actionType.Split(',')[0] : nickname;
    }

    public static GUIContent GetGUIContentByActionType(string actionType)
    {
      if (!ActionManager.actionAtbs.ContainsKey(actionType))
      {
        Log.PrintError(actionType + " undefinded.");
        return EditorGUIUtility.TrTextContent(string.Empty);
      }
      // Only Assembly-CSharp actions get the "Add Custom Binding/" prefix. For example, a user
      // action with menuItemName "Jump" gives "Add Custom Binding/Jump", while a core action gives
      // "Jump". An empty menuItemName falls back to the type name.
      bool flag = ActionManager.userActions.ContainsKey(actionType);
      string menuItemName = ActionManager.actionAtbs[actionType].menuItemName;
      string str = actionType.Split(',')[0];
      return EditorGUIUtility.TrTextContent(string.IsNullOrEmpty(menuItemName) ? (flag ? "Add Custom Binding/" + str : str) : (flag ? "Add Custom Binding/" + menuItemName : menuItemName));
    }
  }
}
