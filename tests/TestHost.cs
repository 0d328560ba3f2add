using System;
using System.IO;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Tests
{
    /// <summary>
    /// The host's configs directory in a new temporary folder.
    /// </summary>
    public sealed class TestIntegrationService : IPluginIntegrationService, IDisposable
    {
        public string Directory { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TestIntegrationService()
        {
            System.IO.Directory.CreateDirectory(Directory);
        }

        public string GetConfigsDirectoryPath() => Directory;

        public void Dispose() => System.IO.Directory.Delete(Directory, true);
    }

    public static class TestLogger
    {
        public static ILogger Create() => new LoggerConfiguration().CreateLogger();
    }

    public static class TestCache
    {
        /// <summary>
        /// A cache of its own: CachingService() would share one static cache between the tests.
        /// </summary>
        public static IAppCache Create() => new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions())));
    }
}
