/*
 * Declares an empty internal marker attribute, with missing-XML-comment warnings turned off.
 */
#pragma warning disable 1591


namespace Microsoft.CodeAnalysis
{
    using System;

    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
