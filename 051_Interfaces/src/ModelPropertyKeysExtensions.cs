/*
 * Treats ModelPropertyKeys as a bit set. Add unions flags, and Has tests that every bit of a key
 * is present. ToEnumerable yields the single-bit members contained in a value.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Diagramer.Interfaces
{
    /// <summary>
    /// Set operations on the <see cref="ModelPropertyKeys"/> flags.
    /// </summary>
    public static class ModelPropertyKeysExtensions
    {
        public static ModelPropertyKeys Add(this ModelPropertyKeys keys, ModelPropertyKeys key)
        {
            return keys | key;
        }

        public static bool Has(this ModelPropertyKeys keys, ModelPropertyKeys key)
        {
            // None never counts as present, whatever keys holds, because the comparison
            // short-circuits before the mask test.
            return key != ModelPropertyKeys.None && (keys & key) == key;
        }

        /// <summary>Each single flag that is set.</summary>
        public static IEnumerable<ModelPropertyKeys> ToEnumerable(this ModelPropertyKeys keys)
        {
            foreach (ModelPropertyKeys key in Enum.GetValues(typeof(ModelPropertyKeys)))
            {
                var value = (long)key;
                // value & (value - 1) is zero only for powers of two, so members made of several
                // bits are skipped; for example 6 & 5 = 4, while 4 & 3 = 0.
                if (value != 0 && (value & (value - 1)) == 0 && (keys & key) == key)
                    yield return key;
            }
        }
    }
}
