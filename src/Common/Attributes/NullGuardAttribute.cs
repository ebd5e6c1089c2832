using System;

namespace SmartAccessKey.Common.Attributes
{
    /// <summary>
    /// What a class's null guards check.
    /// </summary>
    [Flags]
    public enum ValidationFlags
    {
        None = 0,
        Arguments = 1
    }

    /// <summary>
    /// Marks a class whose members guard against null as the flags say.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NullGuardAttribute : Attribute
    {
        public NullGuardAttribute(ValidationFlags flags)
        {
            Flags = flags;
        }

        public ValidationFlags Flags { get; }
    }
}
