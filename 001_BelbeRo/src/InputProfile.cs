/*
 * A ScriptableObject asset, created from the editor menu, that stores a named input profile as a
 * list of action elements. Lookups first find the action whose name matches the given name
 * exactly. They then return either every binding under it or the one binding with a given name.
 * When nothing matches they return an empty array or null; they do not throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelbeRo
{
    [CreateAssetMenu(menuName = "MLTools/BelbeRo/Input Profile", fileName = "New Input Profile", order = 300)]
    public class InputProfile : ScriptableObject
    {
        [SerializeField]
        private string name = Constance.DEFAULT_PROFILE_NAME;

        [SerializeField]
        [TextArea(5, 50)]
        private string description = string.Empty;

        [SerializeField, HideInInspector]
        private List<InputActionElement> actions = new List<InputActionElement>();

        public string Name { get => name; set => name = value; }

        public string Description { get => description; set => description = value; }

        public List<InputActionElement> Actions { get => actions; set => actions = value; }

        /// <summary>
        /// Uses List.Find, so only the first action with this name is searched. Later actions with
        /// the same name are ignored. The string Equals comparison is case-sensitive and throws if
        /// an action's Name is null. If there is no match, the method returns an empty array.
        /// </summary>
        public InputActionBase[] FindActionsByName(string actionName)
        {
            List<InputActionBase> inputActions = new List<InputActionBase>();

            List<InputBindingElement> inputBindings = Actions.Find((e) =>
            {
                return e.Name.Equals(actionName);
            })?.Bindings;
            if (inputBindings != null)
            {
                foreach (InputBindingElement element in inputBindings)
                    inputActions.Add(element.Binding);
            }
            return inputActions.ToArray();
        }

        /// <summary>
        /// Returns null if the action is missing or if none of its bindings has this name. Both
        /// comparisons are exact and case-sensitive, and only the first matching action and binding
        /// are used.
        /// </summary>
        public InputActionBase FindBinding(string actionName, string bindingName)
        {
            List<InputBindingElement> inputBindings = Actions.Find((e) =>
            {
                return e.Name.Equals(actionName);
            })?.Bindings;
            if (inputBindings != null)
            {
                InputBindingElement element = inputBindings.Find((b) =>
                {
                    return b.Name.Equals(bindingName);
                });
                if (element != null)
                    return element.Binding;
            }
            return null;
        }
    }
}
