/*
 * Field pack that edits a 32-bit IPv4 address held as a UInt32, laid out as four numeric segment
 * fields separated by static dots. Assigning OwnerEditor rebuilds the fields. UpdateFields splits
 * the stored number into its four bytes for display, and ComputeAndSetValueFromField goes the
 * other way, reassembling the bytes when one segment is edited and storing the result through
 * Value. The Value setter is the one place the stored number changes: it normalises the input,
 * pushes it to the segments, and forwards it to the base only when it really changed.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.IpAddressPack
{
    public class IpAddrSegmentFieldPack : FieldPack
    {
        #region Static members

        public static readonly string FieldPackName = "IpAddrSegment";
      
        #endregion

        #region Field members

        /// <summary>
        /// Either null, meaning the pack is empty, or a boxed UInt32; the Value setter never stores
        /// any other type.
        /// </summary>
        private object _value;

        #endregion

        #region Constructor

        public IpAddrSegmentFieldPack()
        {
            PreviousValue = 0;
            Name = FieldPackName;
        }

        #endregion

        #region FieldPack implementation
       
        public override FieldPackEditor OwnerEditor
        {
            get
            {
                return base.OwnerEditor;
            }
            set
            {
                base.OwnerEditor = value;
                // Fields are created only here, once an editor is assigned, so a pack without an
                // owner has no segment fields.
                RecreateFields();
            }
        }

        private void RecreateFields()
        {
            if (OwnerEditor != null)
            {
                // When an editor exists, BeginUpdate and EndUpdate batch the clear, the seven adds
                // and the refresh into one update.
                OwnerEditor.BeginUpdate();
            }
            
            ClearFields();

            // Segments are numbered 1 to 4 from the most significant byte, and the other methods
            // locate them by FieldName plus this digit.
            AddField(new IpAddrSegmentField(1));
            AddField(new StaticField("."));
            AddField(new IpAddrSegmentField(2));
            AddField(new StaticField("."));
            AddField(new IpAddrSegmentField(3));
            AddField(new StaticField("."));
            AddField(new IpAddrSegmentField(4));

            UpdateFields();

            if (OwnerEditor != null)
            {
                OwnerEditor.EndUpdate();
            }
        }

        protected override void UpdateFields()
        {
            BeginUpdateFields();

            // An empty pack leaves the segments untouched; only the Begin/EndUpdateFields bracket
            // runs.
            if (!IsNull)
            {
                UInt32 ipAddr = (UInt32)_value;

                foreach (Field field in this)
                {
                    if (field.Name == IpAddrSegmentField.FieldName + "1")
                    {
                        // Each segment takes one byte by mask and shift, so 0x01020304 gives 1, 2,
                        // 3 and 4 for segments 1 to 4. A byte outside the segment's
                        // MinValue..MaxValue leaves that segment's previous value in place.
                        int fVal = (int)((ipAddr & 0xFF000000) >> 24);

                        if (fVal >= ((NumericField) field).MinValue
                            && fVal <= ((NumericField) field).MaxValue)
                        {
                            field.Value = fVal;
                        }
                    }
                    else if (field.Name == IpAddrSegmentField.FieldName + "2")
                    {
                        int fVal = (int)((ipAddr & 0xFF0000) >> 16);

                        if (fVal >= ((NumericField) field).MinValue
                            && fVal <= ((NumericField) field).MaxValue)
                        {
                            field.Value = fVal;
                        }
                    }
                    else if (field.Name == IpAddrSegmentField.FieldName + "3")
                    {
                        int fVal = (int)((ipAddr & 0xFF00) >> 8);

                        if (fVal >= ((NumericField) field).MinValue
                            && fVal <= ((NumericField) field).MaxValue)
                        {
                            field.Value = fVal;
                        }
                    }
                    else if (field.Name == IpAddrSegmentField.FieldName + "4")
                    {
                        int fVal = (int)(ipAddr & 0xFF);

                        if (fVal >= ((NumericField) field).MinValue
                            && fVal <= ((NumericField) field).MaxValue)
                        {
                            field.Value = fVal;
                        }
                    }
                }
            }

            EndUpdateFields();
        }

        #region Value

        public override object Value
        {
            get
            {
                return _value;
            }
            set
            {
                BeginValueSet();

                // Skips all work when the new value equals the stored one. A boxed Int32 never
                // equals the stored UInt32, so setting 5 over a stored 5u still enters, but the
                // later checks compare the converted values and do nothing.
                if ((_value == null && value != null) || (_value != null && !_value.Equals(value)))
                {
                    object previousValue = _value;

                    // Only a boxed Int32 or UInt32 counts. Null, DBNull or any other type, such as
                    // long or byte, empties the pack, and Convert.ToUInt32 throws
                    // OverflowException for a negative Int32.
                    bool valueIsValid = value != null && value != DBNull.Value
                        && (value.GetType() == typeof(Int32) || value.GetType() == typeof(UInt32));
                   
                    if (valueIsValid)
                    {
                        _value = Convert.ToUInt32(value);                     
                        IsNull = false;
                    }
                    else
                    {
                        ResetEmptyFieldPack();

                        _value = null;
                        IsNull = true;
                    }
                    
                    // Segments are refreshed when the pack becomes empty or the stored number
                    // changed.
                    if (IsNull || (_value != null && (previousValue == null || !_value.Equals(previousValue))))
                    {
                        UpdateFields();
                    }
                    

                    // The base setter runs only for a real change: null to number, number to null,
                    // or one number to another.
                    if ((_value == null && previousValue != null)
                            || (_value != null && (previousValue == null || !_value.Equals(previousValue))))
                    {
                        base.Value = _value;
                    }
                }

                EndValueSet();
            }
        }

        public override void GoHome()
        {
            // Home resets the address to 0, stored as UInt32 0, which also makes an empty pack
            // non-empty.
            this.Value = 0;
        }

        /// <summary>
        /// Returns false for an empty pack, so editing one segment cannot create an address;
        /// otherwise it reassembles all four segments and stores the result.
        /// </summary>
        public override bool ComputeAndSetValueFromField(Field editedField, object value)
        {
            if (this.Value == null)
            {
                return false;
            }

            UInt32 ipAddr = 0;

            foreach (Field field in this)
            {
                if (field is NumericField)
                {
                    int val = 0;

                    if (field == editedField)
                    {
                        // The edited field's new value is not yet in field.Value, so the passed
                        // value is used for it. Every segment value must be a boxed int for these
                        // casts.
                        val = (int)value;
                    }
                    else
                    {
                        val = (int)field.Value;
                    }

                    if (field.Name.Equals(IpAddrSegmentField.FieldName + "1"))
                    {
                        // For val of 128 or more the int shift goes negative, but in the default
                        // unchecked context the cast to uint keeps the bits, so 200 << 24 becomes
                        // 0xC8000000. Segments 1, 2 and 3 with segment 4 edited to 9 give 16777216
                        // + 131072 + 768 + 9 = 16909065.
                        ipAddr += (uint)(val << 24);
                    }
                    else if (field.Name.Equals(IpAddrSegmentField.FieldName + "2"))
                    {
                        ipAddr += (uint)(val << 16);
                    }
                    else if (field.Name.Equals(IpAddrSegmentField.FieldName + "3"))
                    {
                        ipAddr += (uint)(val << 8);
                    }
                    else if (field.Name.Equals(IpAddrSegmentField.FieldName + "4"))
                    {
                        ipAddr += (uint)val;
                    }
                }
            }

            // Goes through the Value setter, so the segments are refreshed and the base notified
            // only if the number changed.
            Value = ipAddr;
            return true;
        }

        #endregion
        
        #endregion
    }
}
