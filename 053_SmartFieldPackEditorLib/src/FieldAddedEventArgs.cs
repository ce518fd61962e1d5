/*
 * Event data carrying the field that was just added; the field is fixed at construction and
 * exposed read-only.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor
{
    public class FieldAddedEventArgs : EventArgs
    {       
        private Field _field;
        
        public Field Field
        {
            get
            {
                return _field;
            }
        }

        public FieldAddedEventArgs(Field field)
            : base()
        {
            _field = field;
        }
    }
}
