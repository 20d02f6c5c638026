using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace vSphereDataCollector {
    /// <summary>
    /// Trusts the first server certificate it is shown, whatever its validation problem code, and
    /// remembers it by its hash; any other certificate is accepted only when the code is 0.
    /// </summary>
    public class TrustOneCertPolicy : ICertificatePolicy {
        private string trustedCertHash;

        public TrustOneCertPolicy() {}

        public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem) {
            if (trustedCertHash == null) {
                trustedCertHash = cert.GetCertHashString();
            }
            return problem == 0 || cert.GetCertHashString() == trustedCertHash;
        }
    }
}
