/*
 * Builds a yes/no dialog as a new object named "Dialog" and passes the chosen answer to a
 * callback. The button captions come from SetLabel on the shared instance, so SetLabel must run
 * first or the captions are null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SylaRiaFramework
{
    public class DialogManager
    {
        public static readonly DialogManager instance = new DialogManager();
        string yes, no, submit;

        public void SetLabel(string yes, string no, string submit)
        {
            this.yes = yes;
            this.no = no;
            this.submit = submit;
        }

        /// <summary>
        /// Shows "Dialog" with Text_Message, Bt_Yes and Bt_No; a button closes it and answers.
        /// </summary>
        public void ShowSelectDialog(string message, Action<bool> callback)
        {
            // Nothing parents the dialog, so it is a scene root and not under Canvas.
            GameObject dialog = new GameObject("Dialog");
            AddChild(dialog, "Text_Message").AddComponent<Text>().text = message;
            AddButton(dialog, "Bt_Yes", yes, true, callback);
            AddButton(dialog, "Bt_No", no, false, callback);
        }

        static GameObject AddChild(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        static void AddButton(GameObject dialog, string name, string label, bool answer, Action<bool> callback)
        {
            GameObject bt = AddChild(dialog, name);
            AddChild(bt, "Text").AddComponent<Text>().text = label;
            // Destroys the whole dialog, both buttons included, and then passes this button's
            // fixed answer: true for Bt_Yes, false for Bt_No.
            bt.AddComponent<Button>().onClick.AddListener(() =>
            {
                GameObject.Destroy(dialog);
                callback(answer);
            });
        }
    }
}
