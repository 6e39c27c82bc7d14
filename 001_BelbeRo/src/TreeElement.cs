/*
 * A base class for named, numbered nodes in a tree, used for the list view. Only the name and id
 * are serialized. The parent and child links exist only in memory, and AddChild keeps the two
 * directions in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelbeRo
{
    /// <summary>
    /// One TreeViewItem for the ListView widget.
    /// </summary>
    [Serializable]
    public abstract class TreeElement
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private int id;

        /// <summary>
        /// Not serialized, so after a load the parent link is not restored.
        /// </summary>
        [NonSerialized]
        protected TreeElement parent;

        /// <summary>
        /// Also not serialized and can be null after a load, which HasChildren and AddChild both
        /// allow for.
        /// </summary>
        [NonSerialized]
        protected List<TreeElement> children;

        public int ID
        {
            get => id;
            set => id = value;
        }
        public string Name
        {
            get => name;
            set => name = value;
        }
        public TreeElement Parent
        {
            get => parent;
            set => parent = value;
        }
        public List<TreeElement> Children
        {
            get => children;
            set => children = value;
        }

        /// <summary>
        /// Returns false for both a null list and an empty list.
        /// </summary>
        public bool HasChildren => children != null && children.Count > 0;

        public TreeElement(int id, string name, int depth = 0)
        {
            this.id = id;
            this.name = name;
            parent = null;
            children = new List<TreeElement>();
        }

        /// <summary>
        /// Sets the child's parent to this node and then adds it to the list, so both directions of
        /// the link agree. It creates the list first if a load or the setter left it null.
        /// </summary>
        public virtual void AddChild(TreeElement child)
        {
            if (children == null)
            {
                children = new List<TreeElement>();
            }
            child.parent = this;
            children.Add(child);
        }
    }
}
