/*
 * Checks the calculator rules behind the jobs by tapping key strings into a fresh App and reading
 * the entry and named fields afterwards. The cases cover chained operators, square root with a
 * pending operation, division by zero, backspace on exponent text, the 20-character cap, decimal
 * separators, a broken skin, and a first start with empty settings.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace p5.Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void AnOperatorFinishesThePendingOperationOrSwapsIt()
        {
            using (App app = new App())
            {
                // The × finishes the pending 2+3 as 5 and waits with ×, so us is "5x" and the
                // entry is empty. Typing 4= then gives 5×4=20.
                app.Tap("2+3×");
                Assert.Equal("5x", app.Get<string>("us"));
                Assert.Equal("", app.Entry);
                app.Tap("4=");
                Assert.Equal("20", app.Entry);
                // The − typed straight after + replaces it, so 5−3 gives 2.
                app.Tap("C5+-3=");
                Assert.Equal("5-", app.Get<string>("us"));
                Assert.Equal("2", app.Entry);
            }
        }

        [Fact]
        public void SquareRootWithoutAnEntryTakesThePendingOperand()
        {
            using (App app = new App())
            {
                // With no entry typed, √ acts on the pending 16, giving 4, and drops the pending
                // operation (curact returns to 0).
                app.Tap("16+√");
                Assert.Equal("4", app.Entry);
                Assert.Equal("√16", app.Get<string>("us"));
                Assert.Equal(0, app.Get<int>("curact"));
                // The backspace empties the 4, and +2= then yields 2.
                app.Tap("←+2=");
                Assert.Equal("2", app.Entry);
                // With 9 typed after 7+, √ first finishes 7+9=16 and then gives 4. The + that
                // follows starts a new operation on that 4.
                app.Tap("C7+9√");
                Assert.Equal("4", app.Entry);
                Assert.Equal("√16=", app.Get<string>("us"));
                app.Tap("+");
                Assert.Equal("4+", app.Get<string>("us"));
            }
        }

        [Fact]
        public void DividingByZeroGivesInfinityThatSignAndBackspaceLeave()
        {
            using (App app = new App())
            {
                // Division by zero shows "Infinity". Neither ± nor backspace alters that text.
                app.Tap("5±÷0=");
                Assert.Equal("Infinity", app.Entry);
                app.Tap("±←");
                Assert.Equal("Infinity", app.Entry);
                // Two sign taps cancel, so 5 comes back unchanged.
                app.Tap("C5±±");
                Assert.Equal("5", app.Entry);
            }
        }

        [Fact]
        public void BackspaceCutsExponentTextToItsMantissa()
        {
            using (App app = new App())
            {
                // Backspace on "1E+5" drops the whole exponent part at once and leaves the
                // mantissa "1".
                app.Set("gs", "1E+5");
                app.Tap("←");
                Assert.Equal("1", app.Entry);
                app.Tap("←");
                Assert.Equal("", app.Entry);
                // 1÷100000 is shown in exponent form, and two backspaces bring it to "1".
                app.Tap("1÷100000=←←");
                Assert.Equal("1", app.Entry);
            }
        }

        [Fact]
        public void LongEntryIsCappedAt20AndShrunkToFit()
        {
            using (App app = new App())
            {
                // Five of the 25 eights are dropped by the 20-character cap.
                app.Tap(new string('8', 25));
                Assert.Equal(new string('8', 20), app.Entry);
                // Every pixel from x=0 to displaycorner, between gfontup and buttonsup, must keep
                // the display colour, so the shrunken text cannot spill into that band.
                for (int x = 0; x < app.Get<int>("displaycorner"); x++)
                    for (int y = app.Get<int>("gfontup"); y < app.Get<int>("buttonsup"); y++)
                        JobTests.AssertColor(JobTests.Display, app.Screen.GetPixel(x, y));
            }
        }

        [Fact]
        public void AnEntryTakesOneDecimalSeparator()
        {
            using (App app = new App())
            {
                // A leading "." gains a 0, and the second "." is ignored.
                app.Tap(".5.");
                Assert.Equal("0.5", app.Entry);
                // The trailing "." is dropped when + is pressed, so us is "2+".
                app.Tap("C2.+");
                Assert.Equal("2+", app.Get<string>("us"));
            }
        }

        [Fact]
        public void ASkinWithAMissingFileFallsBackToDefault()
        {
            string skins = Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "skins");
            // Only the .ini is copied, so Broken lacks its images and must fall back to Default in
            // both the field and the stored setting.
            File.Copy(Path.Combine(skins, "Default.ini"), Path.Combine(skins, "Broken.ini"), true);
            try
            {
                using (App app = new App())
                {
                    app.Get<MenuItem>("menuItem5").MenuItems.Cast<MenuItem>().Single(item => item.Text == "Broken").PerformClick();
                    Assert.Equal("Default", app.Get<string>("skin"));
                    Assert.Equal("Default", App.Setting("Skin"));
                }
            }
            finally
            {
                File.Delete(Path.Combine(skins, "Broken.ini"));
            }
        }

        [Fact]
        public void AFirstStartCreatesTheDefaultSettings()
        {
            // From empty settings, a start writes Skin and Exitconfirm but leaves Keepbacklight
            // unset.
            App.ClearRegistry();
            using (App app = new App())
            {
                Assert.Equal("Default", App.Setting("Skin"));
                Assert.Equal("1", App.Setting("Exitconfirm"));
                Assert.Null(App.Setting("Keepbacklight"));
                Assert.True(app.Get<MenuItem>("menuItem8").Checked);
                Assert.False(app.Get<MenuItem>("menuItem10").Checked);
            }
        }
    }
}
