using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using QUASARA_03_UserManagement;
using Xunit;

// The code keeps static caches and files in the working directory: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SynoLix.Tests
{
    /// <summary>
    /// Test helpers: empty data files and caches for each test, direct SQL on the data files, and
    /// the window's controls, events and modal dialogs.
    /// </summary>
    public static class Plant
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>The operator that the sign-in stand-in has signed in.</summary>
        public static readonly User Operator = UserManageCls.mUserLoginInfo.logedUser;

        /// <summary>
        /// Starts a test from empty data files, as a fresh start of the program: the data folders
        /// are removed, the cached lists dropped and the device types loaded as Program does.
        /// </summary>
        public static void Fresh()
        {
            foreach (string t_Dir in new[] { "Setting", "DataHistory", "set", "CellCodeBackup" })
            {
                if (Directory.Exists(t_Dir))
                {
                    Directory.Delete(t_Dir, true);
                }
            }
            SetStatic(typeof(DeviceTypeCls), "mDeviceTypeList", null);
            SetStatic(typeof(TraySpec), "mDeviceSpecList", null);
            TrayInfo.UsingYearTable = false;
            UserManageCls.mUserLoginInfo.logedUser = Operator;
            DeviceTypeCls.InitDeviceTypeList();
        }

        public static void SetStatic(Type type, string name, object value)
        {
            type.GetField(name, Any).SetValue(null, value);
        }

        public static T Get<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, Any).GetValue(obj);
        }

        public static void Raise(object obj, string method, params object[] args)
        {
            for (Type t_Type = obj.GetType(); ; t_Type = t_Type.BaseType)
            {
                MethodInfo t_Method = t_Type.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(obj2 => obj2.Name == method && obj2.GetParameters().Length == args.Length);
                if (t_Method != null)
                {
                    t_Method.Invoke(obj, args);
                    return;
                }
            }
        }

        /// <summary>Runs one statement with parameters @p0, @p1, ... on a data file.</summary>
        public static void Sql(string file, string sql, params object[] values)
        {
            using (SqliteConnection t_Conn = new SqliteConnection("Data Source=" + file.Replace('\\', '/') + ";Version=3;"))
            {
                t_Conn.Open();
                using (SqliteCommand t_Cmd = new SqliteCommand(sql, t_Conn))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        t_Cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    t_Cmd.ExecuteNonQuery();
                }
            }
        }

        public static User UserWithout()
        {
            return new User() { Name = "访客" };
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>The window as the program opens it, shown and with its spec node clicked.</summary>
        public static FormDeviceSpecSetting OpenWindow(bool clickSpec)
        {
            FormDeviceSpecSetting t_Form = new FormDeviceSpecSetting();
            t_Form.Show();
            Application.DoEvents();
            if (clickSpec)
            {
                TreeView t_Tree = Find<TreeView>(t_Form, "tvDeviceTypeList");
                TreeNode t_Node = t_Tree.Nodes["Root"].Nodes[0];
                Raise(t_Tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(t_Node, MouseButtons.Left, 1, 0, 0));
            }
            return t_Form;
        }

        public static void Enter(Form form, string textBox, string text)
        {
            TextBox t_Box = Find<TextBox>(form, textBox);
            t_Box.Text = text;
            Raise(t_Box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        }

        /// <summary>The channel labels in channel order (their Tag is the channel number).</summary>
        public static List<Label> ChannelLabels(Form form)
        {
            SplitContainer t_Split = Find<SplitContainer>(form, "splitContainer1");
            return t_Split.Panel2.Controls.OfType<Label>().Where(obj => obj.Visible).OrderBy(obj => (int)obj.Tag).ToList();
        }

        public static string Mapping(Label label)
        {
            return label.Text.Substring(label.Text.LastIndexOf('：') + 1);
        }

        /// <summary>
        /// Runs an action while the modal dialogs it opens are answered: each message box is
        /// recorded and closed; each other dialog gets the next of the given answers. Returns the
        /// messages in order.
        /// </summary>
        public static List<string> Answering(Action action, params Action<Form>[] answers)
        {
            List<string> t_Messages = new List<string>();
            Queue<Action<Form>> t_Answers = new Queue<Action<Form>>(answers);
            HashSet<Form> t_Closed = new HashSet<Form>();
            bool t_Pending = false;
            DateTime t_End = DateTime.Now.AddSeconds(30);
            Timer t_Timer = new Timer() { Interval = 50 };
            t_Timer.Tick += (s, e) =>
            {
                List<Form> t_Modal = Application.OpenForms.Cast<Form>().Where(obj => obj.Modal && obj.Visible && !t_Closed.Contains(obj)).ToList();
                foreach (Form t_Form in t_Modal)
                {
                    FieldInfo t_Text = t_Form.GetType().GetField("msgbox_text", Any);
                    if (t_Text != null || DateTime.Now > t_End)
                    {
                        t_Messages.Add(t_Text != null ? (string)t_Text.GetValue(t_Form) : "timeout: " + t_Form.Text);
                        t_Closed.Add(t_Form);
                        t_Form.Close();
                        return;
                    }
                }
                Form t_Dialog = t_Modal.FirstOrDefault();
                if (t_Dialog != null && !t_Pending && t_Answers.Count > 0)
                {
                    Action<Form> t_Answer = t_Answers.Dequeue();
                    t_Pending = true;
                    // Posted, so that a message box it opens runs outside this tick.
                    t_Dialog.BeginInvoke((MethodInvoker)(() =>
                    {
                        t_Answer(t_Dialog);
                        t_Pending = false;
                    }));
                }
            };
            t_Timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally
            {
                t_Timer.Stop();
                t_Timer.Dispose();
            }
            return t_Messages;
        }

        /// <summary>A dialog answer: types the text into a box and clicks a button.</summary>
        public static Action<Form> Type(string box, string text, string button)
        {
            return form =>
            {
                Find<TextBox>(form, box).Text = text;
                Find<Button>(form, button).PerformClick();
            };
        }

        /// <summary>Right-clicks a channel label and picks a menu item; false when the menu doesn't open.</summary>
        public static bool PickMenu(Label label, string item)
        {
            ContextMenuStrip t_Menu = label.ContextMenuStrip;
            // A right click reaches the label as WM_CONTEXTMENU, at a point on the screen.
            System.Drawing.Point t_At = label.PointToScreen(new System.Drawing.Point(5, 5));
            Message t_Msg = Message.Create(label.Handle, 0x007B, label.Handle, (IntPtr)(t_At.X | (t_At.Y << 16)));
            Raise(label, "WndProc", t_Msg);
            Application.DoEvents();
            if (!t_Menu.Visible)
            {
                return false;
            }
            ToolStripItem t_Item = t_Menu.Items.Cast<ToolStripItem>().Single(obj => obj.Text == item);
            t_Menu.Close();
            t_Item.PerformClick();
            return true;
        }
    }
}
