/*
 * Shows an InputProfile's actions and their bindings as a single-selection tree and edits them
 * through right-click menus, renaming and drag and drop. BuildRoot reads the serialized "actions"
 * array and each action's "bindings" array into flat rows, then links parents from depths. Every
 * change goes through InputProfileHelper by row id. Afterwards OnSerializedObjectModified applies
 * the serialized changes, marks the profile dirty, reloads the rows and runs the owner's callback.
 * The owner can take over selection, double-click and root creation through the public delegates.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEditor;
using UnityEditor.IMGUI.Controls;
using UnityEngine;

namespace BelbeRo.Editor
{
    internal class ActionTreeView : TreeView
    {
        /// <summary>
        /// Every row uses this fixed height; the constructor also centres the foldout arrow within
        /// it.
        /// </summary>
        private const float ROW_HEIGHT = 30f;

        public SerializedObject SerializedObject { get; }
        public EditorWindow RootWindow => this.editorWindow;
        /// <summary>
        /// Exposes the base class's root publicly; FindItem and the index lookups in this class
        /// search from it.
        /// </summary>
        public TreeViewItem rootItem => base.rootItem;

        /// <summary>
        /// Called with the clicked or newly selected row, or with null when the selection is
        /// emptied.
        /// </summary>
        public Action<TreeViewItem> onSelection { get; set; }
        public Action<TreeViewItem> onDoubleClick { get; set; }
        /// <summary>
        /// When set, supplies the root that BuildRoot fills; otherwise a plain root with id -1 and
        /// depth -1 is made.
        /// </summary>
        public Func<ActionTreeViewItemBase> onBuildTree { get; set; }
        /// <summary>
        /// Runs last in OnSerializedObjectModified, after the rows have been rebuilt.
        /// </summary>
        public Action onSerializedObjectModified { get; set; }

        /// <summary>
        /// Set by a right-click on a row, so the ContextClicked call for the same click skips the
        /// empty-area menu.
        /// </summary>
        private bool contentClicked = false;
        private EditorWindow editorWindow = null;
        /// <summary>
        /// Carries out every add, remove, swap, move and rename on the profile behind
        /// SerializedObject, addressed by row ids.
        /// </summary>
        private InputProfileHelper profileHelper = null;

        public ActionTreeView(SerializedObject obj, EditorWindow window, TreeViewState state = null)
            : base(state ?? new TreeViewState())
        {
            this.SerializedObject = obj;
            this.editorWindow = window;
            base.showBorder = true;
            // Centres the foldout arrow in the taller row: a line height of 18 gives (30 - 18) *
            // 0.5 = 6.
            base.customFoldoutYOffset = (ROW_HEIGHT - EditorGUIUtility.singleLineHeight) * 0.5f;
            this.profileHelper = new InputProfileHelper(obj.targetObject as InputProfile);
            // Reload calls BuildRoot, so the tree is filled before the constructor returns.
            base.Reload();
        }

        protected override bool CanMultiSelect(TreeViewItem item)
        {
            // Only one row is ever selected, so the handlers below use just the first selected or
            // dragged id.
            return false;
        }

        protected override TreeViewItem BuildRoot()
        {
            // Pulls the asset's current state into SerializedObject so the rows match it.
            this.SerializedObject.Update();

            var root = this.onBuildTree?.Invoke() ?? new TreeViewItem(-1, -1);
            if (root.children == null) root.children = new List<TreeViewItem>();

            if (this.SerializedObject != null)
            {
                var prop = this.SerializedObject.FindProperty("actions");
                if (prop == null) { Log.PrintError("Property 'actions' are null."); return root; }
                // Rows are added flat, with each action followed by its own bindings: actions A
                // (bindings a1, a2) and B (binding b1) give A, a1, a2, B, b1.
                for (int i = 0; i < prop.arraySize; i++)
                {
                    var action = prop.GetArrayElementAtIndex(i);
                    root.children.Add(new ActionTreeViewRootItem(action));

                    var bindings = action.FindPropertyRelative("bindings");
                    for (var j = 0; j < bindings.arraySize; j++)
                    {
                        var binding = bindings.GetArrayElementAtIndex(j);
                        root.children.Add(new ActionTreeViewNodeItem(binding));
                    }
                }
            }

            // Builds parent and child links from each item's depth, so bindings end up under the
            // action listed before them.
            SetupParentsAndChildrenFromDepths(root, root.children);
            return root;
        }

        protected override void ContextClickedItem(int id)
        {
            contentClicked = true;

            var item = base.FindItem(id, this.rootItem);
            if (item is ActionTreeViewNodeItem)
            {
                GenericMenu menu = new GenericMenu();
                var parentItem = item.parent as ActionTreeViewRootItem;
                // The binding's position among its parent's bindings decides which reorder entries
                // work: with three bindings, index 0 cannot move up and index 2 cannot move down.
                var index = parentItem.children.IndexOf(item);

                // The lambdas keep the parent id and index from when the menu was built and run
                // only when an entry is chosen.
                if (index != 0) menu.AddItem(EditorGUIUtility.TrTextContent("Move Up"), false, () => OnNodeMoveUpButtonClick(parentItem.id, index));
                else menu.AddDisabledItem(EditorGUIUtility.TrTextContent("Move Up"));

                if (index != parentItem.children.Count - 1) menu.AddItem(EditorGUIUtility.TrTextContent("Move Down"), false, () => OnNodeMoveDownButtonClick(parentItem.id, index));
                else menu.AddDisabledItem(EditorGUIUtility.TrTextContent("Move Down"));

                menu.AddItem(new GUIContent("Remove"), false, () => OnRemoveBindingButtonClick(id));

                menu.ShowAsContext();
            }
            else if (item is ActionTreeViewRootItem)
            {
                GenericMenu menu = new GenericMenu();

                // Add Bindings
                foreach (var type in ActionManager.InternalActions)
                {
                    menu.AddItem(ActionManager.GetGUIContentByActionType(type.AssemblyQualifiedName), false, () => OnAddBindingButtonClick(id, type.AssemblyQualifiedName));
                }

                foreach (var type in ActionManager.UserActions)
                {
                    menu.AddItem(ActionManager.GetGUIContentByActionType(type.AssemblyQualifiedName), false, () => OnAddBindingButtonClick(id, type.AssemblyQualifiedName));
                }
                menu.AddSeparator(string.Empty);

                // Action rows are the root's direct children, so this index is the action's
                // position in the actions array.
                var index = this.rootItem.children.IndexOf(item);
                if (index != 0) menu.AddItem(EditorGUIUtility.TrTextContent("Move Up"), false, () => OnRootMoveUpButtonClick(index));
                else menu.AddDisabledItem(EditorGUIUtility.TrTextContent("Move Up"));

                if (index != this.rootItem.children.Count - 1) menu.AddItem(EditorGUIUtility.TrTextContent("Move Down"), false, () => OnRootMoveDownButtonClick(index));
                else menu.AddDisabledItem(EditorGUIUtility.TrTextContent("Move Down"));

                // Bindings and actions share the same remove handler; the helper receives only the
                // row id.
                menu.AddItem(EditorGUIUtility.TrTextContent("Remove"), false, () => OnRemoveBindingButtonClick(id));

                menu.AddItem(EditorGUIUtility.TrTextContent("Rename"), false, () => this.BeginRename(base.FindItem(id, this.rootItem)));

                menu.AddSeparator(string.Empty);
                menu.AddItem(EditorGUIUtility.TrTextContent("Add New Action"), false, () => OnAddActionButtonClick(id));

                menu.ShowAsContext();
            }

        }

        protected override void SingleClickedItem(int id)
        {
            onSelection?.Invoke(base.FindItem(id, this.rootItem));
        }

        protected override void ContextClicked()
        {
            // When ContextClickedItem has just handled the click, the flag is reset and no second
            // menu opens.
            if (contentClicked) { contentClicked = false; return; }
            GenericMenu menu = new GenericMenu();
            menu.AddItem(new GUIContent("Add Action"), false, () => OnAddActionButtonClick(-1));
            menu.ShowAsContext();
        }

        protected override float GetCustomRowHeight(int row, TreeViewItem item)
        {
            return ROW_HEIGHT;
        }

        protected override void SelectionChanged(IList<int> selectedIds)
        {
            if (this.onSelection != null)
            {
                // With single selection only the first id matters; an empty list sends null, so
                // listeners clear their view.
                var item = selectedIds.Count > 0 ? FindItem(selectedIds[0], rootItem) : null;
                onSelection?.Invoke(item);
            }
        }

        protected override bool CanRename(TreeViewItem item)
        {
            return item is ActionTreeViewRootItem;
        }

        protected override void DoubleClickedItem(int id)
        {
            TreeViewItem item = base.FindItem(id, rootItem);

            // An owner-supplied handler replaces the default, which starts renaming the row.
            if (onDoubleClick != null) onDoubleClick.Invoke(item);
            else this.BeginRename(item);
        }

        protected override void RowGUI(RowGUIArgs args)
        {
            // Drawing happens only in Repaint events; other events draw nothing in this override.
            bool isRepainting = Event.current.type == EventType.Repaint;

            if (isRepainting)
            {
                // Action rows get the odd background whether selected or not; binding rows get the
                // even background only while unselected.
                if (args.item is ActionTreeViewRootItem) DefaultStyles.backgroundOdd.Draw(args.rowRect, string.Empty, false, false, args.selected, args.focused);
                else if (args.item is ActionTreeViewNodeItem && !args.selected) DefaultStyles.backgroundEven.Draw(args.rowRect, string.Empty, false, false, args.selected, args.focused);
            }

            if (isRepainting)
            {
                // Binding rows add, in brackets after their name, the display name ActionManager
                // returns for their bindingType; an action row with a null name shows empty text.
                string displayText = args.item.displayName;
                if (args.item is ActionTreeViewRootItem) displayText = displayText ?? "";
                else if (args.item is ActionTreeViewNodeItem node) displayText += $" [{ActionManager.GetDisplayNameByActionType(node.bindingType)}]";

                var rect = args.rowRect;
                // Shifts the text past the indent and foldout space the tree gives this row's
                // depth.
                rect.x += GetContentIndent(args.item);

                GUIStyle textStyle = args.selected ? GUIHelpers.selectedText : GUIHelpers.text;
                textStyle.Draw(rect, displayText, false, false, args.selected, args.focused);
            }
        }

        public override void OnGUI(Rect rect)
        {
            // The border and header each shrink the rect by reference, so base.OnGUI gets only the
            // space left inside them.
            this.DrawBoard(ref rect);
            this.DrawHeader(ref rect);
            base.OnGUI(rect);
        }

        private void DrawBoard(ref Rect rect)
        {
            Rect border = rect;
            EditorGUI.LabelField(border, string.Empty, GUIHelpers.boarder);

            // The border is drawn on the full rect, then the content is inset by 2 pixels on each
            // side: a 200x300 rect becomes 196x296 at offset (2,2).
            rect.x += 2;
            rect.y += 2;
            rect.width -= 4;
            rect.height -= 4;
        }
        private void DrawHeader(ref Rect rect)
        {
            Rect header = rect;
            // The header takes one line plus standard spacing from the top, and the tree below
            // loses the same height.
            header.height = EditorGUIUtility.singleLineHeight + EditorGUIUtility.standardVerticalSpacing;

            rect.y += header.height;
            rect.height -= header.height;

            EditorGUI.LabelField(header, "Actions", GUIHelpers.columnHeaderLabel);
        }

        // Button Event
        private void OnAddBindingButtonClick(int id, string type)
        {
            // The new binding's row exists only after OnSerializedObjectModified reloads the tree,
            // so selecting, framing and renaming must come after it.
            var bindingElementId = AddNewButtonBinding(id, type);
            OnSerializedObjectModified();

            var ids = new List<int>();
            ids.Add(bindingElementId);
            this.SetSelection(ids);
            this.FrameItem(bindingElementId);
            this.BeginRename(base.FindItem(bindingElementId, rootItem));
        }

        private void OnRemoveBindingButtonClick(int id)
        {
            this.profileHelper.RemoveElement(id);

            // Clearing the selection fires SelectionChanged with an empty list, so onSelection
            // receives null and nothing keeps pointing at the removed element.
            this.SetSelection(new List<int>(), TreeViewSelectionOptions.FireSelectionChanged);
            this.SerializedObject.Update();
            this.OnSerializedObjectModified();
        }

        private void OnAddActionButtonClick(int id = -1)
        {
            // AddNewAction has already updated SerializedObject; the reload below then creates the
            // row that is selected and renamed.
            var actionId = this.AddNewAction(id);
            OnSerializedObjectModified();

            var ids = new List<int>();
            ids.Add(actionId);
            this.SetSelection(ids);
            this.FrameItem(actionId);
            this.BeginRename(base.FindItem(actionId, rootItem));
        }

        private void OnRootMoveUpButtonClick(int index)
        {
            // Moves the action up one place by swapping it with the one before: index 2 swaps
            // positions 1 and 2. The menu disables this entry for index 0.
            profileHelper.SwapAction(index - 1, index);

            this.SerializedObject.Update();
            this.OnSerializedObjectModified();
        }

        private void OnRootMoveDownButtonClick(int index)
        {
            // Moves the action down one place: index 0 swaps positions 0 and 1. The menu disables
            // this entry for the last action.
            profileHelper.SwapAction(index, index + 1);

            this.SerializedObject.Update();
            this.OnSerializedObjectModified();
        }

        private void OnNodeMoveUpButtonClick(int parentID, int index)
        {
            // Swaps within the parent action's bindings: index 1 swaps bindings 0 and 1. Here
            // changes are applied and rows reloaded before SerializedObject is updated.
            profileHelper.SwapBinding(parentID, index - 1, index);

            this.OnSerializedObjectModified();
            this.SerializedObject.Update();
        }

        private void OnNodeMoveDownButtonClick(int parentID, int index)
        {
            profileHelper.SwapBinding(parentID, index, index + 1);

            this.OnSerializedObjectModified();
            this.SerializedObject.Update();
        }

        public void BeginRename(TreeViewItem item)
        {
            // Any rename already open is ended before the new one starts.
            this.EndRename();
            base.BeginRename(item);
        }

        protected override void RenameEnded(RenameEndedArgs args)
        {
            // Nothing is written when the rename was cancelled or the name is unchanged.
            if (!args.acceptedRename || args.originalName.Equals(args.newName)) return;

            // Actions are renamed by their own id; bindings also need the id of the action row
            // above them, read from the tree.
            if (profileHelper.IsActionID(args.itemID))
            {
                // A false result from the helper is shown as a name that already exists, and
                // SerializedObject is then neither updated nor applied.
                if (profileHelper.RenameAction(args.itemID, args.newName))
                {
                    this.SerializedObject.Update();
                    this.OnSerializedObjectModified();
                }
                else editorWindow.ShowNotification(EditorGUIUtility.TrTextContent("The name already exists"));
            }
            else
            {
                if (profileHelper.RenameBinding(this.FindItem(args.itemID, rootItem).parent.id, args.itemID, args.newName))
                {
                    this.SerializedObject.Update();
                    this.OnSerializedObjectModified();
                }
                else editorWindow.ShowNotification(EditorGUIUtility.TrTextContent("The name already exists"));
            }
        }

        protected override bool CanStartDrag(CanStartDragArgs args)
        {
            // Any row, action or binding, may be dragged.
            return true;
        }

        protected override void SetupDragAndDrop(SetupDragAndDropArgs args)
        {
            // Only the first dragged id is used. The item itself travels in the drag data under
            // "draggedItem", and its name labels the drag.
            var item = this.FindItem(args.draggedItemIDs[0], rootItem);

            DragAndDrop.PrepareStartDrag();
            string title = item.displayName;
            DragAndDrop.SetGenericData("draggedItem", item);
            DragAndDrop.StartDrag(title);
        }

        protected override DragAndDropVisualMode HandleDragAndDrop(DragAndDropArgs args)
        {
            TreeViewItem draggedRow = DragAndDrop.GetGenericData("draggedItem") as TreeViewItem;
            // Only a row dragged from this tree carries a dragged item; a drag from elsewhere, such
            // as a project asset, is refused.
            if (draggedRow == null)
                return DragAndDropVisualMode.Rejected;
            if (args.performDrop)
            {
                switch (args.dragAndDropPosition)
                {
                    case DragAndDropPosition.UponItem:
                        // A drop onto a row only moves a binding under an action: the dragged row
                        // must not be an action and the target must be one. The tree is reloaded
                        // here at once.
                        if (!profileHelper.IsActionID(draggedRow.id) && profileHelper.IsActionID(args.parentItem.id))
                        {
                            profileHelper.ReparentBinding(draggedRow.parent.id, draggedRow.id, args.parentItem.id);
                            this.SerializedObject.ApplyModifiedProperties();
                            this.Reload();
                        }
                        break;
                    case DragAndDropPosition.BetweenItems:
                        // Between rows, a binding moves to insertAtIndex inside the action it was
                        // dropped into, and an action moves only at the top level. A drop at the
                        // wrong level breaks out before anything is applied.
                        if (draggedRow is ActionTreeViewNodeItem)
                        {
                            // A parent id of -1 is treated as the top level in these checks.
                            if (args.parentItem.id == -1) break;
                            profileHelper.MoveBinding(draggedRow.parent.id, draggedRow.id, args.parentItem.id, args.insertAtIndex);
                        }
                        else
                        {
                            if (args.parentItem.id != -1) break;
                            profileHelper.MoveAction(draggedRow.id, args.insertAtIndex);
                        }

                        this.SerializedObject.ApplyModifiedProperties();
                        break;

                    case DragAndDropPosition.OutsideItems:
                        // An action dropped below all rows moves to the end, using the current
                        // action count as the target index. A binding dropped there triggers no
                        // move.
                        if (!(draggedRow is ActionTreeViewNodeItem))
                        {
                            profileHelper.MoveAction(draggedRow.id, profileHelper.Target.Actions.Count);
                            this.SerializedObject.ApplyModifiedProperties();
                        }
                        break;
                    default:
                        break;
                }


                // Every performed drop, even one that changed nothing, ends with an update, an
                // apply, a reload and the callback.
                this.SerializedObject.Update();
                this.OnSerializedObjectModified();
            }

            // The move cursor is shown for a row at every position, including drops that are then ignored.
            return DragAndDropVisualMode.Move;
        }

        private int AddNewAction(int id = -1)
        {
            // The helper creates the action and returns its row id; the update lets
            // SerializedObject see the new action before it is applied and the tree reloads.
            var actionID = profileHelper.AddNewAction(id, "New Action");

            this.SerializedObject.Update();

            return actionID;
        }

        private int AddNewButtonBinding(int parentID, string type)
        {
            var newBindingID = profileHelper.AddNewBinding(parentID, type, "New Binding");

            // Expanding the parent action keeps the new binding row visible once the tree reloads.
            this.SetExpanded(parentID, expanded: true);
            this.SetSelection(new List<int> { newBindingID });
            this.SerializedObject.Update();

            return newBindingID;
        }

        private void OnSerializedObjectModified()
        {
            // Changes are applied before the profile is marked dirty and before Reload runs
            // BuildRoot on SerializedObject again, so the callback sees the rebuilt rows.
            this.SerializedObject.ApplyModifiedProperties();
            EditorUtility.SetDirty(this.profileHelper.Target);
            this.Reload();
            this.onSerializedObjectModified?.Invoke();
        }
    }
}
