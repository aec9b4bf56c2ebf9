using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using GalraVia.Business.DataExchange.JsonConverters;
using System.Net;
using Newtonsoft.Json;
using NLog;
using System.Net.Http.Formatting;
using GalraVia.Models;

namespace GalraVia.Business.DataExchange
{
    public class WebClient
    {
        private string _baseEndpoint;
        private static HttpClient _client;
        private static HttpClientHandler _handler;

        public WebClient(string baseEndpoint)
        {
            _baseEndpoint = baseEndpoint;
            if (_client == null)
            {
                _handler = new HttpClientHandler();
                _handler.ServerCertificateCustomValidationCallback += CertificateValidationCallBack;
                _handler.UseProxy = false;
                _handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                _client = HttpClientFactory.Create(_handler);
                _client.DefaultRequestHeaders.Add("Accept", "*/*");
                _client.DefaultRequestHeaders.Add("Accept-Encoding", "gzip, deflate");
                _client.DefaultRequestHeaders.Add("Connection", "keep-alive");
            }
        }

        /// <summary>
        /// Performs a HTTP-Reqeust
        /// </summary>
        /// <typeparam name="TRequest">Type of the request-object</typeparam>
        /// <typeparam name="TResult">Type of the result</typeparam>
        /// <param name="endpoint">Endpoint which should be addressed</param>
        /// <param name="value">Value to pass</param>
        /// <param name="timeout">Timespan of the timeout</param>
        /// <returns>Task of result</returns>
        private async Task<TResult> HttpRequest<TRequest, TResult>(string endpoint, TRequest value, TimeSpan timeout)
        {
            TResult returnResult = default(TResult);

            var url = _baseEndpoint + endpoint;
            try
            {
                ILogger logger = LogManager.GetCurrentClassLogger();
                logger.Info(string.Format("Start to get Response-EndPoint:{0}",url));

                using (var response = await _client.PostAsync(url, new ObjectContent(typeof(TRequest), value, new JsonMediaTypeFormatter()))
                        .ConfigureAwait(continueOnCapturedContext: false))
                {
                    logger.Info(string.Format("Respone finished Code:{0} , Message{1}", response.StatusCode, response.RequestMessage));
                    logger.Info("start reading string async");
                    using (var responseContent = response.Content)
                    {
                        string serializedContent = await responseContent.ReadAsStringAsync();
                        // only the newest version info response is written to the log in full
                        if (endpoint =="GetNewestVersionInfo")
                        {
                            logger.Info(string.Format("Reading finished, String{0}", serializedContent));
                        }
                        else
                        {
                            logger.Info(string.Format("Reading finished"));
                        }
                        logger.Info("start deserializing");

                        returnResult = JsonConvert.DeserializeObject<TResult>(serializedContent, new CustomVersionConverter());
                        logger.Info(string.Format("deserializing finished"));
                    }
                }

            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex, string.Format("Request failed, EndPoint:{0}", url));
            }

            return returnResult;
        }

        /// <summary>
        /// Downloads the requested firmware file
        /// </summary>
        /// <param name="timeout">Timespan of the timeout</param>
        /// <param name="selectedFirmware">Object of the selected firmware</param>
        /// <returns>Task of byte[]</returns>
        internal byte[] DownloadFirmwareFile(TimeSpan timeout, IOLinkFirmwareVersion selectedFirmware)
        {
            Task<byte[]> result = HttpRequest<object, byte[]>("GetIOLinkFirmware", selectedFirmware, timeout);
            return result.Result;
        }

        /// <summary>
        /// ValidationCallBack. Check if given certificate was valid otherwise return false
        /// </summary>
        private static bool CertificateValidationCallBack(
            object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // If the certificate is a valid, signed certificate, return true.
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                return true;
            }

            // Else, if there are errors while checking the revocation list(Issuer not available).
            if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (System.Security.Cryptography.X509Certificates.X509ChainStatus status in chain.ChainStatus)
                    {
                        if ((certificate.Subject == certificate.Issuer) &&
                           (status.Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.UntrustedRoot))
                        {
                            // Self-signed certificates with an untrusted root are invalid.
                            return false;
                        }
                        else
                        {
                            if (status.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError)
                            {
                                // If there are any other errors in the certificate chain, the certificate is invalid,
                                // so the method returns false.
                                return false;
                            }
                        }
                    }
                }

                // When processing reaches this line, the chain reported errors without usable details,
                // so the certificate is rejected.
                return false;
            }
            // If there are any other errors, the certificate is invalid,
            // so the method returns false.
            return false;
        }


        /// <summary>
        /// Requests the new version info
        /// </summary>
        /// <param name="sysSettingsGalraViaId">Id of the current system settings</param>
        /// <param name="installedVersion">Current installed Version</param>
        /// <param name="timeout">Timespan of the timeout</param>
        /// <returns></returns>
        public WebAPIResponseVersionInfo GetVersionInfo(Guid sysSettingsGalraViaId, Version installedVersion, TimeSpan timeout)
        {
            WebAPIRequestVersion version = new WebAPIRequestVersion
            {
                Id = sysSettingsGalraViaId,
                CurrentVersion = installedVersion
            };

            Task<WebAPIResponseVersionInfo> result = HttpRequest<WebAPIRequestVersion, WebAPIResponseVersionInfo>("GetVersionInfo", version, timeout);
            return result.Result;
        }

        /// <summary>
        /// Gets the available IOLink-Versions from the Site
        /// </summary>
        /// <param name="timeout">Timespan of the timeout</param>
        /// <returns>List of IOLinkFirmwareVersion</returns>
        public List<IOLinkFirmwareVersion> GetIOLinkVersions(TimeSpan timeout)
        {
            Task<List<IOLinkFirmwareVersion>> result = HttpRequest<object, List<IOLinkFirmwareVersion>>("GetIOLinkVersions", null, timeout);
            return result.Result;
        }
    }
}
