/*
 * Exercises TormetoNumericUpDown and the NumericEdit and FullScaleNumericEdit wrappers around it.
 * The cases cover committing and reverting typed text, refusing text that is not a number, spin
 * stepping, limit checking, cancelled validation, the choice between fixed and exponent text, and
 * how the wrappers forward properties and map values. The helpers below find the inner controls
 * and type text followed by a key press.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tormeto.Presentation;
using Xunit;

namespace OblaLio.Tests
{
    /// <summary>
    /// The numeric edit controls, run under Xvfb. Typing goes into the control's own text box, and
    /// keys reach it through the text box's KeyDown, as they do when a user types.
    /// </summary>
    public class ControlsTests : InvariantCultureTests
    {
        /// <summary>
        /// Single throws unless the control holds exactly one text box.
        /// </summary>
        static TextBox EditBox(Control control)
        {
            return control.Controls.OfType<TextBox>().Single();
        }

        static TormetoNumericUpDown Box(NumericEdit edit)
        {
            return edit.Controls.OfType<TormetoNumericUpDown>().Single();
        }

        /// <summary>
        /// OnKeyDown is protected, so it is reached through reflection; the text is set first so
        /// that the key acts on the newly typed value.
        /// </summary>
        static void TypeThenPress(Control control, string text, Keys key)
        {
            TextBox textBox = EditBox(control);
            textBox.Text = text;
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(textBox, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void EnterCommitsTypedTextAndEscapeRevertsIt()
        {
            var box = new TormetoNumericUpDown();
            int changes = 0;
            box.ValueChanged += (s, e) => changes++;

            // The committed value is shown again with three decimal places, and the commit raises
            // ValueChanged once.
            TypeThenPress(box, "12.5", Keys.Enter);
            Assert.Equal(12.5, box.Value);
            Assert.Equal("12.500", box.Text);
            Assert.Equal(1, changes);

            // Escape discards the typed 7 and restores the text of the committed value.
            TypeThenPress(box, "7", Keys.Escape);
            Assert.Equal(12.5, box.Value);
            Assert.Equal("12.500", box.Text);

            // Committing empty text changes nothing: the old text returns and no event is raised.
            TypeThenPress(box, "", Keys.Enter);
            Assert.Equal("12.500", box.Text);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void TextThatIsNotANumberIsRefusedAsItIsTyped()
        {
            var box = new TormetoNumericUpDown();
            TextBox textBox = EditBox(box);

            // An unfinished number such as -1.5e is kept while typing, but appending x is refused
            // and the text stays as it was; a comma is not accepted as a decimal separator.
            textBox.Text = "-1.5e";
            Assert.Equal("-1.5e", box.Text);
            textBox.Text = "-1.5ex";
            Assert.Equal("-1.5e", box.Text);
            Assert.True(box.IsNumeric("+.5E-3"));
            Assert.False(box.IsNumeric("1,5"));

            // The unfinished -1.5e is not a number, so Enter leaves the value at its initial 0.
            TypeThenPress(box, "-1.5e", Keys.Enter);
            Assert.Equal(0, box.Value);
        }

        [Fact]
        public void SpinButtonsStepByTheRoundedIncrement()
        {
            var box = new TormetoNumericUpDown { SpinAutoAcceleration = true, Value = 0.2 };

            // 0.2 steps up to 0.3, so one step here is 0.1.
            box.UpButton();
            Assert.Equal(0.3, box.Value);

            box.Increment = 0.25;
            // With increment 0.25, two steps down from 0.3 reach 0.3 − 0.5 = −0.2.
            box.DownButton();
            box.DownButton();
            Assert.Equal(-0.2, box.Value);

            box = new TormetoNumericUpDown { SpinAutoAcceleration = true, DecimalPlaces = 8, Increment = 1e-7 };
            box.UpButton();
            box.UpButton();
            Assert.Equal(2e-7, box.Value);

            // The step of 1/7000 is added unrounded: a sum rounded to the eight decimal places
            // would miss by about 1e-9 and fail the 14-place comparison.
            box.Increment = 1.0 / 7000;
            box.UpButton();
            Assert.Equal(2e-7 + 1.0 / 7000, box.Value, 14);
        }

        [Fact]
        public void SpinButtonsStepOnlyOutOfExponentDisplay()
        {
            var box = new TormetoNumericUpDown { SpinAutoAcceleration = true, Increment = 1, Value = 2e6 };

            // A step of 1 leaves 2e6 unchanged.
            box.UpButton();
            Assert.Equal(2e6, box.Value);

            box.Value = 0.0004;
            box.Increment = 0.001;
            // From 0.0004, an increment of 0.001 lands on 0.001, not on 0.0014.
            box.UpButton();
            Assert.Equal(0.001, box.Value);
        }

        [Fact]
        public void LimitsRefuseValuesOutsideThemWhileEnabled()
        {
            var box = new TormetoNumericUpDown { Minimum = -1, Maximum = 10, Value = 5 };

            // 11 lies above Maximum, so the value stays 5; a typed −2 lies below Minimum, so it is
            // refused and the text is reset.
            box.Value = 11;
            Assert.Equal(5, box.Value);
            TypeThenPress(box, "-2", Keys.Enter);
            Assert.Equal(5, box.Value);
            Assert.Equal("5.000", box.Text);

            box.LimitCheckingEnabled = false;
            box.Value = 11;
            Assert.Equal(11, box.Value);
            // Disabled checking differs from the default, so the property reports a value to
            // serialize.
            Assert.True(TypeDescriptor.GetProperties(box)["LimitCheckingEnabled"].ShouldSerializeValue(box));

            // Re-enabling clamps the stored 11 to Maximum 10, and lowering Maximum to 4 or raising
            // Minimum to 6 pulls the value into the new range at once.
            box.LimitCheckingEnabled = true;
            Assert.Equal(10, box.Value);
            box.Maximum = 4;
            Assert.Equal(4, box.Value);
            box.Maximum = 10;
            box.Minimum = 6;
            Assert.Equal(6, box.Value);
        }

        [Fact]
        public void CancelledValidatingKeepsTheOldValue()
        {
            var box = new TormetoNumericUpDown { Value = 1 };
            int changes = 0;
            box.ValueChanged += (s, e) => changes++;
            // Cancelling Validating rejects the typed 3, so the value, the text and the event
            // count stay as they were.
            box.Validating += (s, e) => e.Cancel = true;

            TypeThenPress(box, "3", Keys.Enter);

            Assert.Equal(1, box.Value);
            Assert.Equal("1.000", box.Text);
            Assert.Equal(0, changes);
        }

        /// <summary>
        /// Exponent text gives the mantissa SignificantFigures decimals, so 1234567 becomes
        /// 1.235E+006 with 3 and 1.2E+006 with 1. 0.0004 takes exponent form at 3 places but fits
        /// as 0.0004 at 4, and exponents are written with three digits.
        /// </summary>
        [Theory]
        [InlineData(1.23456, 2, 3, "1.23")]
        [InlineData(1234567, 3, 3, "1.235E+006")]
        [InlineData(1234567, 3, 1, "1.2E+006")]
        [InlineData(-1e6, 3, 3, "-1.000E+006")]
        [InlineData(0.0004, 3, 3, "4.000E-004")]
        [InlineData(0.0004, 4, 3, "0.0004")]
        [InlineData(0.4, 0, 2, "4.00E-001")]
        public void DecimalPlacesAndSignificantFiguresDecideTheText(double value, int places, int figures, string expected)
        {
            var box = new TormetoNumericUpDown { Value = value, DecimalPlaces = places, SignificantFigures = figures };

            Assert.Equal(expected, box.Text);
        }

        [Fact]
        public void NumericEditPassesItsPropertiesToTheBox()
        {
            var edit = new NumericEdit
            {
                Minimum = -5, Maximum = 5, Increment = 0.5, DecimalPlaces = 1, SignificantFigures = 2,
                Limits = true, SpinAutoAcceleration = true, TextAlign = HorizontalAlignment.Right, Value = 2
            };
            // Settings made on the NumericEdit land on its inner box, and Text shows the value
            // with the single decimal place.
            TormetoNumericUpDown box = Box(edit);

            Assert.Equal(new[] { -5, 5, 0.5, 2 }, new[] { box.Minimum, box.Maximum, box.Increment, box.Value });
            Assert.Equal(1, box.DecimalPlaces);
            Assert.Equal(2, box.SignificantFigures);
            Assert.True(box.SpinAutoAcceleration);
            Assert.Equal(HorizontalAlignment.Right, box.TextAlign);
            Assert.Equal("2.0", box.Text);
            Assert.Equal(box.Height, edit.Height);

            // A spin on the inner box flows back to edit.Value; 9 lies above Maximum 5 while
            // Limits is on, so it is refused.
            box.UpButton();
            Assert.Equal(2.5, edit.Value);
            edit.Value = 9;
            Assert.Equal(2.5, edit.Value);
        }

        [Fact]
        public void NumericEditShowsUnitsBesideTheBox()
        {
            // The form is shown because Visible reads false for any child whose parent is not
            // shown, so the spacer's visibility can be checked only on a shown form.
            using (var form = new Form())
            {
                var edit = new NumericEdit { Units = "mm" };
                form.Controls.Add(edit);
                form.Show();
                Label label = edit.Controls.OfType<Panel>().Single().Controls.OfType<Label>().Single();
                Panel spacer = edit.Controls.OfType<Panel>().Single().Controls.OfType<Panel>().Single();

                Assert.Equal("mm", label.Text);
                Assert.Equal("mm", edit.Units);
                Assert.True(spacer.Visible);

                // Clearing the units hides the spacer panel beside the label.
                edit.Units = "";
                Assert.False(spacer.Visible);
            }
        }

        [Fact]
        public void NumericEditRaisesValueChangedOncePerChangeAndHonoursValidating()
        {
            var edit = new NumericEdit();
            int changes = 0;
            edit.ValueChanged += (s, e) => changes++;

            // Setting the value that typing already committed raises no second ValueChanged.
            TypeThenPress(Box(edit), "4", Keys.Enter);
            edit.Value = 4;
            Assert.Equal(4, edit.Value);
            Assert.Equal(1, changes);

            CancelEventHandler cancel = (s, e) => e.Cancel = true;
            // A cancelling Validating handler on the edit also blocks a value set in code.
            edit.Validating += cancel;
            edit.Value = 6;
            Assert.Equal(4, edit.Value);
            Assert.Equal(1, changes);

            edit.Validating -= cancel;
            edit.Value = 6;
            Assert.Equal(2, changes);
        }

        [Fact]
        public void FullScaleEditShowsTheFractionScaled()
        {
            // The box shows (Value + Offset) × FullScale, so 0.1 shows as (0.1 + 0.5) × 10 = 6,
            // and its limits are ±FullScale.
            var edit = new FullScaleNumericEdit { FullScale = 10, Offset = 0.5, Value = 0.1 };
            TormetoNumericUpDown box = Box(edit);

            Assert.Equal(6, box.Value, 12);
            Assert.Equal(10, box.Maximum);
            Assert.Equal(-10, box.Minimum);

            // A typed 7 maps back as 7 / 10 − 0.5 = 0.2; 11 lies beyond Maximum 10 and is refused.
            TypeThenPress(box, "7", Keys.Enter);
            Assert.Equal(0.2, edit.Value, 12);

            TypeThenPress(box, "11", Keys.Enter);
            Assert.Equal(0.2, edit.Value, 12);

            // A FullScale of 0 becomes 1 and a negative one takes its magnitude, and the box
            // limits follow.
            edit.FullScale = 0;
            Assert.Equal(1, edit.FullScale);
            Assert.Equal(1, box.Maximum);

            edit.FullScale = -4;
            Assert.Equal(4, edit.FullScale);
            Assert.Equal(-4, box.Minimum);

            // Changing FullScale keeps the fraction: with no Offset set, Value stays 0.5 and the
            // box shows 0.5 × 2 = 1.
            edit = new FullScaleNumericEdit { FullScale = 10, Value = 0.5 };
            edit.FullScale = 2;
            Assert.Equal(0.5, edit.Value, 12);
            Assert.Equal(1, Box(edit).Value, 12);
        }
    }
}
