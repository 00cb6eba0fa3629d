/*
 * Declares an empty internal sealed attribute in Microsoft.CodeAnalysis.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute { }
}
