/*
 * Finds, once when the editor loads, the assemblies that the action registry scans. It snapshots
 * every assembly loaded in the current AppDomain and records this editor assembly and the one
 * defining InputActionBase. It also looks up Assembly-CSharp and Assembly-CSharp-Editor by exact
 * full name, leaving each null when absent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
  [InitializeOnLoad]
  internal static class AssemblyManager
  {
    private static List<Assembly> allAsms = new List<Assembly>();
    private static Assembly currentAsm = (Assembly) null;
    private static Assembly coreAsm = (Assembly) null;
    private static Assembly userAsm = (Assembly) null;
    private static Assembly userEditorAsm = (Assembly) null;

    public static Assembly CurrentAssembly => AssemblyManager.currentAsm;

    public static Assembly CoreAssembly => AssemblyManager.coreAsm;

    public static Assembly UserAssembly => AssemblyManager.userAsm;

    public static Assembly UserEditorAssembly => AssemblyManager.userEditorAsm;

    static AssemblyManager()
    {
      AssemblyManager.allAsms = new List<Assembly>((IEnumerable<Assembly>) AppDomain.CurrentDomain.GetAssemblies());
      AssemblyManager.currentAsm = typeof (AssemblyManager).Assembly;
      AssemblyManager.coreAsm = typeof (InputActionBase).Assembly;
      // The match is an exact string comparison on the full name, so an assembly with another
      // version or key token is not picked up.
      AssemblyManager.userAsm = AssemblyManager.allAsms.Exists((Predicate<Assembly>) (a => a.FullName.Equals("Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"))) ? AssemblyManager.allAsms.Find((Predicate<Assembly>) (a => a.FullName.Equals("Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"))) : (Assembly) null;
      AssemblyManager.userEditorAsm = AssemblyManager.allAsms.Exists((Predicate<Assembly>) (a => a.FullName.Equals("Assembly-CSharp-Editor, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"))) ? AssemblyManager.allAsms.Find((Predicate<Assembly>) (a => a.FullName.Equals("Assembly-CSharp-Editor, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"))) : (Assembly) null;
    }

    /// <summary>
    /// Searches the load-time snapshot in order and returns the first match, so assemblies loaded
    /// later are never searched. The name must be namespace-qualified, not assembly-qualified; a
    /// miss returns null instead of throwing.
    /// </summary>
    public static Type GetType(string name)
    {
      foreach (Assembly allAsm in AssemblyManager.allAsms)
      {
        Type type = allAsm.GetType(name, false);
        if (type != (Type) null)
          return type;
      }
      return (Type) null;
    }
  }
}
