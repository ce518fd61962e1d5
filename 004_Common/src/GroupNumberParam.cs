/*
 * Attribute that can be put once on a property and holds a list of integers built from its
 * constructor arguments.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Diagramer.Common
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class GroupNumberParam : Attribute
    {
        public GroupNumberParam(params int[] values)
        {
            this.Values = new List<int>(values);
        }

        public List<int> Values { get; set; }
    }

}
