using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// .NET Framework 4.8 does not define this type, so it is declared here for the C# compiler's
    /// nullable annotations. Keeping it internal avoids clashes with other assemblies' copies.
    /// </summary>
    [AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Property |
    AttributeTargets.Field |
    AttributeTargets.Event |
    AttributeTargets.Parameter |
    AttributeTargets.ReturnValue |
    AttributeTargets.GenericParameter,
    AllowMultiple = false,
    Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        // Storage for the byte array passed to the attributes constructor.
        public readonly byte[] NullableFlags;

        // Store passed byte array into field.
        public NullableAttribute(byte c)
        {
            // The single-byte form applies one nullability flag to the whole annotated type.
            NullableFlags = new byte[] { c };
        }

        // Store passed byte array into field.
        public NullableAttribute(byte[] c)
        {
            NullableFlags = c;
        }
    }
}
