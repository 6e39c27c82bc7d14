/*
 * Reads input values for actions by reflection and lets bindings be remapped at runtime. Each
 * action type exposes a public method marked with InputActionTriggerAttribute; the Get*Input
 * methods find that method, cache it per action object in triggerDict, and invoke it with no
 * arguments, converting the result to a bool, float, Vector2, axis-info array or object. Init
 * fills both dictionaries from an InputProfile and must run before name lookups or remapping,
 * while actions it never saw are scanned and cached on first query. The Set* methods change a
 * bound action in place, then reserialize its binding element.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelbeRo
{
    public class BelbeRoManager
    {
        /// <summary>
        /// Maps each action object to its marked trigger method. Init fills it, and every
        /// successful first query of an unseen action adds to it, so it can hold actions that
        /// bindingDict does not.
        /// </summary>
        private Dictionary<InputActionBase, System.Reflection.MethodInfo> triggerDict = new Dictionary<InputActionBase, System.Reflection.MethodInfo>();
        /// <summary>
        /// Maps a binding's name to its element, so the name lookups and Set* methods can reach
        /// both the live action and the element that serializes it; only bindings whose type has a
        /// marked method are entered.
        /// </summary>
        private Dictionary<string, InputBindingElement> bindingDict = new Dictionary<string, InputBindingElement>();
        public BelbeRoManager()
        { }
        /// <summary>
        /// Rebuilds both lookups from the profile: for every binding of every action, the public
        /// methods of the bound action's runtime type are scanned, and each method carrying the
        /// trigger attribute registers the binding.
        /// </summary>
        public void Init(InputProfile asset)
        {
            // Clearing first lets Init run again with another profile, but it also drops actions
            // that earlier queries cached on the fly.
            triggerDict.Clear();
            bindingDict.Clear();
            foreach (var action in asset.Actions)
            {
                foreach (var binding in action.Bindings)
                {
                    // Reading binding.Binding may deserialize the action on first access; the
                    // element keeps that object, so the objects cached here are the same ones
                    // GetBinding later hands out.
                    System.Reflection.MethodInfo[] allMethods = binding.Binding.GetType().GetMethods();
                    foreach (System.Reflection.MethodInfo methodInfo in allMethods)
                    {
                        // Passing false means only an attribute declared on that method itself
                        // counts, not one on a base method it overrides.
                        var attributes = methodInfo.GetCustomAttributes(typeof(InputActionTriggerAttribute), false);
                        if (attributes != null && attributes.Length != 0)
                        {
                            // Dictionary.Add throws ArgumentException on a repeated key, so Init
                            // fails if a type has two marked methods or if two bindings share an
                            // action object or a name.
                            triggerDict.Add(binding.Binding, methodInfo);
                            bindingDict.Add(binding.Name, binding);
                        }
                    }
                }
            }
        }
        //Button
        public bool GetBoolInput(InputActionBase action)
        {
            // A cached method is invoked on the action with an empty argument array, and
            // Convert.ToBoolean accepts a bool or any numeric return, treating nonzero as true.
            if (triggerDict.ContainsKey(action))
                return System.Convert.ToBoolean(triggerDict[action].Invoke(action, new object[0]));
            else
            {
                // Uncached action: the first marked public method found is used and cached, so
                // later calls skip this scan.
                System.Reflection.MethodInfo[] allMethods = action.GetType().GetMethods();
                foreach (System.Reflection.MethodInfo methodInfo in allMethods)
                {
                    var attributes = methodInfo.GetCustomAttributes(typeof(InputActionTriggerAttribute), false);
                    if (attributes != null && attributes.Length != 0)
                    {
                        triggerDict.Add(action, methodInfo);
                        return System.Convert.ToBoolean(methodInfo.Invoke(action, new object[0]));
                    }
                }
                // When no method is marked, nothing is cached, so every later call for this action
                // repeats the scan and logs the error again.
                Log.PrintError(string.Format("Type {0} does not contain input entry, please mark 'InputActionTriggerAttribute' for a public method with return value.",
                    action.GetType()));
                return false;
            }
        }
        /// <summary>
        /// True if any action reads true; an empty array gives false.
        /// </summary>
        public bool GetBoolInput(InputActionBase[] actions)
        {
            bool result = false;
            // The || short-circuits, so once one action is true the rest are not invoked or cached
            // on this call; for [a=false, b=true, c], c is never queried.
            foreach (InputActionBase action in actions)
                result = result || GetBoolInput(action);
            return result;
        }
        //One axis
        public float GetFloatInput(InputActionBase action)
        {
            if (triggerDict.ContainsKey(action))
                return (float)System.Convert.ToDouble(triggerDict[action].Invoke(action, new object[0]));
            else
            {
                System.Reflection.MethodInfo[] allMethods = action.GetType().GetMethods();
                foreach (System.Reflection.MethodInfo methodInfo in allMethods)
                {
                    var attributes = methodInfo.GetCustomAttributes(typeof(InputActionTriggerAttribute), false);
                    if (attributes != null && attributes.Length != 0)
                    {
                        triggerDict.Add(action, methodInfo);
                        return (float)System.Convert.ToDouble(methodInfo.Invoke(action, new object[0]));
                    }
                }
                Log.PrintError(string.Format("Type {0} does not contain input entry, please mark 'InputActionTriggerAttribute' for a public method with return value.",
                    action.GetType()));
                // Zero doubles as the failure value, so a missing method looks the same as an axis
                // at rest.
                return 0;
            }
        }
        /// <summary>
        /// Returns the first nonzero reading in array order, so earlier actions take priority; for
        /// readings [0, -0.5, 1] the result is -0.5, and an empty array or all-zero readings give
        /// 0.
        /// </summary>
        public float GetFloatInput(InputActionBase[] actions)
        {
            float result = 0;
            foreach (InputActionBase action in actions)
            {
                result = GetFloatInput(action);
                if (result != 0) return result;
            }
            return 0;
        }
        //Two axis
        public Vector2 GetVector2Input(InputActionBase action)
        {
            // The result is unboxed directly, so the marked method must return a Vector2 itself;
            // any other return type makes the cast throw InvalidCastException.
            if (triggerDict.ContainsKey(action))
                return (Vector2)triggerDict[action].Invoke(action, new object[0]);
            else
            {
                System.Reflection.MethodInfo[] allMethods = action.GetType().GetMethods();
                foreach (System.Reflection.MethodInfo methodInfo in allMethods)
                {
                    var attributes = methodInfo.GetCustomAttributes(typeof(InputActionTriggerAttribute), false);
                    if (attributes != null && attributes.Length != 0)
                    {
                        triggerDict.Add(action, methodInfo);
                        return (Vector2)methodInfo.Invoke(action, new object[0]);
                    }
                }
                Log.PrintError(string.Format("Type {0} does not contain input entry, please mark 'InputActionTriggerAttribute' for a public method with return value.",
                    action.GetType()));
                // Vector2.zero stands for both failure and no movement, which the array overload
                // relies on.
                return Vector2.zero;
            }
        }
        /// <summary>
        /// Like the float overload: the first non-zero vector in array order wins, otherwise
        /// Vector2.zero.
        /// </summary>
        public Vector2 GetVector2Input(InputActionBase[] actions)
        {
            Vector2 result = Vector2.zero;
            foreach (InputActionBase action in actions)
            {
                Vector2 v = GetVector2Input(action);
                if (v != Vector2.zero) return v;
            }
            return result;
        }
        //Use the methods below to access the raw value.
        //Get all raw value.
        public InputAxisInfo[] GetAxisInfoInput(InputActionBase action)
        {
            // An axis action's marked method reads its value; its raw readings come from GetAxisInfo.
            if (action is InputAxisBase axisAction)
                return axisAction.GetAxisInfo();
            // Other actions go through the marked-method cache, whose return must be an
            // InputAxisInfo array for the cast to succeed.
            if (triggerDict.ContainsKey(action))
            {
                return (InputAxisInfo[])triggerDict[action].Invoke(action, new object[0]);
            }
            else
            {
                System.Reflection.MethodInfo[] allMethods = action.GetType().GetMethods();
                foreach (System.Reflection.MethodInfo methodInfo in allMethods)
                {
                    var attributes = methodInfo.GetCustomAttributes(typeof(InputActionTriggerAttribute), false);
                    if (attributes != null && attributes.Length != 0)
                    {
                        triggerDict.Add(action, methodInfo);
                        return (InputAxisInfo[])methodInfo.Invoke(action, new object[0]);
                    }
                }
                Log.PrintError(string.Format("Type {0} does not contain input entry, please mark 'InputActionTriggerAttribute' for a public method with return value.",
                    action.GetType()));
                // An empty array rather than null marks failure, so callers can test Length
                // without a null check.
                return new InputAxisInfo[] { };
            }
        }

        /// <summary>
        /// Returns the first non-empty result in array order, or an empty array when no action has
        /// readings.
        /// </summary>
        public InputAxisInfo[] GetAxisInfoInput(InputActionBase[] actions)
        {
            foreach (InputActionBase action in actions)
            {
                InputAxisInfo[] vs = GetAxisInfoInput(action);
                if (vs.Length != 0)
                    return vs;
            }
            return new InputAxisInfo[] { };
        }
        /// <summary>
        /// Returns the marked method's result unconverted, for action types whose value fits none
        /// of the typed forms; null means no method was found or the method itself returned null.
        /// </summary>
        public object GetObjectInput(InputActionBase action)
        {
            if (triggerDict.ContainsKey(action))
                return triggerDict[action].Invoke(action, new object[0]);
            else
            {
                System.Reflection.MethodInfo[] allMethods = action.GetType().GetMethods();
                foreach (System.Reflection.MethodInfo methodInfo in allMethods)
                {
                    var attributes = methodInfo.GetCustomAttributes(typeof(InputActionTriggerAttribute), false);
                    if (attributes != null && attributes.Length != 0)
                    {
                        triggerDict.Add(action, methodInfo);
                        return methodInfo.Invoke(action, new object[0]);
                    }
                }
                Log.PrintError(string.Format("Type {0} does not contain input entry, please mark 'InputActionTriggerAttribute' for a public method with return value.",
                    action.GetType()));
                return null;
            }
        }
        public object GetObjectInput(InputActionBase[] actions)
        {
            foreach (InputActionBase action in actions)
            {
                object o = GetObjectInput(action);
                // Any non-null result wins, including a boxed false or 0, so this picks the first
                // action that produced a value rather than the first that is active.
                if (o != null)
                    return o;
            }
            return null;
        }

        /// <summary>
        /// Looks up bindingDict only; an unknown name logs an error and returns null, so actions
        /// cached lazily by the queries cannot be found here.
        /// </summary>
        public InputActionBase GetBinding(string name)
        {
            if (!bindingDict.ContainsKey(name))
            {
                Log.PrintError("Can't find Binding " + name);
                return null;
            }
            return bindingDict[name].Binding;
        }
        /// <summary>
        /// Lists the live action of every registered binding; the order is Dictionary enumeration
        /// order, which is not guaranteed.
        /// </summary>
        public InputActionBase[] GetAllBindings()
        {
            List<InputActionBase> actions = new List<InputActionBase>();
            foreach (InputBindingElement bindingElement in bindingDict.Values)
                actions.Add(bindingElement.Binding);
            return actions.ToArray();
        }
        /*  BINDING's METHODS */
        public ButtonAction[] GetAllButtonBindings()
        {
            List<ButtonAction> actions = new List<ButtonAction>();
            // Iterates triggerDict rather than bindingDict, so button actions that were only ever
            // queried, and not loaded by Init, are included too.
            foreach (InputActionBase key in triggerDict.Keys)
            {
                // An exact type comparison, so instances of classes derived from ButtonAction are
                // left out.
                if (key.GetType().Equals(typeof(ButtonAction)))
                    actions.Add(key as ButtonAction);
            }
            return actions.ToArray();
        }
        /// <summary>
        /// Rebinds a button action to a keyboard key; the two overloads below do the same for a
        /// mouse or Xbox button.
        /// </summary>
        public void SetButtonKey(string buttonKeyName, KeyboardKeyCode newKey)
        {
            if (!bindingDict.ContainsKey(buttonKeyName))
            {
                Log.PrintError("Can't find Binding " + buttonKeyName);
            }
            else
            {
                // The named binding must be a ButtonAction; for any other action the as-cast gives
                // null and the next line throws NullReferenceException.
                ButtonAction buttonAction = bindingDict[buttonKeyName].Binding as ButtonAction;
                buttonAction.KeyboardKey = newKey;
                // The action object is changed in place, so triggerDict's entry for it stays
                // valid; Serialize then rewrites the element's stored data so the new key survives
                // a reload.
                bindingDict[buttonKeyName].Serialize();
            }
        }
        public void SetButtonKey(string buttonKeyName, MouseKeyCode newKey)
        {
            if (!bindingDict.ContainsKey(buttonKeyName))
            {
                Log.PrintError("Can't find Binding " + buttonKeyName);
            }
            else
            {
                ButtonAction buttonAction = bindingDict[buttonKeyName].Binding as ButtonAction;
                buttonAction.MouseKey = newKey;
                bindingDict[buttonKeyName].Serialize();
            }
        }
        public void SetButtonKey(string buttonKeyName, XboxButton newKey)
        {
            if (!bindingDict.ContainsKey(buttonKeyName))
            {
                Log.PrintError("Can't find Binding " + buttonKeyName);
            }
            else
            {
                ButtonAction buttonAction = bindingDict[buttonKeyName].Binding as ButtonAction;
                buttonAction.XboxKey = newKey;
                bindingDict[buttonKeyName].Serialize();
            }
        }
        /// <summary>
        /// Rebinds one direction of a one-dimensional axis action whose dimension is driven by
        /// buttons; the named binding must be an Axis1DAction.
        /// </summary>
        public void SetAxis1DButtonKey(string axisButtonKeyName, AxisDirection direction, KeyboardKeyCode newKey)
        {
            if (!bindingDict.ContainsKey(axisButtonKeyName))
            {
                Log.PrintError("Can't find Binding " + axisButtonKeyName);
            }
            else
            {
                Axis1DAction axis1DAction = bindingDict[axisButtonKeyName].Binding as Axis1DAction;
                // When the dimension is not a button axis, the key is not set, only a warning is
                // logged, and nothing is reserialized.
                if (!axis1DAction.Dimension.IsButtonAxis)
                {
                    Log.PrintWarning(axis1DAction.name + " is not ButtonAxis. Set key failed.");
                }
                else
                {
                    // direction picks the button slot within the dimension that receives newKey.
                    axis1DAction.Dimension.GetButtonAxis(direction).SetButtonAsAxis(newKey);
                    bindingDict[axisButtonKeyName].Serialize();
                }
            }
        }
        public void SetAxis1DButtonKey(string axisButtonKeyName, AxisDirection direction, MouseKeyCode newKey)
        {
            if (!bindingDict.ContainsKey(axisButtonKeyName))
            {
                Log.PrintError("Can't find Binding " + axisButtonKeyName);
            }
            else
            {
                Axis1DAction axis1DAction = bindingDict[axisButtonKeyName].Binding as Axis1DAction;
                if (!axis1DAction.Dimension.IsButtonAxis)
                {
                    Log.PrintWarning(axis1DAction.name + " is not ButtonAxis. Set key failed.");
                }
                else
                {
                    axis1DAction.Dimension.GetButtonAxis(direction).SetButtonAsAxis(newKey);
                    bindingDict[axisButtonKeyName].Serialize();
                }
            }
        }
        public void SetAxis1DButtonKey(string axisButtonKeyName, AxisDirection direction, XboxButton newKey)
        {
            if (!bindingDict.ContainsKey(axisButtonKeyName))
            {
                Log.PrintError("Can't find Binding " + axisButtonKeyName);
            }
            else
            {
                Axis1DAction axis1DAction = bindingDict[axisButtonKeyName].Binding as Axis1DAction;
                if (!axis1DAction.Dimension.IsButtonAxis)
                {
                    Log.PrintWarning(axis1DAction.name + " is not ButtonAxis. Set key failed.");
                }
                else
                {
                    axis1DAction.Dimension.GetButtonAxis(direction).SetButtonAsAxis(newKey);
                    bindingDict[axisButtonKeyName].Serialize();
                }
            }
        }
        /// <summary>
        /// Two-dimensional variant: dDir first selects one of the action's dimensions, and aDir
        /// then selects the button slot within it.
        /// </summary>
        public void SetAxis2DButtonKey(string axisButtonKeyName, DimensionDirection dDir, AxisDirection aDir, KeyboardKeyCode newKey)
        {
            if (!bindingDict.ContainsKey(axisButtonKeyName))
            {
                Log.PrintError("Can't find Binding " + axisButtonKeyName);
            }
            else
            {
                Axis2DAction axis2DAction = bindingDict[axisButtonKeyName].Binding as Axis2DAction;
                AxisDimension dimension = axis2DAction.GetDimension(dDir);
                // The button-axis test is per dimension, so one dimension of an Axis2DAction may
                // accept a key while the other only warns; the warning names the action, not the
                // dimension.
                if (!dimension.IsButtonAxis)
                {
                    Log.PrintWarning(axis2DAction.name + " is not ButtonAxis. Set key failed.");
                }
                else
                {
                    dimension.GetButtonAxis(aDir).SetButtonAsAxis(newKey);
                    // Reserialized only after a successful set, as in the one-dimensional
                    // overloads.
                    bindingDict[axisButtonKeyName].Serialize();
                }
            }
        }
        public void SetAxis2DButtonKey(string axisButtonKeyName, DimensionDirection dDir, AxisDirection aDir, MouseKeyCode newKey)
        {
            if (!bindingDict.ContainsKey(axisButtonKeyName))
            {
                Log.PrintError("Can't find Binding " + axisButtonKeyName);
            }
            else
            {
                Axis2DAction axis2DAction = bindingDict[axisButtonKeyName].Binding as Axis2DAction;
                AxisDimension dimension = axis2DAction.GetDimension(dDir);
                if (!dimension.IsButtonAxis)
                {
                    Log.PrintWarning(axis2DAction.name + " is not ButtonAxis. Set key failed.");
                }
                else
                {
                    dimension.GetButtonAxis(aDir).SetButtonAsAxis(newKey);
                    bindingDict[axisButtonKeyName].Serialize();
                }
            }
        }
        public void SetAxis2DButtonKey(string axisButtonKeyName, DimensionDirection dDir, AxisDirection aDir, XboxButton newKey)
        {
            if (!bindingDict.ContainsKey(axisButtonKeyName))
            {
                Log.PrintError("Can't find Binding " + axisButtonKeyName);
            }
            else
            {
                Axis2DAction axis2DAction = bindingDict[axisButtonKeyName].Binding as Axis2DAction;
                AxisDimension dimension = axis2DAction.GetDimension(dDir);
                if (!dimension.IsButtonAxis)
                {
                    Log.PrintWarning(axis2DAction.name + " is not ButtonAxis. Set key failed.");
                }
                else
                {
                    dimension.GetButtonAxis(aDir).SetButtonAsAxis(newKey);
                    bindingDict[axisButtonKeyName].Serialize();
                }
            }
        }
    }
}
