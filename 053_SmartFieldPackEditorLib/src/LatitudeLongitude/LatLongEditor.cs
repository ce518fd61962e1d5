namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	/// <summary>Editor of latitudes and longitudes; its packs show degrees, minutes and seconds as chosen here.</summary>
	public class LatLongEditor : FieldPackEditor
	{
		public enum VisibleFieldsMode
		{
			Deg,
			DegMin,
			DegMinSec
		}
	}
}
