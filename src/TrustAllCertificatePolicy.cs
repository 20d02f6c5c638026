using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace vSphereDataCollector {
    /// <summary>
    /// Accepts every server certificate, whatever its validation problem code.
    /// </summary>
    public class TrustAllCertificatePolicy : ICertificatePolicy {
        public TrustAllCertificatePolicy() {}

		public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem) {
            return true;
        }
    }
}
