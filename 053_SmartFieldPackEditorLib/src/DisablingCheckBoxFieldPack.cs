namespace RenbeTra.SmartFieldPackEditor
{
    /// <summary>
    /// <para>A checkbox field which duplicates its value to all other fields of an editor. </para>
    /// <para>If the checkbox is checked, all other fields are not editable.</para>
    /// <para>Useful when you want to enable or disabled edition, and get its current state.</para>
    /// </summary>
    public class DisablingCheckBoxFieldPack : CheckBoxFieldPack
    {
        public override FieldPackEditor OwnerEditor
        {
            set
            {
                base.OwnerEditor = value;
                GetField(0).ValueChanged += new Field.ValueChangedEventHandler(OnCheckboxChanged);
                OwnerEditor.FieldPackRemoving += new FieldPackEditor.FieldPackRemovingEventHandler(OnFieldPackRemoving);
            }
            get
            {
                return base.OwnerEditor;
            }
        }

        private void OnFieldPackRemoving(object sender, FieldPackRemovingEventArgs e)
        {
            if (e.FieldPack == this)
            {
                bool isChecked = (bool)CheckboxField.Value;

                if (!isChecked)
                {
                    // Enable all other fields
                    foreach (FieldPack fp in OwnerEditor.FieldPackCollection)
                    {
                        if (fp != this)
                        {
                            fp.Enabled = true;
                            fp.EmptyFieldPack.Enabled = true;
                        }
                    }
                }

                OwnerEditor.FieldPackRemoving -= new FieldPackEditor.FieldPackRemovingEventHandler(OnFieldPackRemoving);
            }
        }

        private void OnCheckboxChanged(object sender, ValueChangedEventArgs e)
        {
            CheckboxField cf = sender as CheckboxField;
            if (OwnerEditor.OnCheckboxChanged(cf) == false)
            {
                bool isChecked = (bool)cf.Value;

                foreach (FieldPack fp in OwnerEditor.FieldPackCollection)
                {
                    if (fp != this)
                    {
                        fp.Enabled = isChecked;
                        fp.EmptyFieldPack.Enabled = isChecked;
                    }
                }
            }
        }
    }
}
