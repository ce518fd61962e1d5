/*
 * Base class for date-time parts that are entered digit by digit. Typed digits collect in
 * EditionBuffer. On commit, the number they form is passed to the owner pack, which rebuilds its
 * value from this field.
 */
namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
    using System;
    using System.Windows.Forms;

    public class SpecialDateTimeField : Field
    {
        private string _customFormat = string.Empty;
        protected string CustomFormat
        {
            get
            {
                return _customFormat;
            }
        }

        public SpecialDateTimeField(string name, string customFormat)
            : base()
        {
            Name = name;
            _customFormat = customFormat;
        }

        protected override int ValueCurrentlyInEdition
        {
            get
            {
                // When CurrentTypePos is -1, the stored Value is returned unchanged.
                if (CurrentTypePos == -1)
                    return (int)Value;
                            
                int v = 0;
                for (int i = 0; i < CurrentTypePos; i++)
                {
                    // Buffered digits are weighted as decimal places: digits 4 and 2 with
                    // CurrentTypePos 2 give 4*10 + 2*1 = 42.
                    v += EditionBuffer[i]*(int)(Math.Pow(10, CurrentTypePos - i - 1));
                }
                return v;
            }
        }

        protected override void CommitChanges()
        {
            // The owner pack receives the assembled number before the base commit runs.
            OwnerFieldPack.ComputeAndSetValueFromField(this, ValueCurrentlyInEdition);
            base.CommitChanges();
        }

        /// <summary>
        /// Called when [key press].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyPressEventArgs"/> instance containing the event data.</param>
        public override void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
        {
            outOfEdition = false;
            EditionInProgress = true;
            // The key is parsed as one decimal digit and stored as its numeric value; a key that
            // is not a digit makes Int32.Parse throw FormatException.
            EditionBuffer[this.CurrentTypePos] = (char)Int32.Parse(Char.ToString(e.KeyChar));
            this.CurrentTypePos++;

            // After MaxChars digits, editing ends and outOfEdition signals the caller to leave the
            // field.
            if (CurrentTypePos == MaxChars)
            {            
                EditionInProgress = false;
                outOfEdition = true;
            }
        }
    }
}
