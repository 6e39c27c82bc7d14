/*
 * A serializable tree node that stands for one input action. It holds the action's bindings and
 * the kind of value it returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelbeRo
{
    [System.Serializable]
    public class InputActionElement : TreeElement
    {
        [SerializeField]
        private List<InputBindingElement> bindings;

        [SerializeField]
        private InputReturnType valueType;

        public InputReturnType ValueType { get => valueType; set => valueType = value; }

        public List<InputBindingElement> Bindings { get => bindings; set => bindings = value; }

        /// <summary>
        /// The base constructor already sets children and parent. This sets them again and starts
        /// an empty bindings list.
        /// </summary>
        public InputActionElement(int id, string name) : base(id, name)
        {
            children = new List<TreeElement>();
            parent = null;
            bindings = new List<InputBindingElement>();
        }

        /// <summary>
        /// The Bindings setter accepts null, so the list is created again when needed before the
        /// binding is added.
        /// </summary>
        public void AddBinding(InputBindingElement binding)
        {
            if (bindings == null)
            {
                bindings = new List<InputBindingElement>();
            }
            bindings.Add(binding);
        }
    }
}
