/*
 * Singly linked list node that pairs an ICfeDocument with the next node.
 */
using System.Security.Cryptography.X509Certificates;

namespace Reports
{
  internal class CertificateHandlerNode
  {
    public ICfeDocument CertificateHandler { get; set; }

    public CertificateHandlerNode Next { get; set; }
  }
}
