/*
 * Cloneable zoom window, held as four settable doubles for the left, right, upper and lower
 * positions.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;

	public interface IVisualizationZoomPosition : ICloneable
	{
		double LeftZoomPosition
		{
			get;
			set;
		}

		double RightZoomPosition
		{
			get;
			set;
		}

		double UpperZoomPosition
		{
			get;
			set;
		}

		double LowerZoomPosition
		{
			get;
			set;
		}
	}
}
