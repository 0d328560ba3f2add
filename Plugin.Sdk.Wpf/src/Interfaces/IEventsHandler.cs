using System;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// A handler of the host's events; disposing it ends its subscriptions.
    /// </summary>
    public interface IEventsHandler : IDisposable
    {
    }
}
