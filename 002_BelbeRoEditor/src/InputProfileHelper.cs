/*
 * Edits an InputProfile's action list and each action's bindings in place, keeping them in step
 * with the Children tree of each action. An action holds its bindings both in Bindings and in
 * Children, and the add, reparent, move and remove methods for bindings change both lists
 * together. The constructor rebuilds Children from Bindings and finds the largest ID in use; new
 * actions and bindings then take the next value above it. The rename methods keep a name unused by
 * any other action or binding. FixError is a separate static pass that drops bindings failing
 * Util.IsVaildType and rewrites stored assembly versions.
 */
using UnityEditor;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace BelbeRo.Editor
{
    /// <summary>
    /// 輔助InputProfile編輯內容
    /// Resposible for editing content of input profiles
    /// </summary>
    internal class InputProfileHelper
    {
        public InputProfile Target { get { return target; } }

        // Changes are made to this input profile through the helper.
        private InputProfile target = null;

        /// <summary>
        /// Starts at int.MinValue so that any real ID wins the Max in ResetMaxID, which then raises
        /// a negative or empty result to 0. On an empty profile the first new element therefore
        /// gets ID 1.
        /// </summary>
        private int maxID = int.MinValue;   // maximun ID value in this serialized tree.

        public InputProfileHelper(InputProfile target)
        {
            this.target = target;

            // Runs on every construction, so a helper always starts with Children matching
            // Bindings and each binding deserialized.
            SetupParentsAndChildrenFromDepths();
            ResetMaxID();
        }


        public int AddNewAction(int insertPosId = -1, string name = "New Action")
        {
            // For example, with maxID at 7 the action gets ID 8 and the name "New Action8". It is
            // appended at the end of Actions.
            int newId = ++maxID; name += newId;
            InputActionElement newAction = new InputActionElement(newId, name);
            target.Actions.Add(newAction);
            return newAction.ID;
        }
        /// <summary>
        /// return ID of this new element.
        /// </summary>
        public int AddNewBinding(InputActionElement parent, string type, string name = "New Binding")
        {
            int newId = ++maxID; name += newId;

            // The binding object is built from the type name, then the element is added both as a
            // tree child and as a binding of the parent.
            var newBinding = Util.CreateBindingTreeElement(newId, name, type);
            parent.AddChild(newBinding);
            parent.AddBinding(newBinding);
            return newBinding.ID;
        }
        public int AddNewBinding(int parentID, string type, string name = "New Binding")
        {
            // A missing parent logs an error and returns int.MinValue, a value this helper never
            // assigns because new IDs start above 0.
            InputActionElement parent = target.Actions.Find(e => e.ID.Equals(parentID));
            if (parent == null)
            {
                Log.PrintError(string.Format("{0} not found.", parentID));
                return int.MinValue;
            }
            return AddNewBinding(parent, type, name);
        }
        public void SwapAction(int index1, int index2)
        {
            // Out-of-range indices return quietly, with no log.
            if (index1 < 0 || index1 >= target.Actions.Count ||
                index2 < 0 || index2 >= target.Actions.Count)
                return;

            InputActionElement temp = target.Actions[index1];
            target.Actions[index1] = target.Actions[index2];
            target.Actions[index2] = temp;
        }
        public void SwapBinding(int parentID, int index1, int index2)
        {
            // A missing parent logs an error, while invalid binding indices below return quietly.
            int parentIndex = target.Actions.FindIndex(e => e.ID.Equals(parentID));
            if (parentIndex == -1)
            {
                Log.PrintError(string.Format("{0} not found.", parentID));
                return;
            }
            if (index1 < 0 || index1 >= target.Actions[parentIndex].Bindings.Count ||
                   index2 < 0 || index2 >= target.Actions[parentIndex].Bindings.Count)
                return;

            InputBindingElement temp = target.Actions[parentIndex].Bindings[index1];
            target.Actions[parentIndex].Bindings[index1] = target.Actions[parentIndex].Bindings[index2];
            target.Actions[parentIndex].Bindings[index2] = temp;
        }

        /// <summary>
        /// The binding leaves both of its current parent's lists before the target is looked up. If
        /// the target is missing, an error is logged after that removal. A found target receives
        /// the binding at the end of both lists.
        /// </summary>
        public void ReparentBinding(int bindingParentID, int bindingID, int targetParentID)
        {
            InputActionElement parent = this.target.Actions.Find(e => e.ID.Equals(bindingParentID));
            InputBindingElement toParentAndChild = parent.Children.Find(e => e.ID.Equals(bindingID)) as InputBindingElement;

            if (toParentAndChild == null)
            {
                Log.PrintError(string.Format("No {0} in {1} root.", bindingID, parent.ID));
                return;
            }
            parent.Children.Remove(toParentAndChild);
            parent.Bindings.Remove(toParentAndChild);

            InputActionElement target = this.target.Actions.Find(e => e.ID.Equals(targetParentID));
            if (target == null)
            {
                Log.PrintError(string.Format("No {0} root in tree view.", targetParentID));
                return;
            }
            target.AddChild(toParentAndChild);
            target.AddBinding(toParentAndChild);
        }

        public void MoveBinding(int bindingParentID, int bindingID, int targetParentID, int targetIndex)
        {
            InputActionElement parent = target.Actions.Find(e => e.ID.Equals(bindingParentID));
            InputBindingElement toParentAndChild = parent.Children.Find(e => e.ID.Equals(bindingID)) as InputBindingElement;

            if (toParentAndChild == null)
            {
                Log.PrintError(string.Format("No {0} in {1} root.", bindingID, parent.ID));
                return;
            }

            // The copy is inserted before the original is removed; inside the same parent the
            // original then comes after the copy when targetIndex is at or before the old position.
            if (targetParentID == parent.ID)
            {
                // List.Insert accepts targetIndex from 0 up to the list's current count and throws
                // outside that range.
                parent.Children.Insert(targetIndex, toParentAndChild);
                parent.Bindings.Insert(targetIndex, toParentAndChild);
            }
            else
            {
                InputActionElement target = this.target.Actions.Find(e => e.ID.Equals(targetParentID));
                if (target == null)
                {
                    Log.PrintError(string.Format("No {0} root in tree view.", targetParentID));
                    return;
                }
                target.Children.Insert(targetIndex, toParentAndChild);
                target.Bindings.Insert(targetIndex, toParentAndChild);
            }
            // IndexOf finds the first occurrence. If that occurrence sits at targetIndex it is the
            // newly inserted one, so LastIndexOf picks the original instead. For example, moving
            // from 3 to 1 in the same action inserts at 1 and shifts the original to 4; IndexOf
            // gives 1, which equals targetIndex, so index 4 is removed. After a move to another
            // action, the source holds a single copy.
            int childIndex = parent.Children.IndexOf(toParentAndChild);
            parent.Children.RemoveAt(childIndex == targetIndex ? parent.Children.LastIndexOf(toParentAndChild) : childIndex);
            int bindingIndex = parent.Bindings.IndexOf(toParentAndChild);
            parent.Bindings.RemoveAt(bindingIndex == targetIndex ? parent.Bindings.LastIndexOf(toParentAndChild) : bindingIndex);
        }

        public void MoveAction(int actionID, int targetIndex)
        {
            // targetIndex may equal Count, meaning the end of the list.
            if (targetIndex < 0 || targetIndex > target.Actions.Count)
            {
                Log.PrintError(string.Format("{0} out of range.", targetIndex));
                return;
            }
            InputActionElement action = target.Actions.Find(e => e.ID.Equals(actionID));
            int currIndex = target.Actions.IndexOf(action);
            if (action == null)
            {
                Log.PrintError(string.Format("No {0} action in tree view.", actionID));
                return;
            }
            // At the end the copy is appended first, so the original keeps its index and is
            // removed there.
            if (targetIndex == target.Actions.Count)
            {
                target.Actions.Add(action);
                target.Actions.RemoveAt(currIndex);
            }
            else
            {
                // Inserting before the old position shifts the original up by one, hence the
                // increment. For example, moving the action at 4 to 1 inserts at 1, the original
                // moves to 5, and 5 is removed.
                target.Actions.Insert(targetIndex, action);
                if (currIndex > targetIndex)
                    currIndex++;

                target.Actions.RemoveAt(currIndex);
            }
        }
        public void RemoveElement(int id)
        {
            // Tracks the largest ID being removed, so that maxID is recomputed only when the
            // current maximum may be gone. Otherwise maxID stays, and later IDs keep counting
            // above it.
            int newMaxID = id;

            int iAction = target.Actions.FindIndex(e => e.ID.Equals(id));
            if (iAction != -1)
            {
                // Child IDs are read before Children is cleared. For example, removing action 3
                // whose bindings reach 9, while maxID is 9, recomputes maxID from what remains.
                foreach (TreeElement element in target.Actions[iAction].Children)
                    newMaxID = Mathf.Max(newMaxID, element.ID);

                target.Actions[iAction].Children.Clear();
                target.Actions.RemoveAt(iAction);
                newMaxID = Mathf.Max(newMaxID, id);
            }
            else // we know it must be a binding element
            {
                // An ID that matches no action is searched for among the children of every action.
                foreach (InputActionElement action in target.Actions)
                {
                    bool isBreak = false;
                    foreach (TreeElement child in action.Children)
                    {
                        if (child.ID.Equals(id))
                        {
                            action.Children.Remove(child);

                            // Bindings are matched by ID here rather than by reference.
                            action.Bindings.RemoveAll(e => e.ID.Equals(child.ID));

                            isBreak = true;
                            // Breaking right after the removal is needed, since continuing a
                            // foreach over a List after changing it throws
                            // InvalidOperationException.
                            break;
                        }
                    }

                    if (isBreak)
                    {
                        break;
                    }
                }
            }

            if (newMaxID == maxID)
                ResetMaxID();
        }

        public void SetupParentsAndChildrenFromDepths()
        {
            foreach (InputActionElement action in target.Actions)
            {
                // Every helper made on the profile links it anew, so the links of an earlier one go first.
                action.Children = new List<TreeElement>();
                foreach (InputBindingElement binding in action.Bindings)
                {
                    action.AddChild(binding);
                    // Each binding is also deserialized here, the counterpart of the Serialize
                    // calls made after edits such as renames.
                    binding.Deserialize();
                }
            }
        }

        /// <summary>
        /// Returns true when the name is unchanged or was applied. Returns false when any action or
        /// any binding already uses the name, compared case-sensitively by Equals.
        /// </summary>
        public bool RenameAction(int id, string newName)
        {
            InputActionElement action = target.Actions.Find(e => e.ID.Equals(id));
            if (action.Name.Equals(newName))
                return true;

            int iAction = target.Actions.FindIndex(e => e.Name.Equals(newName));
            if (iAction != -1)
                return false;

            foreach (InputActionElement ac in target.Actions)
            {
                int iBinding = (ac.Bindings.FindIndex(e => e.Name.Equals(newName)));
                if (iBinding != -1)
                    return false;
            }

            action.Name = newName;
            return true;
        }

        /// <summary>
        /// Follows the same uniqueness rule as RenameAction across all actions and bindings. Both
        /// the element name and the binding object's name change, and Serialize runs after both
        /// assignments so it sees the new name.
        /// </summary>
        public bool RenameBinding(int parentID, int id, string newName)
        {
            InputActionElement parent = target.Actions.Find(e => e.ID.Equals(parentID));
            InputBindingElement binding = parent.Bindings.Find(e => e.ID.Equals(id));
            if (binding.Name.Equals(newName))
                return true;
            foreach (InputActionElement action in target.Actions)
            {
                if (action.Name.Equals(newName))
                    return false;
                int iBinding = (action.Bindings.FindIndex(e => e.Name.Equals(newName)));
                if (iBinding != -1)
                    return false;
            }
            binding.Name = newName;
            // Rename binding name
            binding.Binding.name = newName;
            binding.Serialize();
            return true;
        }

        public bool IsActionID(int id)
        {
            var matches = target.Actions.FindIndex((e => e.ID.Equals(id)));
            return matches != -1;
        }


        public void SerializeBindings()
        {
            // Visits every binding of every action, in list order.
            foreach (InputActionElement action in target.Actions)
            {
                foreach (InputBindingElement binding in action.Bindings)
                    binding.Serialize();
            }
        }

        public void DeserializeBindings()
        {
            foreach (InputActionElement action in target.Actions)
            {
                foreach (InputBindingElement binding in action.Bindings)
                    binding.Deserialize();
            }
        }
        /// <summary>
        /// 初始化並將ID設置為最大值
        /// </summary>
        private void ResetMaxID()
        {
            maxID = int.MinValue;
            foreach (InputActionElement action in target.Actions)
            {
                maxID = Mathf.Max(maxID, action.ID);
                foreach (InputBindingElement binding in action.Bindings)
                    maxID = Mathf.Max(maxID, binding.ID);
            }
            // Negative IDs, or no elements at all, leave maxID at 0.
            maxID = 0 > maxID ? 0 : maxID;
        }
        /// <summary>
        /// 修復舊版本的包依賴錯誤
        /// </summary>
        /// <param name="profile"></param>
        public static void FixError(InputProfile profile)
        {
            // The first pass collects the action and binding indices of bindings that fail
            // Util.IsVaildType.
            List<Vector2Int> indicesDestroy = new List<Vector2Int>();
            int amountRemove = 0;
            for (int i = 0; i < profile.Actions.Count; i++)
            {
                for (int j = 0; j < profile.Actions[i].Bindings.Count; j++)
                {
                    var binding = profile.Actions[i].Bindings[j];
                    if (!Util.IsVaildType(binding))
                    {
                        indicesDestroy.Add(new Vector2Int(i, j));
                    }
                }
            }
            // Indices were recorded in ascending order, so walking them backwards removes later
            // bindings first and keeps earlier recorded indices valid. An action left with no
            // bindings is removed too and adds one to amountRemove. For example, two bad bindings
            // in a two-binding action count 3.
            for (int i = indicesDestroy.Count - 1; i >= 0; i--)
            {
                var index = indicesDestroy[i];
                profile.Actions[index.x].Bindings.Remove(profile.Actions[index.x].Bindings[index.y]);
                amountRemove++;
                if (profile.Actions[index.x].Bindings.Count == 0)
                {
                    profile.Actions.Remove(profile.Actions[index.x]);
                    amountRemove++;
                }
            }
            // 修正dll版本導致的input資源檔錯誤
            StringBuilder sb = new StringBuilder();
            // The second pass reads serialized fields by their names: actions, bindings,
            // bindingData and assemblyQualifiedName. It depends on those field names staying the
            // same.
            var ob = new SerializedObject(profile);
            var actions = ob.FindProperty("actions");
            for (int i = 0; i < actions.arraySize; i++)
            {
                var elems = actions.GetArrayElementAtIndex(i).FindPropertyRelative("bindings");
                for (int j = 0; j < elems.arraySize; j++)
                {
                    var pro = elems.GetArrayElementAtIndex(j).FindPropertyRelative("bindingData");
                    string qualifiedName = pro.FindPropertyRelative("assemblyQualifiedName").stringValue;

                    // An assembly-qualified name has the form Type, Assembly, Version=..., so the
                    // third comma-separated part holds the stored version. That version is
                    // compared with the loaded assembly's version, and every occurrence of it in
                    // the string is replaced when they differ, with a log line showing the type
                    // and both versions.
                    var version = System.Type.GetType(qualifiedName).Assembly.GetName().Version.ToString();
                    var temp = qualifiedName.Split(',');
                    var dataVersion = temp[2].Split('=')[1];
                    if (dataVersion != version)
                    {
                        pro.FindPropertyRelative("assemblyQualifiedName").stringValue = qualifiedName.Replace(dataVersion, version);
                        sb.AppendLine(string.Format("{0}: {1} -> {2}", temp[0], dataVersion, version));
                    }
                }
            }

            // Writes the changed strings back to the asset; SetDirty then marks the asset for
            // saving.
            ob.ApplyModifiedProperties();



            Log.Print(string.Format("Fix success. \nRemove {0} item(s).\n{1}", amountRemove, sb));
            EditorUtility.SetDirty(profile);
        }
    }
}
