// Stand-in for the Unity Editor's TreeView (UnityEditor.IMGUI.Controls) and DragAndDrop.
// Rows are the root's descendants, depth first, leaving out the children of a collapsed item; in OnGUI they
// are stacked from the top of the rect, each GetCustomRowHeight high; there is no scrolling, so a row past the
// rect's bottom still takes the events that land on it. A row with children draws a foldout
// ("[+] name" collapsed, "[-] name" expanded) that a click toggles. A MouseDown on a row selects it and then
// calls SingleClickedItem (DoubleClickedItem with clickCount 2); a ContextClick calls ContextClickedItem and,
// while the event is unused, ContextClicked. A rename shows a text field on its row holding the name, all
// selected: typing edits it, Return accepts and Escape refuses. A MouseDrag from a row starts a drag;
// DragPerform drops it on the row under the mouse (its middle: UponItem; its upper or lower quarter:
// BetweenItems) or below the rows (OutsideItems).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    /// <summary>
    /// Holds three of Unity's drag modes; the tree below asks HandleDragAndDrop only on
    /// DragPerform, with performDrop true, where Unity also asks on each DragUpdated with
    /// performDrop false.
    /// </summary>
    public enum DragAndDropVisualMode { None, Move, Rejected }

    public static class DragAndDrop
    {
        private static readonly Dictionary<string, object> data = new Dictionary<string, object>();
        internal static bool dragging;

        public static void PrepareStartDrag()
        {
            data.Clear();
            dragging = false;
        }

        public static void SetGenericData(string type, object value) => data[type] = value;
        public static object GetGenericData(string type) => data.TryGetValue(type, out object value) ? value : null;
        /// <summary>
        /// Ignores the title and only raises the flag that OnGUI's DragPerform branch checks, where
        /// Unity starts a real drag.
        /// </summary>
        public static void StartDrag(string title) => dragging = true;
    }
}

namespace UnityEditor.IMGUI.Controls
{
    public class TreeViewItem
    {
        private int itemId;
        private string name;

        public virtual int id { get => itemId; set => itemId = value; }
        public virtual string displayName { get => name; set => name = value; }
        public virtual int depth { get; set; }
        public virtual TreeViewItem parent { get; set; }
        public virtual List<TreeViewItem> children { get; set; }
        public virtual bool hasChildren => children != null && children.Count > 0;

        public TreeViewItem() { }
        public TreeViewItem(int id, int depth) { itemId = id; this.depth = depth; }

        public void AddChild(TreeViewItem child)
        {
            if (children == null) children = new List<TreeViewItem>();
            children.Add(child);
            if (child != null) child.parent = this;
        }
    }

    [Serializable]
    public class TreeViewState
    {
        public List<int> selectedIDs = new List<int>();
        public List<int> expandedIDs = new List<int>();
    }

    public enum TreeViewSelectionOptions { None, FireSelectionChanged }

    public abstract class TreeView
    {
        public struct RowGUIArgs
        {
            public TreeViewItem item;
            public Rect rowRect;
            public bool selected;
            public bool focused;
        }

        public struct RenameEndedArgs
        {
            public bool acceptedRename;
            public int itemID;
            public string originalName;
            public string newName;
        }

        public struct CanStartDragArgs
        {
            public TreeViewItem draggedItem;
            public IList<int> draggedItemIDs;
        }

        public struct SetupDragAndDropArgs
        {
            public IList<int> draggedItemIDs;
        }

        public enum DragAndDropPosition { UponItem, BetweenItems, OutsideItems }

        public struct DragAndDropArgs
        {
            public DragAndDropPosition dragAndDropPosition;
            public TreeViewItem parentItem;
            public int insertAtIndex;
            public bool performDrop;
        }

        public static class DefaultStyles
        {
            public static GUIStyle backgroundOdd { get; } = new GUIStyle();
            public static GUIStyle backgroundEven { get; } = new GUIStyle();
        }

        private readonly List<TreeViewItem> rows = new List<TreeViewItem>();
        private TreeViewItem renaming;
        private string renameText;
        private bool renameSelected;
        private int pressedRow = -1;

        public TreeViewState state { get; }
        public TreeViewItem rootItem { get; private set; }
        /// <summary>
        /// showBorder is never read here, so no border is drawn, unlike Unity's TreeView, which
        /// draws one when it is set.
        /// </summary>
        protected bool showBorder { get; set; }
        protected float customFoldoutYOffset { get; set; }

        protected TreeView(TreeViewState state) { this.state = state; }

        protected abstract TreeViewItem BuildRoot();

        /// <summary>
        /// Rows are always built from the expanded IDs; there is no BuildRows to override as in
        /// Unity's TreeView.
        /// </summary>
        public void Reload()
        {
            rootItem = BuildRoot();
            rows.Clear();
            AddRows(rootItem);
        }

        private void AddRows(TreeViewItem item)
        {
            if (item.children == null) return;
            foreach (TreeViewItem child in item.children)
            {
                rows.Add(child);
                if (state.expandedIDs.Contains(child.id)) AddRows(child);
            }
        }

        /// <summary>Each item becomes a child of the nearest item before it with a smaller depth.</summary>
        protected static void SetupParentsAndChildrenFromDepths(TreeViewItem root, IList<TreeViewItem> rows)
        {
            var items = new List<TreeViewItem>(rows);
            root.children = new List<TreeViewItem>();
            var stack = new List<TreeViewItem> { root };
            foreach (TreeViewItem item in items)
            {
                while (stack.Count > 1 && stack[stack.Count - 1].depth >= item.depth) stack.RemoveAt(stack.Count - 1);
                item.children = null;
                stack[stack.Count - 1].AddChild(item);
                stack.Add(item);
            }
        }

        protected TreeViewItem FindItem(int id, TreeViewItem searchFromThisItem)
        {
            if (searchFromThisItem == null) return null;
            if (searchFromThisItem.id == id) return searchFromThisItem;
            if (searchFromThisItem.children == null) return null;
            foreach (TreeViewItem child in searchFromThisItem.children)
            {
                TreeViewItem found = FindItem(id, child);
                if (found != null) return found;
            }
            return null;
        }

        protected float GetContentIndent(TreeViewItem item) => 16 * (item.depth + 1);

        public bool SetExpanded(int id, bool expanded)
        {
            bool changed = expanded ? !state.expandedIDs.Contains(id) : state.expandedIDs.Remove(id);
            if (expanded && changed) state.expandedIDs.Add(id);
            if (changed && rootItem != null)
            {
                rows.Clear();
                AddRows(rootItem);
            }
            return changed;
        }

        public void SetSelection(IList<int> selectedIDs) => SetSelection(selectedIDs, TreeViewSelectionOptions.None);

        public void SetSelection(IList<int> selectedIDs, TreeViewSelectionOptions options)
        {
            state.selectedIDs = new List<int>(selectedIDs);
            if (options == TreeViewSelectionOptions.FireSelectionChanged) SelectionChanged(state.selectedIDs);
        }

        /// <summary>Every row takes its events where it is laid out, so there is nothing to scroll.</summary>
        public void FrameItem(int id) { }

        public bool BeginRename(TreeViewItem item)
        {
            if (item == null || !CanRename(item)) return false;
            renaming = item;
            renameText = item.displayName;
            renameSelected = true;
            return true;
        }

        public void EndRename() => EndRename(true);

        private void EndRename(bool accepted)
        {
            if (renaming == null) return;
            TreeViewItem item = renaming;
            renaming = null;
            RenameEnded(new RenameEndedArgs { acceptedRename = accepted, itemID = item.id, originalName = item.displayName, newName = renameText });
        }

        /// <summary>
        /// CanMultiSelect is never called here: a click always selects only its row, where Unity's
        /// TreeView extends the selection with Shift or Ctrl when this returns true.
        /// </summary>
        protected virtual bool CanMultiSelect(TreeViewItem item) => true;
        protected virtual bool CanRename(TreeViewItem item) => false;
        protected virtual void RenameEnded(RenameEndedArgs args) { }
        protected virtual void SelectionChanged(IList<int> selectedIds) { }
        protected virtual void SingleClickedItem(int id) { }
        protected virtual void DoubleClickedItem(int id) { }
        protected virtual void ContextClickedItem(int id) { }
        protected virtual void ContextClicked() { }
        protected virtual float GetCustomRowHeight(int row, TreeViewItem item) => EditorGUIUtility.singleLineHeight;
        /// <summary>
        /// The base body draws nothing, where Unity's default draws the item's name; in this stub a
        /// row records only its foldout or rename field, apart from what an override draws.
        /// </summary>
        protected virtual void RowGUI(RowGUIArgs args) { }
        protected virtual bool CanStartDrag(CanStartDragArgs args) => false;
        protected virtual void SetupDragAndDrop(SetupDragAndDropArgs args) { }
        protected virtual DragAndDropVisualMode HandleDragAndDrop(DragAndDropArgs args) => DragAndDropVisualMode.None;

        public virtual void OnGUI(Rect rect)
        {
            Event e = Event.current;
            var rowRects = new List<Rect>();
            float y = rect.y;
            for (int i = 0; i < rows.Count; i++)
            {
                float height = GetCustomRowHeight(i, rows[i]);
                rowRects.Add(new Rect(rect.x, y, rect.width, height));
                y += height;
            }
            int row = rowRects.FindIndex(r => r.Contains(e.mousePosition));
            bool inside = rect.Contains(e.mousePosition) || row >= 0;

            if (renaming != null && e.type == EventType.KeyDown)
            {
                if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.Escape) EndRename(e.keyCode == KeyCode.Return);
                else renameText = GUIState.Typed(renameSelected ? string.Empty : renameText, e) ?? renameText;
                renameSelected = false;
                e.Use();
            }
            else if (e.type == EventType.MouseDown && inside)
            {
                EndRename();
                pressedRow = row;
                if (row >= 0) ClickRow(row, rowRects[row], e);
                e.Use();
            }
            else if (e.type == EventType.ContextClick && inside)
            {
                if (row >= 0) ContextClickedItem(rows[row].id);
                if (e.type == EventType.ContextClick) ContextClicked();
                e.Use();
            }
            else if (e.type == EventType.MouseDrag && pressedRow >= 0 && pressedRow < rows.Count)
            {
                TreeViewItem dragged = rows[pressedRow];
                pressedRow = -1;
                // Only the pressed row's id is offered, where Unity offers the current selection.
                var ids = new List<int> { dragged.id };
                if (CanStartDrag(new CanStartDragArgs { draggedItem = dragged, draggedItemIDs = ids }))
                    SetupDragAndDrop(new SetupDragAndDropArgs { draggedItemIDs = ids });
                e.Use();
            }
            else if (e.type == EventType.DragPerform && inside && DragAndDrop.dragging)
            {
                DragAndDrop.dragging = false;
                HandleDragAndDrop(DropPlace(row, row >= 0 ? rowRects[row] : rect, e.mousePosition));
                e.Use();
            }

            // Each row gets focused set to true, where Unity passes whether the tree has keyboard
            // focus.
            for (int i = 0; i < rows.Count && i < rowRects.Count; i++)
            {
                TreeViewItem item = rows[i];
                if (item.hasChildren)
                    GUIState.Record("foldout", (state.expandedIDs.Contains(item.id) ? "[-] " : "[+] ") + item.displayName, null, FoldoutRect(item, rowRects[i]));
                if (item == renaming)
                    GUIState.Record("field", "Rename", renameText, rowRects[i]);
                else
                    RowGUI(new RowGUIArgs { item = item, rowRect = rowRects[i], selected = state.selectedIDs.Contains(item.id), focused = true });
            }
        }

        private Rect FoldoutRect(TreeViewItem item, Rect rowRect) => new Rect(rowRect.x + GetContentIndent(item) - 16, rowRect.y + customFoldoutYOffset, 16, EditorGUIUtility.singleLineHeight);

        private void ClickRow(int row, Rect rowRect, Event e)
        {
            TreeViewItem item = rows[row];
            if (item.hasChildren && FoldoutRect(item, rowRect).Contains(e.mousePosition))
            {
                SetExpanded(item.id, !state.expandedIDs.Contains(item.id));
                return;
            }
            if (state.selectedIDs.Count != 1 || state.selectedIDs[0] != item.id)
                SetSelection(new List<int> { item.id }, TreeViewSelectionOptions.FireSelectionChanged);
            if (e.clickCount == 2) DoubleClickedItem(item.id);
            else SingleClickedItem(item.id);
        }

        private DragAndDropArgs DropPlace(int row, Rect rowRect, Vector2 mouse)
        {
            var args = new DragAndDropArgs { performDrop = true, dragAndDropPosition = DragAndDropPosition.OutsideItems, parentItem = rootItem };
            if (row < 0) return args;
            TreeViewItem item = rows[row];
            float offset = mouse.y - rowRect.y;
            if (offset >= rowRect.height / 4 && offset < rowRect.height * 3 / 4)
            {
                args.dragAndDropPosition = DragAndDropPosition.UponItem;
                args.parentItem = item;
                return args;
            }
            args.dragAndDropPosition = DragAndDropPosition.BetweenItems;
            args.parentItem = item.parent;
            args.insertAtIndex = item.parent.children.IndexOf(item) + (offset < rowRect.height / 4 ? 0 : 1);
            return args;
        }
    }
}
