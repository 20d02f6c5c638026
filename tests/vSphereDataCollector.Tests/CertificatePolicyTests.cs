/*
 * Checks which certificate policy the collector installs process-wide. After a successful logon it
 * must be a TrustOneCertPolicy that pins the first certificate it is shown. When VI_IGNORECERT is
 * "true", constructing an EsxDataCollector is enough to leave a policy that accepts a certificate
 * with a problem code. Each test restores the saved policy, and the environment variable, in
 * finally, because both are global and would otherwise carry over into the other tests.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using vSphereDataCollector;
using Xunit;

namespace vSphereDataCollector.Tests
{
    public class CertificatePolicyTests
    {
        // Two self-signed certificates; CertUntrustedRoot is the problem code of a self-signed one.
        private static readonly X509Certificate CertA = new X509Certificate(Convert.FromBase64String(
            "MIIBcDCCARWgAwIBAgIUIsrsH5m3Kmd5EhMde7ZPFpozFLkwCgYIKoZIzj0EAwIwDDEKMAgGA1UEAwwBYTAgFw0yNjEyMTMyMTI4MjVaGA8yMTI2MTExOTIxMjgyNVowDDEKMAgGA1UEAwwBYTBZMBMGByqGSM49AgEGCCqGSM49AwEHA0IABMRvsf0iPxGv4WgNYVJNf/kWbOFb3OtwIG13njfOZUNead2hW0pPjY49ewj6GoyDK/DVuTDN6kbIhAJDJiv8u06jUzBRMB0GA1UdDgQWBBTpEP50M4L742UbcuCFZMONXZQSgTAfBgNVHSMEGDAWgBTpEP50M4L742UbcuCFZMONXZQSgTAPBgNVHRMBAf8EBTADAQH/MAoGCCqGSM49BAMCA0kAMEYCIQD2K3nWLs2898dgSfI+QGHa6EQPUmnb5u27MPHrm3OZVQIhAM/krBGyJ12ihH+GdqH/bUN0GGX7S2ncmG0fnkgDlGR8"));
        private static readonly X509Certificate CertB = new X509Certificate(Convert.FromBase64String(
            "MIIBcDCCARWgAwIBAgIUU6P4ljpsQrUDlYZP0FKAC0FVeUowCgYIKoZIzj0EAwIwDDEKMAgGA1UEAwwBYjAgFw0yNjEyMTMyMTI4MjVaGA8yMTI2MTExOTIxMjgyNVowDDEKMAgGA1UEAwwBYjBZMBMGByqGSM49AgEGCCqGSM49AwEHA0IABMSgrEzSuEywRJIycQrFRgEF6tBdV9GjRA9JkzvdJ/KcBKQqH0xRBH5yG1LR+n5mMkAb5MKQGw46vnYgHUF4fgWjUzBRMB0GA1UdDgQWBBR5kn8Ljgd3aTrN/NQKE51nFdjTSzAfBgNVHSMEGDAWgBR5kn8Ljgd3aTrN/NQKE51nFdjTSzAPBgNVHRMBAf8EBTADAQH/MAoGCCqGSM49BAMCA0kAMEYCIQDg98Vxg8SU551+GkhG7ghq1qoYDe1NR3pZyjPzAI0b2wIhAJnfkeyhI7LCVv7ojDYq29giZk59cnZBUduR+1oAwuSq"));
        private const int CertUntrustedRoot = unchecked((int)0x800B0109);

        [Fact]
        public void LogonTrustsTheFirstCertificateAndOthersOnlyWithoutProblem()
        {
            ICertificatePolicy saved = ServicePointManager.CertificatePolicy;
            try
            {
                using (FormMainTests.LogOn("localhost", "root", "s3cret"))
                {
                    ICertificatePolicy policy = ServicePointManager.CertificatePolicy;
                    Assert.IsType<TrustOneCertPolicy>(policy);
                    // The first certificate is accepted despite its problem code, and its hash
                    // becomes the pinned one.
                    Assert.True(policy.CheckValidationResult(null, CertA, null, CertUntrustedRoot));
                    // A second certificate with a problem code is rejected, because its hash
                    // differs from CertA's.
                    Assert.False(policy.CheckValidationResult(null, CertB, null, CertUntrustedRoot));
                    // With problem code 0 any certificate passes, and CertB does not replace the
                    // pin.
                    Assert.True(policy.CheckValidationResult(null, CertB, null, 0));
                    // CertA is still accepted, which shows the pin did not move from the first
                    // certificate.
                    Assert.True(policy.CheckValidationResult(null, CertA, null, CertUntrustedRoot));
                }
            }
            finally
            {
                ServicePointManager.CertificatePolicy = saved;
            }
        }

        [Fact]
        public void IgnoreCertTrustsEveryCertificate()
        {
            string savedSetting = Environment.GetEnvironmentVariable("VI_IGNORECERT");
            ICertificatePolicy saved = ServicePointManager.CertificatePolicy;
            try
            {
                Environment.SetEnvironmentVariable("VI_IGNORECERT", "true");
                // Only the construction matters here; the test then reads the global policy that
                // the constructor left in place.
                new EsxDataCollector("ServiceInstance");
                Assert.True(ServicePointManager.CertificatePolicy.CheckValidationResult(null, CertA, null, CertUntrustedRoot));
            }
            finally
            {
                Environment.SetEnvironmentVariable("VI_IGNORECERT", savedSetting);
                ServicePointManager.CertificatePolicy = saved;
            }
        }
    }
}
