/*
 * Defines internal nullable-context, nullable and ref-safety attributes in
 * System.Runtime.CompilerServices. Each one stores only the value given to its constructor, and
 * none may be applied more than once or inherited.
 */
#pragma warning disable 1591

namespace System.Runtime.CompilerServices
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Holds the single byte passed to the constructor, unchanged.
        /// </summary>
        public readonly byte Flag;

        public NullableContextAttribute(byte flag) => Flag = flag;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// A single byte is wrapped in a one-element array, so both constructors fill NullableFlags
        /// the same way.
        /// </summary>
        public NullableAttribute(byte first) => NullableFlags = new[] { first };

        /// <summary>
        /// The array is stored as passed.
        /// </summary>
        public NullableAttribute(byte[] first) => NullableFlags = first;
    }

    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Stores the integer given to the constructor.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version) => Version = version;
    }
}
