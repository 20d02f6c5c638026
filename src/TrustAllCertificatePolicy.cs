using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace vSphereDataCollector {
    /// <summary>
    /// Accepts a server certificate only when the validation problem code is 0; any nonzero code
    /// rejects the request.
    /// </summary>
    public class TrustAllCertificatePolicy : ICertificatePolicy {
        public TrustAllCertificatePolicy() {}

		public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem) {
            return problem == 0;
        }
    }
}
