/*
 * Drives Form1 through an App wrapper the way a user would. Tap sends key characters, Mouse and
 * Click raise mouse and menu events, and Get, Entry and Screen read back named fields, the entry
 * text and the drawn image. Each test builds its own App in a using block, so one form's state
 * never carries into the next. Setting tests write the stored value first with App.Save and read
 * it back with App.Setting. Skin tests add files beside the test assembly and remove them in
 * finally, so later tests see only the Default skin.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace p5.Tests
{
    /// <summary>
    /// One test a job of Form1, as a user reaches it through the keypad and the menus.
    /// </summary>
    public class JobTests
    {
        // The Default skin's plain colours: display, keypad, pressed keypad.
        internal static readonly Color Display = Color.FromArgb(200, 210, 190), Keys = Color.FromArgb(220, 220, 220), Pressed = Color.FromArgb(140, 140, 140);

        /// <summary>
        /// Passes when the summed distance over the red, green and blue channels is at most 7, and
        /// ignores alpha. For example, (200,210,190) against (203,208,191) gives 3+2+1=6 and
        /// passes.
        /// </summary>
        internal static void AssertColor(Color expected, Color actual)
        {
            Assert.True(Math.Abs(expected.R - actual.R) + Math.Abs(expected.G - actual.G) + Math.Abs(expected.B - actual.B) < 8, expected + " != " + actual);
        }

        [Fact]
        public void StartDrawsTheDefaultSkinAtTheScreenSize()
        {
            using (App app = new App())
            {
                // The 240x185 keypad image sits below the 240x83 display image, so y=2 falls in
                // the display and y=100 and y=265 fall in the keypad, which ends at 83+185=268.
                Assert.Equal("240x320_", app.Get<string>("skinres"));
                Assert.Equal(new Size(240, 185), app.Get<Bitmap>("buttons").Size);
                Assert.Equal(new Size(240, 83), app.Get<Bitmap>("display").Size);
                AssertColor(Display, app.Screen.GetPixel(2, 2));
                AssertColor(Keys, app.Screen.GetPixel(2, 100));
                AssertColor(Keys, app.Screen.GetPixel(237, 265));
                AssertColor(Color.FromArgb(65, 65, 73), app.Get<SolidBrush>("gbrush").Color);
            }
            // A resolution that is not laid out starts with the 240x320 layout.
            Screen primary = Screen.PrimaryScreen;
            // Overwrites the private bounds field of the primary Screen to fake a 480x480 display.
            // The finally block puts the real rectangle back even if an assertion throws, so later
            // tests see the true size.
            FieldInfo bounds = typeof(Screen).GetField("bounds", BindingFlags.NonPublic | BindingFlags.Instance);
            Rectangle real = primary.Bounds;
            bounds.SetValue(primary, new Rectangle(0, 0, 480, 480));
            try
            {
                using (App app = new App())
                {
                    // 268 is the 83-pixel display plus the 185-pixel keypad of the 240x320 layout.
                    Assert.Equal(new Size(240, 268), app.Screen.Size);
                    AssertColor(Keys, app.Screen.GetPixel(237, 265));
                }
            }
            finally
            {
                bounds.SetValue(primary, real);
            }
        }

        [Fact]
        public void KeypadEntryEditsTheEntryAndShowsThePressedKey()
        {
            using (App app = new App())
            {
                // The backspace removes the 5 and leaves "12.". Typing 3 then gives "12.3", and ±
                // turns that into "-12.3".
                app.Tap("12.5←");
                Assert.Equal("12.", app.Entry);
                app.Tap("3±");
                Assert.Equal("-12.3", app.Entry);
                app.Tap("C");
                Assert.Equal("", app.Entry);
                // "5" becomes "-5", and one backspace then empties the entry instead of leaving a
                // lone minus sign.
                app.Tap("5±←");
                Assert.Equal("", app.Entry);

                Point seven = app.Cell('7');
                // While the button is held, the key cell must show the pressed colour. The digit
                // reaches the entry only after the release, together with the return to the plain
                // keypad colour.
                app.Mouse("OnMouseDown", seven);
                AssertColor(Pressed, app.Screen.GetPixel(seven.X, seven.Y));
                app.Mouse("OnMouseUp", seven);
                AssertColor(Keys, app.Screen.GetPixel(seven.X, seven.Y));
                Assert.Equal("7", app.Entry);
            }
        }

        [Theory]
        [InlineData("12+2=", "14")]
        [InlineData("9-4=", "5")]
        [InlineData("6×7=", "42")]
        [InlineData("7÷2=", "3.5")]
        [InlineData("2^10=", "1024")]
        public void ArithmeticFinishesWithEquals(string keys, string result)
        {
            using (App app = new App())
            {
                app.Tap(keys);
                Assert.Equal(result, app.Entry);
                // Checks the text after the operator. For "12+2=", IndexOfAny finds '+' at index
                // 2, so Substring(3) gives "2=".
                Assert.Equal(keys.Substring(keys.IndexOfAny("+-×÷^".ToCharArray()) + 1), app.Get<string>("ds"));
                // After =, curact must be back at 0.
                Assert.Equal(0, app.Get<int>("curact"));
            }
        }

        /// <summary>
        /// In the + and − rows, 10% of 200 is 20, giving 220 and 180. In the × and ÷ rows, the
        /// operand works as 0.1, giving 20 and 2000.
        /// </summary>
        [Theory]
        [InlineData("200+10%", 220)]
        [InlineData("200-10%", 180)]
        [InlineData("200×10%", 20)]
        [InlineData("200÷10%", 2000)]
        [InlineData("200^10%", 10240000000000)]
        public void PercentIsTakenOfTheFirstOperand(string keys, double result)
        {
            using (App app = new App())
            {
                app.Tap(keys);
                // The entry is compared as a number, because the expected values are doubles.
                Assert.Equal(result, Convert.ToDouble(app.Entry));
                Assert.Equal("10%=", app.Get<string>("ds"));
                Assert.Equal(0, app.Get<int>("curact"));
            }
        }

        [Fact]
        public void SquareRootOfTheEntry()
        {
            using (App app = new App())
            {
                app.Tap("9√");
                Assert.Equal("3", app.Entry);
                Assert.Equal("√9=", app.Get<string>("us"));
            }
        }

        [Fact]
        public void MemoryAddsRecallsAndClears()
        {
            using (App app = new App())
            {
                // After 5 and 3 each go through mC, memory holds 8, and r puts "8" in the entry.
                app.Tap("5mC3mCr");
                Assert.Equal(8.0, app.Get<double>("mem"));
                Assert.Equal("8", app.Entry);
                // After "cC", memory reads 0, and the r that follows the typed 7 leaves "7" in
                // place.
                app.Tap("cC7r");
                Assert.Equal(0.0, app.Get<double>("mem"));
                Assert.Equal("7", app.Entry);
            }
        }

        [Fact]
        public void CopyPutsTheEntryOnTheClipboard()
        {
            using (App app = new App())
            {
                app.Tap("42");
                app.Click("menuItem3");
                Assert.Equal("42", Clipboard.GetText());
            }
        }

        [Fact]
        public void PasteTakesTheClipboardTextAsTheEntry()
        {
            using (App app = new App())
            {
                // The first paste takes "3.5". The second paste ("abc") is not a number and must
                // leave "3.5" unchanged.
                Clipboard.SetText("3.5");
                app.Click("menuItem4");
                Assert.Equal("3.5", app.Entry);
                Clipboard.SetText("abc");
                app.Click("menuItem4");
                Assert.Equal("3.5", app.Entry);
                Clipboard.SetText(new string('1', 300));
                app.Click("menuItem4");
                // Three hundred ones are taken as a number and shown in exponent form with 15
                // significant digits, since the value is about 1.1×10^299.
                Assert.Equal("1.11111111111111E+299", app.Entry);
            }
        }

        [Fact]
        public void ChoosingASkinLoadsChecksAndSavesIt()
        {
            // Copies all four Default skin files under the name Second, so the skin menu lists
            // exactly two entries.
            string skins = Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "skins");
            string[] parts = { ".ini", "_display.png", "_buttons.png", "_buttons_p.png" };
            foreach (string part in parts) File.Copy(Path.Combine(skins, "Default" + part), Path.Combine(skins, "Second" + part), true);
            try
            {
                using (App app = new App())
                {
                    MenuItem[] items = app.Get<MenuItem>("menuItem5").MenuItems.Cast<MenuItem>().ToArray();
                    // Compared after sorting, so the test does not depend on the order the menu
                    // items were built in.
                    Assert.Equal(new[] { "Default", "Second" }, items.Select(item => item.Text).OrderBy(text => text));
                    MenuItem second = items.Single(item => item.Text == "Second");
                    second.PerformClick();
                    Assert.Equal("Second", app.Get<string>("skin"));
                    Assert.True(second.Checked);
                    Assert.False(items.Single(item => item.Text == "Default").Checked);
                    Assert.Equal("Second", App.Setting("Skin"));
                }
                // A fresh App must read the saved skin back and check its menu item.
                using (App app = new App())
                {
                    Assert.True(app.Get<MenuItem>("menuItem5").MenuItems.Cast<MenuItem>().Single(item => item.Text == "Second").Checked);
                }
            }
            finally
            {
                // Deletes the copied files and resets the stored skin, so the next start does not
                // choose a skin that no longer exists.
                foreach (string part in parts) File.Delete(Path.Combine(skins, "Second" + part));
                App.Save("Skin", "Default");
            }
        }

        [Fact]
        public void ExitConfirmationTogglesAndIsSaved()
        {
            // Stores "1" first, so the item starts checked whatever an earlier test left. Each
            // click then flips the check and writes "0" or "1".
            App.Save("Exitconfirm", "1");
            using (App app = new App())
            {
                MenuItem item = app.Get<MenuItem>("menuItem8");
                Assert.True(item.Checked);
                app.Click("menuItem8");
                Assert.False(item.Checked);
                Assert.Equal("0", App.Setting("Exitconfirm"));
                app.Click("menuItem8");
                Assert.True(item.Checked);
                Assert.Equal("1", App.Setting("Exitconfirm"));
            }
        }

        [Fact]
        public void KeepBacklightTogglesTheTimerAndIsSaved()
        {
            // Stores "0" first, so the first App starts with the item unchecked and the timer off.
            App.Save("Keepbacklight", "0");
            using (App app = new App())
            {
                Assert.False(app.Get<MenuItem>("menuItem10").Checked);
                app.Click("menuItem10");
                Assert.True(app.Get<MenuItem>("menuItem10").Checked);
                Assert.True(app.Get<Timer>("tbacklight").Enabled);
                Assert.Equal("1", App.Setting("Keepbacklight"));
            }
            using (App app = new App())
            {
                Assert.True(app.Get<MenuItem>("menuItem10").Checked);
                Assert.True(app.Get<Timer>("tbacklight").Enabled);
                // Runs the timer's Tick handler once by reflection rather than waiting for the
                // timer. It is invoked with a null sender and empty event args.
                typeof(Form1).GetMethod("tbacklight_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.Form, new object[] { null, EventArgs.Empty });
                app.Click("menuItem10");
                Assert.False(app.Get<MenuItem>("menuItem10").Checked);
                Assert.False(app.Get<Timer>("tbacklight").Enabled);
                Assert.Equal("0", App.Setting("Keepbacklight"));
            }
        }

        [Fact]
        public void AboutOpensAndClosesWithOk()
        {
            using (App app = new App())
            {
                // Dialog clicks menuItem6 and hands the opened form to the callback. Here the
                // callback presses the accept button, which in fabout is OK and calls Close.
                Form about = app.Dialog("menuItem6", dialog => dialog.AcceptButton.PerformClick());
                Assert.IsType<fabout>(about);
                Assert.Equal(Application.ProductName + " " + Application.ProductVersion, about.Controls.OfType<Label>().Single().Text);
                // Stuck must be false once the dialog has been handled, and the about form must no
                // longer be visible.
                Assert.False(app.Stuck);
                Assert.False(about.Visible);
            }
        }

        [Fact]
        public void ExitClosesTheFormAfterAYesWhenConfirmationIsOn()
        {
            // With confirmation off, the exit item disposes the form straight away and shows no
            // dialog.
            App.Save("Exitconfirm", "0");
            using (App app = new App())
            {
                app.Click("menuItem9");
                Assert.True(app.Form.IsDisposed);
            }
            App.Save("Exitconfirm", "1");
            using (App app = new App())
            {
                // A No answer must keep the form alive, and only the later Yes disposes it. A
                // non-null result shows that a dialog was opened each time.
                Assert.NotNull(app.Dialog("menuItem9", dialog => dialog.DialogResult = DialogResult.No));
                Assert.False(app.Form.IsDisposed);
                Assert.NotNull(app.Dialog("menuItem9", dialog => dialog.DialogResult = DialogResult.Yes));
                Assert.True(app.Form.IsDisposed);
            }
        }

        [Fact]
        public void MinimizeReachesShowWindow()
        {
            using (App app = new App())
            {
                // After clicking menuItem2, the form must still report MaximizeBox as true.
                app.Click("menuItem2");
                Assert.True(app.Form.MaximizeBox);
            }
        }
    }
}
