namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface IChannelScale : IEquatable<IChannelScale>, ICloneable, ITransferable<IChannelScale>
	{
		/// <summary>
		/// Gets or sets the measurement unit.
		/// </summary>
		/// <value>
		/// The <c>MeasurementUnit</c> contains a string of a valid <see cref="Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurementUnit"/>'s
		/// <see cref="Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IMeasurementUnit.Symbol"/> that is valid for the current channel.
		/// </value>
		string MeasurementUnit { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to scale channel Y-axis to maximum value of the channel.
		/// </summary>
		/// <value>
		/// If <c>true</c> to scale channel Y-axis to maximum value of the channel, otherwise 
		/// <c>false</c> indicate not to scale channel Y-axis to maximum value of the channel.
		/// </value>
		bool ScaleYAxisToMaxValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to use logarithmic scale.
		/// </summary>
		/// <value>
		/// If <c>true</c> to use logarithmic scale, otherwise 
		/// <c>false</c> indicate not to use logarithmic scale.
		/// </value>
		bool LogarithmicScale { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to invert the scale.
		/// </summary>
		/// <value>
		/// If <c>true</c> to invert the scale, otherwise 
		/// <c>false</c> indicate not to invert the scale.
		/// </value>
		bool ScaleInverted { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to automatically scale the Y-axis.
		/// </summary>
		/// <value>
		/// If <c>true</c> to automatically scale the Y-axis, otherwise 
		/// <c>false</c> indicate not to automatically scale the Y-axis.
		/// </value>
		bool AutoScale { get; set; }

		/// <summary>
		/// Gets or sets the minimal value of the Y-axis.
		/// </summary>
		/// <value>
		/// The minimal value of the Y-axis.
		/// </value>
		double Minimum { get; set; }

		/// <summary>
		/// Gets or sets the maximal value of the Y-axis.
		/// </summary>
		/// <value>
		/// The maximal value of the Y-axis.
		/// </value>
		double Maximum { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to automatically generate scale spacing.
		/// </summary>
		/// <value>
		/// If <c>true</c> to automatically generate scale spacing, otherwise 
		/// <c>false</c> indicate not to automatically generate scale spacing.
		/// </value>
		bool ScaleSpacingAutomaticGeneration { get; set; }

		/// <summary>
		/// Gets or sets the scale spacing.
		/// </summary>
		/// <value>
		/// The scale spacing.
		/// </value>
		double ScaleSpacing { get; set; }

		/// <summary>
		/// Gets or sets the type of the Y-axis.
		/// </summary>
		/// <value>
		/// The type of the Y-axis.
		/// </value>
		YAxisType YAxisType { get; set; }

		/// <summary>
		/// Gets a value indicating whether help line is available.
		/// </summary>
		/// <value>
		///   <c>true</c> if help line is available; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// Help line is only available for channel data type <see cref="Jalvirio.Fdm.Common.Interfaces.Enums.ChannelDataType.Data"/> and <see cref="Jalvirio.Fdm.Common.Interfaces.Enums.ChannelDataType.Bilevel"/>.
		/// </remarks>
		bool IsHelpLineAvailable { get; }

		/// <summary>
		/// Gets or sets a value indicating whether help line one is available.
		/// </summary>
		/// <value>
		///   <c>true</c> if help line one is available; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// Help line for bilevel channels can be enabled but not disabled.
		/// </remarks>
		bool IsHelpLineOneAvailable { get; set; }

		double HelpLineOne { get; set; }

		bool IsHelpLineTwoAvailable { get; set; }

		double HelpLineTwo { get; set; }

		bool IsHelpLineThreeAvailable { get; set; }

		double HelpLineThree { get; set; }

		/// <summary>
		/// Gets the unique key of channels belonging to the same parameter.
		/// </summary>
		/// <example>
		/// PWV:0002008548-Instantaneous.mg/TIME and PWV:0002008548-Instantaneous.mg/COUNT 
		/// belongs to the same parameter Instantaneous.mg/ therefore their unique key 
		/// is PWV:0002008548-Instantaneous.mg/.
		/// </example>
		string UniqueKey { get; }

		/// <summary>
		/// Gets the channel data type of the channel.
		/// </summary>
		/// <value>
		/// The channel data type.
		/// </value>
		ChannelDataType ChannelDataType { get; } 

		/// <summary>
		/// Gets or sets a value indicating whether to allow exponential Y-axis labels or not.
		/// </summary>
		bool IsExponentialYAxisLabelAllowed { get; set; }

		/// <summary>
		/// Gets or sets the decimal places of the channel's values.
		/// </summary>
		/// <value>
		/// The decimal places of the channel's values.
		/// </value>
		byte DecimalPlaces { get; set; }

		/// <summary>
		/// Gets or sets the grid layout.
		/// </summary>
		/// <value>The grid layout.</value>
		GridLayout GridLayout { get; set; }

		/// <summary>
		/// Gets or sets the custom grid interval.
		/// </summary>
		/// <value>The custom grid interval.</value>
		double CustomGridInterval { get; set; }

		/// <summary>
		/// Fixes the channel's data type to the value that is passed to the method. All invalid values will be modified.
		/// </summary>
		/// <param name="dataType">The data type of the parent channel's loge tube.</param>
		void FixChannelDataType(ChannelDataType dataType);
	}
}
