using System.Net.Http;

namespace TelreRen.Mobile.Forms
{
    public interface IHttpClientHandlerFactory
    {
        /// <summary>
        /// Soll einen HttpClientHandler von der jeweiligen Plattform besorgen
        /// *müssen* seine -
        ///     CheckCertificateRevocationList
        ///     ServerCertificateCustomValidationCallback
        /// nullen.
        /// </summary>
        HttpClientHandler GetHttpClientHandler();
    }
}
