/*
 * Reserves layout space with a field pack that holds no value. Once given an owner editor, it adds
 * one selectable static field showing NullString, or two spaces when NullString is null or empty.
 * It draws in the editor's disabled fore color.
 */
using System.Windows.Forms;
using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// FieldPack used to reserve sublayout space
	/// </summary>
	public class EmptyFieldPack : FieldPack
	{
		private FieldPack _parentFieldPack;
		public FieldPack ParentFieldPack { get { return _parentFieldPack; } }
		
		public EmptyFieldPack(FieldPack parentFieldPack, string nullString)
		{
			_parentFieldPack = parentFieldPack;
			IsValued = false;
			NullString = nullString;
		}
		
		/// <summary>
		/// Set editor instance and create the placeholder field
		/// </summary>
		public override FieldPackEditor OwnerEditor
		{
			set 
			{ 
				base.OwnerEditor = value; 

				SeparatorWidth = 0;
				
				string text = NullString == null || NullString.Length == 0 ? "  " : NullString;
				
				StaticField @field = new StaticField(text);
				AddField(@field);
				@field.Selectable = true;
			}
		}
		
		public override object Value 
		{ 
			// Reads always return null and writes are ignored, so the pack never carries data.
			get { return null; }
			set {}
		}
		
		public override Color ForeColor
		{
			get 
			{
				// A color set through the setter is stored but never returned here.
				return OwnerEditor.DisabledForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}	
	}
}
