/*
 * Presents several channel scales as one. Getters report the first scale's value, and setters
 * write the same value to every scale. IsHelpLineAvailable is the exception: it is true when any
 * scale has a help line. Equality, hashing and Transfer defer to the first scale alone. Clone
 * clones each scale and wraps the results in a new combined instance. Every member that reads
 * `_scales[0]` needs at least one scale to be present.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
    using System;
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;

    /// <summary>
    /// Implements <see cref="IChannelScale"/>. Groups multiple instances into a single instance.
    /// </summary>
    internal class CombinedChannelScale : IChannelScale
    {
        #region Fields
        /// <summary>
        /// Holds the wrapped scales. Index 0 is the one whose values are reported. On an empty
        /// list, every getter that indexes `_scales[0]` throws ArgumentOutOfRangeException.
        /// </summary>
        private readonly List<IChannelScale> _scales;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="CombinedChannelScale"/>.
        /// </summary>
        /// <param name="scales">The collection of scale instances.</param>
        public CombinedChannelScale(IEnumerable<IChannelScale> scales)
        {
            _scales = scales.ToList();
        }
        #endregion

        #region IChannelScale Members
        public string MeasurementUnit
        {
            get
            {
                // Only the first scale is read. If the scales disagree, for example "bar" and
                // "psi", the getter returns "bar" until the setter runs.
                return _scales[0].MeasurementUnit;
            }

            set
            {
                // Setting a value writes it to every wrapped scale, so the scales agree again
                // afterwards. For example, assigning "psi" makes both scales report "psi".
                _scales.ForEach(s => s.MeasurementUnit = value);
            }
        }

        public bool ScaleYAxisToMaxValue
        {
            get
            {
                return _scales[0].ScaleYAxisToMaxValue;
            }

            set
            {
                _scales.ForEach(s => s.ScaleYAxisToMaxValue = value);
            }
        }

        public bool LogarithmicScale
        {
            get
            {
                return _scales[0].LogarithmicScale;
            }

            set
            {
                _scales.ForEach(s => s.LogarithmicScale = value);
            }
        }

        public bool ScaleInverted
        {
            get
            {
                return _scales[0].ScaleInverted;
            }

            set
            {
                _scales.ForEach(s => s.ScaleInverted = value);
            }
        }

        public bool AutoScale
        {
            get
            {
                return _scales[0].AutoScale;
            }

            set
            {
                _scales.ForEach(s => s.AutoScale = value);
            }
        }

        public double Minimum
        {
            get
            {
                // Reads the first scale only. With Minimum values 0 and 10, this returns 0. After
                // Minimum = 5, both scales hold 5.
                return _scales[0].Minimum;
            }

            set
            {
                _scales.ForEach(s => s.Minimum = value);
            }
        }

        public double Maximum
        {
            get
            {
                return _scales[0].Maximum;
            }

            set
            {
                _scales.ForEach(s => s.Maximum = value);
            }
        }

        public bool ScaleSpacingAutomaticGeneration
        {
            get
            {
                return _scales[0].ScaleSpacingAutomaticGeneration;
            }

            set
            {
                _scales.ForEach(s => s.ScaleSpacingAutomaticGeneration = value);
            }
        }

        public double ScaleSpacing
        {
            get
            {
                return _scales[0].ScaleSpacing;
            }

            set
            {
                _scales.ForEach(s => s.ScaleSpacing = value);
            }
        }

        public YAxisType YAxisType
        {
            get
            {
                return _scales[0].YAxisType;
            }

            set
            {
                _scales.ForEach(s => s.YAxisType = value);
            }
        }

        public bool IsHelpLineAvailable
        {
            get
            {
                // Unlike the other getters, this checks every scale. With flags false and true, it
                // returns true, even though IsHelpLineOneAvailable and the other per-line flags
                // report only the first scale.
                return _scales.Any(s => s.IsHelpLineAvailable);
            }
        }

        public bool IsHelpLineOneAvailable
        {
            get
            {
                return _scales[0].IsHelpLineOneAvailable;
            }

            set
            {
                _scales.ForEach(s => s.IsHelpLineOneAvailable = value);
            }
        }

        public double HelpLineOne
        {
            get
            {
                return _scales[0].HelpLineOne;
            }

            set
            {
                _scales.ForEach(s => s.HelpLineOne = value);
            }
        }

        public bool IsHelpLineTwoAvailable
        {
            get
            {
                return _scales[0].IsHelpLineTwoAvailable;
            }

            set
            {
                _scales.ForEach(s => s.IsHelpLineTwoAvailable = value);
            }
        }

        public double HelpLineTwo
        {
            get
            {
                return _scales[0].HelpLineTwo;
            }

            set
            {
                _scales.ForEach(s => s.HelpLineTwo = value);
            }
        }

        public bool IsHelpLineThreeAvailable
        {
            get
            {
                return _scales[0].IsHelpLineThreeAvailable;
            }

            set
            {
                _scales.ForEach(s => s.IsHelpLineThreeAvailable = value);
            }
        }

        public double HelpLineThree
        {
            get
            {
                return _scales[0].HelpLineThree;
            }

            set
            {
                _scales.ForEach(s => s.HelpLineThree = value);
            }
        }

        public string UniqueKey
        {
            get
            {
                // Read-only. The key of the first scale stands for the whole group.
                return _scales[0].UniqueKey;
            }
        }

        public ChannelDataType ChannelDataType
        {
            get
            {
                // Read-only here. FixChannelDataType is the way to change it, and it acts on every
                // scale.
                return _scales[0].ChannelDataType;
            }
        }

        public bool IsExponentialYAxisLabelAllowed
        {
            get
            {
                return _scales[0].IsExponentialYAxisLabelAllowed;
            }

            set
            {
                _scales.ForEach(s => s.IsExponentialYAxisLabelAllowed = value);
            }
        }

        public byte DecimalPlaces
        {
            get
            {
                return _scales[0].DecimalPlaces;
            }

            set
            {
                _scales.ForEach(s => s.DecimalPlaces = value);
            }
        }

        public GridLayout GridLayout
        {
            get
            {
                return _scales[0].GridLayout;
            }

            set
            {
                _scales.ForEach(s => s.GridLayout = value);
            }
        }

        public double CustomGridInterval
        {
            get
            {
                return _scales[0].CustomGridInterval;
            }

            set
            {
                _scales.ForEach(s => s.CustomGridInterval = value);
            }
        }

        public void FixChannelDataType(ChannelDataType dataType)
        {
            // The data type is fixed on each wrapped scale, so the value read from `_scales[0]`
            // matches it afterwards.
            _scales.ForEach(s => s.FixChannelDataType(dataType));
        }
        #endregion

        #region IChannelScale Clone
        public object Clone()
        {
            // Each scale must implement ICloneable. A scale that does not causes an
            // InvalidCastException when the clones are enumerated.
            var clonedScales = _scales.Select(s => (IChannelScale)((ICloneable)s).Clone());

            // The clones go into a new combined instance, so changes to the copy leave the
            // original scales untouched.
            return new CombinedChannelScale(clonedScales);
        }
        #endregion

        #region IEquatable<IChannelScale> Members
        public bool Equals(IChannelScale other)
        {
            // Equality is that of the first scale alone, which must implement
            // IEquatable<IChannelScale>. The other scales play no part.
            return ((IEquatable<IChannelScale>)_scales[0]).Equals(other);
        }
        #endregion

        #region IEquatable<IChannelScale>
        public override int GetHashCode()
        {
            // Hashes the first scale only, the same scale that Equals uses.
            return _scales[0].GetHashCode();
        }
        #endregion

        #region ITransferable<IChannelScale> Members
        /// <summary>
        /// Only the first scale's Transfer runs, and the other wrapped scales are not involved.
        /// </summary>
        public void Transfer(IChannelScale input)
        {
            ((ITransferable<IChannelScale>)_scales[0]).Transfer(input);
        }
        #endregion
    }
}
