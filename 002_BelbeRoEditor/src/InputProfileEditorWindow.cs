/*
 * Edits one InputProfile in a window split between a tree of actions and bindings on the left and
 * the selected element's serialized fields on the right, with Save and code-generation buttons
 * below. Without a profile it offers only a button that opens an object picker. Picking a profile,
 * or calling SetProfile, creates the SerializedObject, InputProfileHelper and ActionTreeView for
 * it. A tree selection sets currentSelectProperty through OnActionTreeViewSelected, and
 * DrawPropertyGUI draws that property. The tree and the panel share one SerializedObject, which is
 * updated and applied around each drawing step.
 */
using UnityEditor;
using UnityEditor.IMGUI.Controls;
using UnityEngine;

namespace BelbeRo.Editor
{
    internal class InputProfileEditorWindow : EditorWindow
    {
        /// <summary>
        /// Kept in a serialized field of the window and handed to each ActionTreeView it builds, so
        /// selection and expanded rows are kept in one place.
        /// </summary>
        [SerializeField] TreeViewState actionTreeViewState = null;

        private ActionTreeView actionTreeView = null;
        /// <summary>
        /// Stays -1 until the open button starts a picker; only picker events with this control id
        /// load a profile.
        /// </summary>
        private int pickObjectControlID = -1;
        private InputProfileHelper profileHelper = null;
        private Vector2 scrollPosition = Vector2.zero;
        private readonly Vector2 windowSize = new Vector2(600, 300);

        /// <summary>
        /// The property of the selected action or binding that the right panel draws; null shows
        /// the placeholder text.
        /// </summary>
        private SerializedProperty currentSelectProperty = null;

        private Vector2 OpenButtonSize => this.windowSize / 3;
        /// <summary>
        /// A centred button one third the minimum window size; in a 600x300 window it is 200x100 at
        /// (200,100).
        /// </summary>
        private Rect OpenButtonRect => new Rect(new Vector2(position.width / 2 - OpenButtonSize.x / 2, position.height / 2 - OpenButtonSize.y / 2), OpenButtonSize);

        /// <summary>
        /// The tree takes a third of the width inside a 10-pixel margin; at 600x300 it is 193.3x280
        /// at (10,10).
        /// </summary>
        private Rect ActionTreeViewRect => new Rect(10, 10, (this.position.width - 20) / 3, position.height - 20);
        /// <summary>
        /// The property panel starts 5 pixels right of the tree and is 20 pixels shorter than it;
        /// at 600x300 it is 386.7x260 at (208.3,10).
        /// </summary>
        private Rect PropertyViewRect => new Rect(this.ActionTreeViewRect.x + this.ActionTreeViewRect.width + 5, this.ActionTreeViewRect.y, position.width - this.ActionTreeViewRect.width - 20, position.height - 40);
        /// <summary>
        /// The button strip sits under the property panel with the same width; at 600x300 its top
        /// is 270 and its bottom 290, level with the bottom of the tree.
        /// </summary>
        private Rect ButtonArea => new Rect(this.ActionTreeViewRect.x + this.ActionTreeViewRect.width + 5, this.PropertyViewRect.yMax, position.width - this.ActionTreeViewRect.width - 20, 20);

        private SerializedObject SerializedObject { get; set; }
        /// <summary>
        /// Opens the window from the menu; a newly made window has no profile and shows the open
        /// button.
        /// </summary>
        [MenuItem("LantaRix/BelbeRo/Input Profile Editor", priority = 301)]
        static void CreateWindow()
        {
            var win = EditorWindow.GetWindow<InputProfileEditorWindow>();
            win.Show();
        }

        public static void CreateWindow(InputProfile profile)
        {
            // Since GetWindow Method can only find window that was created by that method,
            // So title name will be same as profile name.
            var win = EditorWindow.GetWindow<InputProfileEditorWindow>(profile.Name);
            // SetProfile does nothing when this window already edits the same profile.
            win.SetProfile(profile);
            win.Show();
        }

        private void Initialize()
        {
            this.titleContent = new GUIContent("Input Action Editor");
        }

        private void SetActionTreeView()
        {
            // The state is created only on first use and otherwise reused by each new tree.
            if (actionTreeViewState == null) actionTreeViewState = new TreeViewState();
            if (this.SerializedObject != null)
                this.actionTreeView = new ActionTreeView(SerializedObject, this, actionTreeViewState);
            this.actionTreeView.onSelection = this.OnActionTreeViewSelected;
            // After each change the held selection is handed on again, so the panel follows its element.
            this.actionTreeView.onSerializedObjectModified = () => this.actionTreeView.SetSelection(this.actionTreeViewState.selectedIDs, TreeViewSelectionOptions.FireSelectionChanged);
        }
        public void SetProfile(InputProfile profile)
        {
            // Another profile replaces the loaded one, with nothing selected; the loaded profile
            // itself is left unchanged.
            if (this.SerializedObject == null || this.SerializedObject.targetObject != profile)
            {
                this.currentSelectProperty = null;
                // The shared state's selection is cleared before the new tree is built, so ids
                // from the old profile are not applied to it.
                this.actionTreeViewState?.selectedIDs.Clear();
                this.SerializedObject = new SerializedObject(profile);
                this.actionTreeView = new ActionTreeView(this.SerializedObject, this, this.actionTreeViewState);
                this.profileHelper = new InputProfileHelper(profile);
                SetActionTreeView();
            }
        }

        void OnEnable()
        {
            // The default size is also the smallest size the window can be resized to.
            this.minSize = this.windowSize;
            this.Initialize();
        }

        void OnDisable()
        {
            // Writes pending asset changes to disk whenever the window is disabled or closed.
            AssetDatabase.SaveAssets();
        }

        void OnGUI()
        {
            // A window with no SerializedObject has no profile yet and offers only the open
            // button.
            if (this.SerializedObject == null)
                DrawOpenGUI();
            else
                DrawEditGUI();
        }


        void DrawEditGUI()
        {
            // The tree is drawn first, so a selection made in this event already changes what the
            // property panel draws.
            this.actionTreeView.OnGUI(this.ActionTreeViewRect);
            DrawPropertyGUI();
            DrawUtilButtonGUI();
        }

        void DrawOpenGUI()
        {
            if (GUI.Button(this.OpenButtonRect, new GUIContent("OPEN INPUT PROFILE ASSET")))
            {
                // A new control id is taken each time the picker opens; it ties the picker's
                // update events to this button.
                this.pickObjectControlID = GUIUtility.GetControlID(FocusType.Passive);
                EditorGUIUtility.ShowObjectPicker<InputProfile>(null, false, string.Empty, this.pickObjectControlID);
            }

            // Runs on every event; only the selector-updated command from this window's picker
            // loads anything, and an empty pick is ignored.
            if (Event.current.commandName.Equals(Constant.CMD_OBJECT_SELECTOR_UPDATED) && pickObjectControlID.Equals(EditorGUIUtility.GetObjectPickerControlID()))
            {
                if (!EditorGUIUtility.GetObjectPickerObject()) return;
                // The picked profile becomes the target of the SerializedObject, the helper and
                // the tree; the tree built in SetActionTreeView replaces any earlier one.
                SerializedObject = new SerializedObject(EditorGUIUtility.GetObjectPickerObject() as InputProfile);
                profileHelper = new InputProfileHelper(EditorGUIUtility.GetObjectPickerObject() as InputProfile);
                SetActionTreeView();
            }
        }

        void DrawPropertyGUI()
        {
            Rect rect = PropertyViewRect;
            // The header strip is taken off the top, and the panel frame is drawn in the space
            // that remains.
            DrawHeader(ref rect);

            EditorGUI.LabelField(rect, string.Empty, EditorStyles.textArea);

            Rect scrollViewRect = rect;

            if (currentSelectProperty != null)
            {
                SerializedObject.Update();
                // The content is as tall as the whole property with its expanded children, so a
                // long property scrolls.
                scrollViewRect.height = EditorGUI.GetPropertyHeight(currentSelectProperty);
            }

            // When content overflows, 18 pixels are kept for the vertical scrollbar: a 400-pixel
            // property in a 240-pixel panel loses 18 pixels of width.
            if (scrollViewRect.height > rect.height)
            {
                scrollViewRect.width = rect.width - 18;
            }

            using (var sc = new GUI.ScrollViewScope(rect, scrollPosition, scrollViewRect))
            {
                // The scroll offset is stored so it carries over between repaints.
                scrollPosition = sc.scrollPosition;
                if (currentSelectProperty != null)
                {
                    EditorGUI.PropertyField(scrollViewRect, currentSelectProperty);
                }
                else
                {
                    using (new EditorGUI.DisabledScope(true))
                    {
                        EditorGUI.TextArea(rect, "Please selct an Action or Binding in left view.", EditorStyles.centeredGreyMiniLabel);
                    }
                }
            }

            // Edits made in the property field are written to the profile and then read back.
            SerializedObject.ApplyModifiedProperties();
            SerializedObject.Update();
        }

        private void DrawUtilButtonGUI()
        {
            Rect area = ButtonArea;

            Rect saveRect = Util.GetRightWinthRectFromOther(ref area, 200);

            // Marks this window dirty and saves every modified asset, including the profile.
            if (GUI.Button(saveRect, "Save"))
            {
                EditorUtility.SetDirty(this);
                AssetDatabase.SaveAssets();
            }

            Rect rightRect = Util.GetRightWinthRectFromOther(ref area, 200);

            // Opens the code settings for the loaded profile as a fixed 400x80 window centred over
            // this one; with this window centred at (800,500), its top-left is (600,460).
            if (GUI.Button(rightRect, "General Code"))
            {
                var win = CodeGenerateSettingWindow.CreateWindow(this.profileHelper.Target);
                var size = new Vector2(400f, 80f);
                win.minSize = size;
                win.maxSize = win.minSize;
                win.position = new Rect(this.position)
                {
                    position = this.position.center - size / 2
                };
                // Set after CreateWindow, which resets the options to default, so the class name
                // starts as PlayerInput.
                win.options = new InputCodeGenerator.Options()
                {
                    ClassName = "PlayerInput",
                };
                // ShowModalUtility blocks input to this window until the settings window closes.
                win.ShowModalUtility();
            }

            SerializedObject.ApplyModifiedProperties();
            SerializedObject.Update();
        }

        void DrawHeader(ref Rect rect)
        {
            Rect header = rect;
            header.height = EditorGUIUtility.singleLineHeight + EditorGUIUtility.standardVerticalSpacing;

            rect.y += header.height;
            rect.height -= header.height;

            EditorGUI.LabelField(header, "Propertry", GUIHelpers.columnHeaderLabel);
        }

        private void OnActionTreeViewSelected(TreeViewItem item)
        {
            // A null item, as sent for an empty selection, clears the panel; an item that is not
            // an ActionTreeViewItemBase leaves the last property in place.
            if (item == null)
            {
                this.currentSelectProperty = null;
                return;
            }
            if (item is ActionTreeViewItemBase base_item) this.currentSelectProperty = base_item.Property;
        }
    }
}
