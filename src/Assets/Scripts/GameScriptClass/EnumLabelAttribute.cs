/*
 * Attribute for fields and properties that holds a label string and an int array order1, which
 * stays empty unless ints are passed to the second constructor.
 */
using System;
using UnityEngine;

namespace Devildom
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EnumLabelAttribute : PropertyAttribute
    {
        public string label;
        public int[] order1 = new int[0];
        public EnumLabelAttribute(string label)
        {
            this.label = label;
        }

        public EnumLabelAttribute(string label, params int[] order)
        {
            this.label = label;
            order1 = order;
        }
    }
}
