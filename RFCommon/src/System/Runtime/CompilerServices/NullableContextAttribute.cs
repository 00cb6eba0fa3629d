using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declared locally for the same reason as NullableAttribute. Flag sets the default nullability
    /// for members that carry no NullableAttribute of their own.
    /// </summary>
    [AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Struct |
    AttributeTargets.Method |
    AttributeTargets.Interface |
    AttributeTargets.Delegate,
    AllowMultiple = false,
    Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        // Used by the compiler to determine the source-generated default nullability of a reference.
        public readonly byte Flag;

        // Store 'c' in public field, 'Flag'.
        public NullableContextAttribute(byte c)
        {
            Flag = c;
        }
    }
}
