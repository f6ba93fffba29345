/*
 * A plain holder for a user's stored WebAuthn credential fields, which carries none of the data
 * contract attributes the other entities use.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public class WebAuthnCredential
    {
        public string Username { get; set; }

        public string Descriptor { get; set; }

        public string DescriptorCredentialId { get; set; }

        public string PublicKey { get; set; }

        public int SignatureCounter { get; set; }
    }
}
