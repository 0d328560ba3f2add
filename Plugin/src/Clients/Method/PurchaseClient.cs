using System;
using System.Net;
using Clients.Method.Interfaces;
using Clients.Method.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Clients.Method
{
    /// <summary>
    /// The Method service's client, for the configuration it is created with.
    /// </summary>
    public class PurchaseClient : IPurchaseClient
    {
        private readonly MethodConfig _configuration;

        public PurchaseClient(MethodConfig configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Asks the service at Server for a short pay link; null when it refuses, isn't there,
        /// answers with no JSON, or Server is no valid URL.
        /// </summary>
        public string GetShortLink()
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";

                    var answer = client.UploadString(new Uri(_configuration.Server.TrimEnd('/') + "/shortlink"),
                        JsonConvert.SerializeObject(new
                        {
                            sector = _configuration.Sector,
                            key = _configuration.Key,
                            mtdRef = _configuration.MtdRef,
                            lifePeriod = _configuration.LifePeriod,
                            currency = _configuration.Currency
                        }));

                    return (string) JObject.Parse(answer)["link"];
                }
            }
            catch (Exception e) when (e is WebException || e is UriFormatException || e is JsonReaderException)
            {
                return null;
            }
        }
    }
}
