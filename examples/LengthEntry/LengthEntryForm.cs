/*
 * Lets a user type a length and press Enter: the text is parsed in the default units into a system
 * value, converted back to default units for the numeric edit, and the edit's ValueChanged handler
 * formats that value into the label; text that does not parse is reported in the label instead.
 */
using System.Windows.Forms;
using OblaLio.Numeric;
using Tormeto.Presentation;

namespace LengthEntry
{
    /// <summary>
    /// Reads a typed length in the default units, shows it in a numeric edit, and formats what the
    /// numeric edit holds.
    /// </summary>
    class LengthEntryForm : Form
    {
        readonly TextBox textBox = new TextBox { Dock = DockStyle.Top };
        readonly NumericEdit numericEdit = new NumericEdit { Dock = DockStyle.Top };
        readonly Label label = new Label { Dock = DockStyle.Top };

        public LengthEntryForm()
        {
            Text = "Length entry";
            numericEdit.Units = Units.Default.LengthProperties.Symbol;
            // With Dock set to Top, the control added last docks topmost, so the text box sits
            // above the numeric edit and the label.
            Controls.Add(label);
            Controls.Add(numericEdit);
            Controls.Add(textBox);
            ActiveControl = textBox;

            textBox.KeyDown += TextBox_KeyDown;
            numericEdit.ValueChanged += (sender, e) =>
                label.Text = Length.Format(Length.ConvertFrom(numericEdit.Value, Units.Default), Units.Default);
        }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            double system;
            if (Length.Parse(textBox.Text, Units.Default, out system))
                numericEdit.Value = Length.ConvertTo(system, Units.Default);
            else
                label.Text = "'" + textBox.Text + "' is not a length.";
        }
    }
}
