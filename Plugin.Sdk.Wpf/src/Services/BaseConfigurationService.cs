using System;
using System.IO;
using System.Xml.Serialization;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk.Services
{
    /// <summary>
    /// A configuration kept as XML in the host's configs directory and cached once read.
    /// </summary>
    public abstract class BaseConfigurationService<T> where T : class
    {
        private readonly IPluginIntegrationService _integrationService;

        private readonly IAppCache _appCache;

        private readonly ILogger _logger;

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
            _logger = logger;
        }

        /// <summary>
        /// The file read when no configuration has been saved yet.
        /// </summary>
        protected abstract string BaseConfigFileName { get; }

        /// <summary>
        /// The file that Save writes.
        /// </summary>
        protected abstract string ConfigFileName { get; }

        /// <summary>
        /// The configuration used when neither file can be read.
        /// </summary>
        protected abstract T GetDefaultConfig();

        /// <summary>
        /// The cached configuration; on a miss the saved file, else the base file, else the default.
        /// </summary>
        public T Get()
        {
            return _appCache.GetOrAdd(ConfigFileName, () => Read(ConfigFileName) ?? Read(BaseConfigFileName) ?? GetDefaultConfig());
        }

        /// <summary>
        /// Writes the configuration, so the next Get returns it.
        /// </summary>
        public void Save(T config)
        {
            using (var stream = File.Create(GetPath(ConfigFileName)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, config);
            }

            _appCache.Add(ConfigFileName, config);
        }

        private T Read(string fileName)
        {
            var path = GetPath(fileName);

            if (!File.Exists(path))
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Не удалось прочитать файл настроек {Path}", path);

                return null;
            }
        }

        private string GetPath(string fileName)
        {
            return Path.Combine(_integrationService.GetConfigsDirectoryPath(), fileName);
        }
    }
}
