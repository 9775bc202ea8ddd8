/*
 * Drives the calculator window in tests through its own input paths. The constructor shows a Form1
 * under the invariant culture. Reflection reads and writes its private fields, and keypad
 * characters are mapped to pixel centres that are fed to Control's protected mouse handlers.
 * Static helpers manage the settings under one HKCU key, which is why the assembly turns off
 * parallel tests. Dispose stops the backlight timer before it disposes the form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace p5.Tests
{
    /// <summary>
    /// Starts Form1 as Program.Main does and reaches its private state through reflection.
    /// </summary>
    sealed class App : IDisposable
    {
        public const string Key = "Software\\Brivilin project";
        // The keypad as Form1_MouseDown hands it to buttonpress(column, row);
        // ± is +/-, c mc, r mr, m m+.
        static readonly string[] Keypad = { "^±crm", "%7410", "√852.", "←963=", "C÷×-+" };
        public readonly Form1 Form;

        public App()
        {
            // Number text then formats and parses the same on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Form = new Form1();
            // Showing and refreshing creates and paints the window before a test reads it.
            Form.Show();
            Form.Refresh();
        }

        public static void ClearRegistry()
        {
            // Passing false makes a missing key a no-op instead of an exception.
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        }

        public static void Save(string name, string value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key)) rk.SetValue(name, value);
        }

        public static object Setting(string name)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(Key)) return rk.GetValue(name);
        }

        public T Get<T>(string field)
        {
            // The cast to T must match the field's declared type, or this throws
            // InvalidCastException.
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Set(string field, object value)
        {
            typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, value);
        }

        public string Entry { get { return Get<string>("gs"); } }

        public Bitmap Screen { get { return Get<Bitmap>("screen"); } }

        public Point Cell(char key)
        {
            // A key found on no column gives -1, and Keypad[-1] then throws. For '7', the column
            // is 1 and the row is 1, giving x = 1.5·width and y = buttonsup + 1.5·height.
            int column = Array.FindIndex(Keypad, keys => keys.IndexOf(key) >= 0);
            int width = Get<int>("buttonwidth"), height = Get<int>("buttonheigt");
            return new Point(column * width + width / 2, Get<int>("buttonsup") + Keypad[column].IndexOf(key) * height + height / 2);
        }

        public void Mouse(string handler, Point at)
        {
            // Invoke dispatches virtually, so Form1's override runs and the MouseDown/MouseUp
            // events fire.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
        }

        public void Tap(string keys)
        {
            foreach (char key in keys)
            {
                Mouse("OnMouseDown", Cell(key));
                Mouse("OnMouseUp", Cell(key));
            }
        }

        public void Click(string menuItem)
        {
            Get<MenuItem>(menuItem).PerformClick();
        }

        /// <summary>
        /// Clicks a menu item that opens a modal dialog and answers the dialog once it shows. A
        /// dialog that the answer leaves open is closed on the next tick and sets Stuck, so a
        /// broken dialog fails its test instead of hanging it.
        /// </summary>
        public Form Dialog(string menuItem, Action<Form> answer)
        {
            Form dialog = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // Ticks run inside the dialog's own message loop, because Click blocks until it
                // closes.
                Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                if (open != null && open == dialog)
                {
                    Stuck = true;
                    open.DialogResult = DialogResult.Cancel;
                }
                else if (open != null)
                {
                    dialog = open;
                    answer(open);
                }
            };
            timer.Start();
            Click(menuItem);
            // Disposing the timer after Click returns keeps it from ticking into later tests. If
            // no dialog opened, null is returned.
            timer.Dispose();
            return dialog;
        }

        public bool Stuck;

        public void Dispose()
        {
            // The timer is stopped first so it raises no ticks against the disposed form.
            Get<System.Windows.Forms.Timer>("tbacklight").Enabled = false;
            Form.Dispose();
        }
    }
}
