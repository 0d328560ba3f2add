using Autofac;

namespace Plugin.App
{
    /// <summary>
    /// The plug-in's container, set by the start before anything is resolved from it.
    /// </summary>
    public static class PluginContext
    {
        public static IContainer Container { get; set; }
    }
}
