using System;

namespace Plugin.Sdk.Attributes
{
    /// <summary>
    /// Marks a class that the plug-in's start creates as soon as the container is built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}
