/*
 * Installs an application-wide certificate validation callback when the component starts. The
 * callback accepts a server certificate only when the TLS handshake reported no policy errors.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

[AddComponentMenu("TordeRel/Workarounds/MonoHttpsWorkaround")]
public class MonoHttpsWorkaround : MonoBehaviour {
    /// <summary>
    /// Installs the certificate validation callback used for https requests.
    /// </summary>
    ///
    void Start () {
        ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
    }

    private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
        // A name mismatch, chain error or missing certificate returns false and fails the request.
        return sslPolicyErrors == SslPolicyErrors.None;
    }   
}
