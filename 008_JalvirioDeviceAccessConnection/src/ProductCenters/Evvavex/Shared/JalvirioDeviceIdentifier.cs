/*
 * Classifies a device by the leading letters of the program name it stores. GetIdentity runs the
 * prefix predicates below in a fixed order and returns the identity of the first one that matches,
 * or Unknown. Each predicate treats null or empty input as no match and compares with the
 * invariant culture. Only the three-letter GL prefixes and the ELU and ELA prefixes ignore case;
 * the two-letter prefixes and ELC must match exactly as written, in upper case.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared
{
    /// <summary>
    /// Provides methods that determine the device type from the name stored in the device.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class JalvirioDeviceIdentifier
    {
        /// <summary>
        /// Stops at the first predicate that returns true, so the order of the checks decides the
        /// result whenever two predicates accept the same name; for example "GLU123" fails the GM
        /// test and is reported as Memograph at the second check.
        /// </summary>
        internal static JalvirioDeviceIdentity GetIdentity(string programName)
        {
            if (string.IsNullOrEmpty(programName))
            {
                return JalvirioDeviceIdentity.Unknown;
            }

            if (IsMemographM(programName))
            {
                return JalvirioDeviceIdentity.MemographM;
            }

            if (IsMemograph(programName))
            {
                return JalvirioDeviceIdentity.Memograph;
            }

            if (IsMemographS(programName))
            {
                return JalvirioDeviceIdentity.MemographS;
            }

            if (IsEcographT(programName))
            {
                return JalvirioDeviceIdentity.EcographT;
            }

            if (IsEcographC(programName))
            {
                return JalvirioDeviceIdentity.EcographC;
            }

            if (IsEcographA(programName))
            {
                return JalvirioDeviceIdentity.EcographA;
            }

            if (IsEcograph(programName))
            {
                return JalvirioDeviceIdentity.Ecograph;
            }

            if (IsEngyCal(programName))
            {
                return JalvirioDeviceIdentity.EngyCal;
            }

            // This check and the next both accept names starting with "EN", so any such name stops
            // here.
            if (IsEcographT_RSG35(programName))
            {
                return JalvirioDeviceIdentity.EcographT_RSG35;
            }

            if (IsMemographM_RSG45(programName))
            {
                return JalvirioDeviceIdentity.MemographM_RSG45;
            }

            // Reached by names that no listed prefix matches, such as "XY1".
            return JalvirioDeviceIdentity.Unknown;
        }

        internal static bool IsEngyCal(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // The comparison is case-sensitive because the second argument is false, so "RS10"
            // matches and "rs10" does not.
            return (program.StartsWith("RS", false, CultureInfo.InvariantCulture) ||
                    program.StartsWith("RH", false, CultureInfo.InvariantCulture) ||
                    program.StartsWith("RA", false, CultureInfo.InvariantCulture));
        }

        internal static bool IsEcographT_RSG35(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            return program.StartsWith("EN", false, CultureInfo.InvariantCulture);
        }

        internal static bool IsMemographM_RSG45(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            return program.StartsWith("EN", false, CultureInfo.InvariantCulture);
        }


        internal static bool IsMemograph(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // The second argument is true, so case is ignored and "glu1" matches as well as
            // "GLU1"; the whole three-letter prefix must be present, so "GL" alone fails.
            return (program.StartsWith("GLU", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLC", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLD", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLE", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLB", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLM", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLL", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLK", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLH", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLG", true, CultureInfo.InvariantCulture));
        }

        internal static bool IsMemographS(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // GLZ, GLY and GLX appear in no other predicate, so their position in GetIdentity's
            // order does not change which identity these names get.
            return (program.StartsWith("GLZ", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLY", true, CultureInfo.InvariantCulture) ||
                    program.StartsWith("GLX", true, CultureInfo.InvariantCulture));
        }

        internal static bool IsMemographM(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // The comparison is case-sensitive, so "gm01" fails here and, matching no other
            // prefix, ends as Unknown.
            return program.StartsWith("GM", false, CultureInfo.InvariantCulture);
        }

        internal static bool IsEcograph(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // The comparison ignores case, so "elu7" matches.
            return (program.StartsWith("ELU", true, CultureInfo.InvariantCulture));
        }

        internal static bool IsEcographA(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // The comparison ignores case, so "ela7" matches.
            return (program.StartsWith("ELA", true, CultureInfo.InvariantCulture));
        }

        internal static bool IsEcographC(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // Unlike the ELA and ELU checks, this comparison is case-sensitive, so "elc5" fails
            // here and also fails both of those, which gives Unknown.
            return program.StartsWith("ELC", false, CultureInfo.InvariantCulture);
        }

        internal static bool IsEcographT(string program)
        {
            if (string.IsNullOrEmpty(program))
            {
                return false;
            }

            // The comparison is case-sensitive, so only an upper-case "ET" start matches.
            return program.StartsWith("ET", false, CultureInfo.InvariantCulture);
        }
    }
}
