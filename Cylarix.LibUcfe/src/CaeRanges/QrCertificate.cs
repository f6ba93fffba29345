/*
 * Holds certificate content and issue time, fixed at construction, plus QR data and Base64
 * certificate strings that stay settable afterwards.
 */
using System;

namespace CaeRanges
{
    class QrCertificate
    {
        readonly string content;
        readonly DateTime issuedAt;

        public QrCertificate(string content, DateTime issuedAt)
        {
            this.content = content;
            this.issuedAt = issuedAt;
        }
        public string Content => content;

        public DateTime IssuedAt => issuedAt;
        /// <summary>
        /// Hidden in debugger variable windows, so these values appear there only through the
        /// QrData and CertificateBase64 properties.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string qrData;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string certificateBase64;
        public string QrData { get => qrData; set => qrData = value; }
        public string CertificateBase64 { get => certificateBase64; set => certificateBase64 = value; }
    }
}
