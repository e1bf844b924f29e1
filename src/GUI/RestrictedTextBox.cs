namespace torneTec.ModelDesk.PlotManager.GUI
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.IO;

    using System.Windows.Forms;

    /// <summary>
    /// Windows Forms text box that filters typing by the chosen value kind: keystrokes are screened
    /// in OnKeyPress, and whole text changes such as paste are checked in OnTextChanged.
    /// </summary>
    public class RestrictedTextBox : TextBox
    {
        private ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// Last text that passed validation; a rejected change is rolled back to it.
        /// </summary>
        private string m_CurrentText = string.Empty;

        public TextBoxValues SelectedTextBoxValue { get; set; }
        public Boolean OnlyPositiveValues { get; set; }
        public Double MaximumValue { get; set; }

        public enum TextBoxValues
        {
            IntegerValues,
            Free,
            DoubleValues,
            FileNames
        }

        /// <summary>
        /// Shows a Tooltip if inputvalue was wrong.
        /// </summary>
        private void ShowInputRejectedTooltip()
        {
            string strFirstPart = "Only ";
            string strSecondPart = " are allowed in this text box.";

            switch (this.SelectedTextBoxValue)
            {
                case TextBoxValues.IntegerValues:
                    // Tooltip appears 20 pixels below the box's top-left corner and hides after
                    // 2000 ms; any key press or leaving the box hides it sooner.
                    this.m_ToolTip.Show(strFirstPart + "integer values" + strSecondPart, this, 0, 20, 2000);
                    break;
                case TextBoxValues.DoubleValues:
                    this.m_ToolTip.Show(strFirstPart + "double or integer values" + strSecondPart, this, 0, 20, 2000);
                    break;
                case TextBoxValues.FileNames:
                    this.m_ToolTip.Show(strFirstPart + "valid file path characters" + strSecondPart, this, 0, 20, 2000);
                    break;
                case TextBoxValues.Free:
                default:
                    break;
            }
        }

        #region Events

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Hides a rejection tooltip as soon as the user types again.
            this.m_ToolTip.Hide(this);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            this.m_ToolTip.Hide(this);
        }

        /// <summary>
        /// Called when text in textbox was changed.
        /// Here the input validation takes place.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            bool blnTextOk = true;

            switch (this.SelectedTextBoxValue)
            {
                case TextBoxValues.IntegerValues:
                    Int32 iOutput = 0;
                    // An empty box or a lone "-" fails to parse here, so integer mode rejects
                    // clearing the box completely.
                    blnTextOk = Int32.TryParse(this.Text, out iOutput);
                    break;
                case TextBoxValues.DoubleValues:
                    double dValue = 0;
                    // The decimal separator is the point that OnKeyPress lets through, whatever
                    // the culture.
                    blnTextOk = Double.TryParse(this.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
                    // Partial numbers such as "-", "1.", "" or "1e-" are accepted so the user can
                    // finish typing them, as long as a digit after them makes a number.
                    if (blnTextOk == false)
                    {
                        // Extended check, input is not parsable
                        // Is input negative sign?
                        if (String.Compare(this.Text, "-") == 0)
                        {
                            // Accept negativ sign if negative values are allowed
                            if (this.OnlyPositiveValues == false)
                                blnTextOk = true;
                        }

                        // Is text ending with decimal point?
                        else if (this.Text.EndsWith("."))
                        {
                            // Accept this, but expect something else after the decimal point
                            blnTextOk = Double.TryParse(this.Text + "0", NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
                        }

                        // Is text empty?
                        else if (this.TextLength == 0)
                        {
                            // An empty box is valid, so the user can clear it.
                            blnTextOk = true;
                        }

                        // Is there some text in our text box already?
                        else if (this.m_CurrentText.Length > 0)
                        {
                            // Is the text ending with an E? Is the text ending with a "e+" or a "e-"?
                            if ((this.Text.ToLower().EndsWith("e")) ||
                                (this.Text.ToLower().EndsWith("e+")) ||
                                (this.Text.ToLower().EndsWith("e-")))
                            {
                                // Accept this, but expect something else after the exponent
                                blnTextOk = Double.TryParse(this.Text + "0", NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
                            }
                        }
                    }
                    // OnlyPositiveValues rejects any text with a leading minus; MaximumValue is not
                    // checked here.
                    if (this.OnlyPositiveValues && this.Text.StartsWith("-"))
                    {
                        blnTextOk = false;
                    }
                    break;
                case TextBoxValues.FileNames:
                    // Is one char for a possible file path not accepted?
                    if (this.Text.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                    {
                        // Yes, so it's not accepted
                        blnTextOk = false;
                    }
                    break;
                default:
                    break;
            }

            // Does everything fit the rules?
            if (blnTextOk)
            {
                // Accept input and save current text
                base.OnTextChanged(e);
                // base.OnTextChanged is raised only for accepted text, so TextChanged subscribers
                // never see rejected input.
                this.m_CurrentText = this.Text;
            }
            else
            {
                // Reject complete input
                int iSelectionStart = this.SelectionStart;
                // Assigning Text raises OnTextChanged again; the restored text was valid before,
                // so it is accepted and does not loop.
                this.Text = this.m_CurrentText;
                // Caret steps back one place, after the position where the rejected character was
                // typed, clamped at 0.
                this.SelectionStart = iSelectionStart - 1 < 0 ? 0 : iSelectionStart - 1;

                // Show message box to indicate that input was rejected
                ShowInputRejectedTooltip();
            }
        }

        /// <summary>
        /// Called when new character has to be added.
        /// Here the character input validation takes place.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            Boolean isBackSpaceChar = Object.Equals(e.KeyChar, '\b');
            Boolean isControlChar = char.IsControl(e.KeyChar);
            // Whitespace typed as the only content is rejected, e.g. a space into an empty or
            // fully selected box.
            Boolean isEmptySpaceOnlyInput = (Char.IsWhiteSpace(e.KeyChar) && (this.TextLength - this.SelectionLength) == 0);

            Boolean isExponentialChar = this.IsExponentialChar(e.KeyChar);

            switch (this.SelectedTextBoxValue)
            {
                case TextBoxValues.DoubleValues:
                    {
                        // Minus passes only when it would be the first character, i.e. the box is
                        // empty or fully selected; IsExponentialChar lets '+' and '-' through
                        // anywhere, and OnTextChanged then rejects any result that does not parse.
                        Boolean isNegativeSignCharacter = Object.Equals(e.KeyChar, '-') && (this.TextLength - this.SelectionLength) == 0;
                        // Only one decimal point is allowed; the check uses '.', independent of
                        // the culture's separator.
                        Boolean isDecimalSeparatorChar = Object.Equals(e.KeyChar, '.') && !(this.Text.Contains("."));

                        // Check if char is something else then a digit or a backspace or a negative sign or a decimal point or a white space or an exponential sign
                        if ((!(Char.IsDigit(e.KeyChar) || isBackSpaceChar || isNegativeSignCharacter || isDecimalSeparatorChar || isControlChar || isExponentialChar)) || isEmptySpaceOnlyInput)
                        {
                            // reject this char
                            e.Handled = true;

                            // Show message box to indicate that input was rejected
                            this.ShowInputRejectedTooltip();
                        }
                    }
                    break;
                case TextBoxValues.FileNames:
                    {
                        // Check if char is one of the permitted ones or a backspace
                        if ((!(this.IsValidFileNameChar(e.KeyChar) || isControlChar)) || isEmptySpaceOnlyInput)
                        {
                            // reject this char
                            e.Handled = true;

                            // Show message box to indicate that input was rejected
                            this.ShowInputRejectedTooltip();
                        }
                    }
                    break;
                // Integer input is not filtered per key; OnTextChanged alone rejects results that
                // do not parse.
                case TextBoxValues.IntegerValues:
                case TextBoxValues.Free:
                default:
                    {
                        // Do nothing here
                    }
                    break;
            }
            // base is called even when the key was rejected; with Handled set the character is not
            // inserted.
            base.OnKeyPress(e);
        }

        #endregion

        #region Methods

        private Boolean IsValidFileNameChar(Char c)
        {
            foreach (Char invalidChar in Path.GetInvalidFileNameChars())
            {
                if (invalidChar.Equals(c))
                {
                    return false;
                }
            }
            return true;
        }

        private Boolean IsExponentialChar(Char c)
        {
            // Only one 'e' or 'E' is allowed, checked against the last accepted text in either
            // case.
            Boolean blnExponentialSign = Object.Equals(Char.ToLower(c), 'e') && !(this.m_CurrentText.ToLower().Contains("e"));
            Boolean blnDigitSign = Object.Equals(c, '+') || Object.Equals(c, '-');

            // Non-short-circuit OR; both flags are already computed, so the result is the same as
            // with ||.
            return blnExponentialSign | blnDigitSign;
        }

        #endregion
    }
}
