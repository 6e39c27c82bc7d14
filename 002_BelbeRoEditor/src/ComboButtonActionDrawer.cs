/*
 * Draws a ComboButtonAction as a list of combos followed by an Add Combo button. Each combo has a
 * removable header, its timing fields, its ordered key rows joined by arrow rows, and an Add Key
 * button. Removing a combo, or inserting or removing a key, changes the list being iterated, so
 * the loop breaks right after and the rest is drawn on the next pass.
 */
using System.Collections.Generic;
using UnityEditor;

using UnityEngine;

namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(ComboButtonAction))]
    internal class ComboButtonActionDrawer : InputActionDrawer
    {
        private BindingButtonDrawer btnDrawer = new BindingButtonDrawer();

        public override void OnGUI(Rect position, InputActionBase action)
        {
            var tar = action as ComboButtonAction;

            for(int i = 0; i < tar.combos.Count;i++)
            {
                var combo = tar.combos[i];

                var rect = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
                var rectTest = rect.GetRightWinthRectFromOther(30);
                EditorGUI.LabelField(rect, "Combo", EditorStyles.boldLabel);
                if (GUI.Button(rectTest, "-", EditorStyles.miniButton))
                {
                    tar.combos.Remove(combo);
                    break;
                }

                // Max Duration and Is Repeat appear only once the combo has a key, and Max
                // Duration is clamped to 0..100.
                if(combo.Buttons.Count > 0)
                {
                    var rect2 =  position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
                    combo.maxDuration = Mathf.Clamp(EditorGUI.FloatField(rect2,"Max Duration",combo.maxDuration),0,100);

                }

                if(combo.Buttons.Count > 0)
                {
                    var rect3 =  position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);

                    combo.isRepeat = EditorGUI.Toggle(rect3,"Is Repeat",combo.isRepeat);

                    if(combo.isRepeat)
                    {
                        var rect4 = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
                        combo.minRepeatCount = EditorGUI.IntField(rect4,"Min Repeat Count",combo.minRepeatCount);
                    }
                }

                for(int j = 0; j < combo.Buttons.Count; j ++)
                {
                    var binding = combo.Buttons[j];
                    var rect3 = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);           

                    // The plus and minus buttons are carved from the right of the key row before
                    // the binding field is drawn.
                    var rectPlus = rect3.GetRightWinthRectFromOther(30);                    
                    var rectMin = rect3.GetRightWinthRectFromOther(30);

                    // The binding drawer receives the whole combo list and both indices rather
                    // than the button itself.
                    btnDrawer.DrawGUI(ref rect3,tar.combos,i,j,string.Empty);

                    if(GUI.Button(rectPlus,"+",EditorStyles.miniButtonRight))
                    {
                        // New keys default to KeyboardKeyCode.A and are handed to InsertKet with
                        // the current index j.
                        var btn = new BindingButton();
                        btn.SetBindingButton(KeyboardKeyCode.A);
                        combo.InsertKet(j,btn);
                        break;
                    }
                    else if(GUI.Button(rectMin,"-",EditorStyles.miniButtonLeft)) 
                    {
                        combo.RemoveKey(binding);
                        break;
                    }

                    // An arrow row separates consecutive keys, and none follows the last one.
                    if(j != combo.Buttons.Count-1)
                        EditorGUI.LabelField(position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight),"↓",GUIHelpers.centerMidBoldLabel);
                }

                {
                    var rectAdd = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
                    rectAdd.width /= 3;
                    // Centres a third-width button at x = position.x + position.width / 2 - width
                    // / 2. For example, a 300-wide position gives a 100-wide button at x + 100.
                    rectAdd.x = position.x + position.width / 2 - rectAdd.width /2;
                    if(GUI.Button(rectAdd,"Add Key",EditorStyles.miniButton))
                    {
                        var btn = new BindingButton();
                        btn.SetBindingButton(KeyboardKeyCode.A);
                        combo.AddKey(btn);
                    }

                    // Consumes an empty row as spacing after each combo.
                    position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
                }
            }

            var rectAddCombo = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);

            if(GUI.Button(rectAddCombo,"Add Combo"))
            {
                var btn = new BindingButton();
                btn.SetBindingButton(KeyboardKeyCode.A);
                // A new combo starts with one KeyboardKeyCode.A key.
                tar.AddCombo(new List<BindingButton>(){btn});
            }
        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            // The height counts rows: 3 per combo, 2 per key, 2 more for a combo with keys, 1 if
            // repeating, plus 1. For example, one non-repeating combo with two keys gives 3 + 4 +
            // 2 + 1 = 10 rows.
            var ca = action as ComboButtonAction;

            var height = 0;

            height += ca.combos.Count * 3;
            
            foreach(var combo in ca.combos)
            {
                height += combo.Buttons.Count * 2;

                if(combo.Buttons.Count > 0) height += 2;
                if(combo.isRepeat) height += 1;
            }

            return (height+1) * EditorGUIUtility.singleLineHeight;
        }
    }

}
