/*
 * Signs an XmlDocument in place with an enveloped XML signature whose private key operation
 * happens elsewhere. SignDocument prepares an asynchronous signing state, serializes it into a
 * PendingRequest registered in PendingRequestRegistry, and waits up to 30 seconds for another
 * party to complete that request. It then reads the signing certificate from the reply, finishes
 * the signature, and replaces the caller's document content with the signed result. The
 * ICfeDocument properties expose data from that signing certificate (subject, issuer, serial
 * number, validity dates), so most of them throw InvalidOperationException until a signing has
 * succeeded. Status and Series return identifiers generated in the constructor.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using SBDC;
using SBDCPKIConstants;
using SBDCXMLEnc;
using SBUtils;
using SBX509;
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;
using SBXMLTransform;
using BelreVex.Cfe.Common.Utils;
using Trx.Logging;

namespace Reports
{

  internal class XmlSignatureHandler : ICfeDocument, IDisposable
  {

    private TElX509Certificate mSigningCertificate = null;
    private X509Certificate2 mSigningCertificate_Cap = null;
    private readonly string mReferenceId;
    private readonly string mSigningCertificate_Dn;
    private bool mClosed = false;

    /// <summary>
    /// Each instance gets its own GUID reference id and a DN made of a constant prefix plus a
    /// second GUID.
    /// </summary>
    internal XmlSignatureHandler()
    {
      mReferenceId = System.Guid.NewGuid().ToString();
      mSigningCertificate_Dn = UcfeTimbrado_DcConstants.DC_SIGN_CLIENT_APP_NAME_CN_VALUE + System.Guid.NewGuid().ToString();
    }

    public bool IsValid
    {
      get
      {
        return mClosed;
      }
    }

    /// <summary>
    /// Number, IssuerRut and ReceiverRut all go through SigningCertificate_Cap, so they throw until
    /// a certificate has been loaded.
    /// </summary>
    public string Number
    {
      get
      {
        return SigningCertificate_Cap.Subject;
      }
    }

    public string IssuerRut
    {
      get
      {
        return SigningCertificate_Cap.Issuer;
      }
    }

    public string ReceiverRut
    {
      get
      {
        return SigningCertificate_Cap.SerialNumber;
      }
    }

    /// <summary>
    /// IssueDate and SignatureDate return the start and end of the signing certificate's validity
    /// period.
    /// </summary>
    public DateTime IssueDate
    {
      get
      {
        if (!(mSigningCertificate != null)) throw new InvalidOperationException();
        return mSigningCertificate.ValidFrom;
      }
    }

    public DateTime SignatureDate
    {
      get
      {
        if (!(mSigningCertificate != null)) throw new InvalidOperationException();
        return mSigningCertificate.ValidTo;
      }
    }

    public bool IsSigned
    {
      get
      {
        return false;
      }
    }

    public string Status
    {
      get
      {
        return mSigningCertificate_Dn;
      }
    }

    public string Series
    {
      get
      {
        return mReferenceId;
      }
    }

    /// <summary>
    /// Converts the certificate to X509Certificate2 on the first access and returns the cached
    /// object afterwards. The cache is never reset.
    /// </summary>
    private X509Certificate2 SigningCertificate_Cap
    {
      get
      {
        if (mSigningCertificate_Cap != null) return mSigningCertificate_Cap;
        mSigningCertificate_Cap = new X509Certificate2(GetContentBytes());
        return mSigningCertificate_Cap;
      }
    }

    public byte[] GetContentBytes()
    {
      if (!(mSigningCertificate != null)) throw new InvalidOperationException();
      MemoryStream stream_L = new MemoryStream();
      // The bytes are whatever SaveToStream writes; SigningCertificate_Cap parses them with the
      // X509Certificate2 constructor.
      mSigningCertificate.SaveToStream(stream_L);
      return stream_L.ToArray();
    }

    public void SignDocument(XmlDocument xml, bool useX509NameCanon, LogUnit lu)
    {

      LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Starting...");

      // Create signer object and set initial properties
      TElXMLSigner signer = new TElXMLSigner();

      TElDCAsyncState async = null;

      // Create key information object
      TElXMLKeyInfoX509Data certificate = new TElXMLKeyInfoX509Data(true);

      try
      {

        signer.SignatureType = 4;
        signer.CanonicalizationMethod = 1;
        signer.SignatureMethodType = 0;
        signer.IncludeKey = true;
        signer.SignatureCompliance = 0;
        signer.SignatureMethod = 2;

        // Convert Xml contents to a byte array

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Preparing for conversion of XmlDocument to MemoryStream...");

        var xmlDoc = new MemoryStream();
        // UTF8Encoding(false) writes no byte order mark before the XML that the library then
        // loads.
        var xmlWriterSettings = new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false) };

        using (XmlWriter xmlWriter = XmlWriter.Create(xmlDoc, xmlWriterSettings))
        {
          xml.Save(xmlWriter);
        }

        // Rewinds the stream; without this the load would start at the end and read nothing.
        xmlDoc.Position = 0L;

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Preparing XmlDocument from MemoryStream (C14N)...");

        TElXMLDOMDocument doc = new TElXMLDOMDocument();
        doc.LoadFromStream(xmlDoc, string.Empty, true);

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Adding reference...");

        // Add reference
        TElXMLReference reference = new TElXMLReference()
        {
          DigestMethod = 1,
          URINode = doc.DocumentElement,
          URI = string.Empty

        };

        // The enveloped transform leaves the signature out of the digest, because the signature is
        // placed inside the document element it signs. The empty URI refers to the whole document.
        reference.TransformChain.Add(new TElXMLEnvelopedSignatureTransform());

        signer.References.Add(reference);

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Preparing for signer.UpdateReferencesDigest() and signer.GenerateSignatureAsync()...");

        // Digests are computed before the asynchronous signing starts, so the state sent out
        // already contains them.
        signer.UpdateReferencesDigest();
        signer.GenerateSignatureAsync();

        SBXMLCore.TElXMLDOMNode node = doc.DocumentElement;

        // The state returned here holds the data to be signed remotely. It is serialized and
        // disposed at once, and set to null so the finally block does not dispose it again.
        async = signer.InitiateAsyncSign(ref node);

        // Get data from DC
        MemoryStream stream = new MemoryStream();
        async.SaveToStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
        async.Dispose(); async = null;

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Preparing part2 for DistributedPkiConnector.GetInstance().GetSigningCertData...");

        var registry = PendingRequestRegistry.GetInstance();
        // The id is a fresh GUID. Something else must call CompleteRequest with this id within
        // 30000 ms.
        var request = new PendingRequest(System.Guid.NewGuid().ToString(), stream.ToArray(), 30000);
        registry.Register(request);

        if (!request.WaitForResponse())
        {
          // After a timeout the entry is removed, so a late completion finds nothing and returns
          // false.
          registry.RemoveRequest(request.RequestId);
          throw new ApplicationException("PkiDcClient:smethod_1: Failed to retrieve signing certificate");
        }

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Preparing part3 for DistributedPkiConnector.GetInstance().GetSigningCertData...");

        stream = new MemoryStream(request.ResponseData);

        async = new TElDCAsyncState();
        async.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());

        // The reply must contain an operation response message. Its KeysRDN holds the signing
        // certificate under the signing-certificate OID.
        TElDCBaseMessage message = async.FindMessageByType(TElDCOperationResponseMessage.MetaClass.Instance);
        if (message != null)
        {
          byte[] bufCert = ((TElDCOperationResponseMessage)message).KeysRDN.GetFirstValueByOID(SBDCPKIConstants.__Global.SB_OID_DC_SIGNING_CERTIFICATE);

          LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Preparing part4 for DistributedPkiConnector.GetInstance().GetSigningCertData...");

          mSigningCertificate = new TElX509Certificate();
          // A return value of 0 is treated as a successful load; any other value raises the error
          // below.
          if (mSigningCertificate.LoadFromBufferAuto(bufCert, 0, bufCert.Length, string.Empty) == 0)
          {
            certificate.Certificate = mSigningCertificate;
            certificate.IncludeKeyValue = false;
            // The data parameters included in the key info depend on useX509NameCanon: 1 when
            // false, 8 when true.
            certificate.IncludeDataParams = !useX509NameCanon ? (short)1 : (short)8;
            signer.KeyData = certificate;
          }
          else
            throw new InvalidOperationException("PkiDcClient:smethod_1: Error al cargar certificado para firmar desde memory stream");
        }
        else
          throw new InvalidOperationException("PkiDcClient:smethod_1: Error, no se obtuvo respuesta del PKI Over DC server");

        // Uses the reply state to insert the finished signature into doc.
        signer.CompleteAsyncSign(doc, async);

        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Escribiendo documento en el caller...");

        // Load signed document over Xml. 
        xmlDoc = new MemoryStream();
        // The signed document is saved as UTF-8 and reloaded into the caller's XmlDocument,
        // replacing its earlier content. mSigningCertificate is kept so the properties can read
        // it.
        doc.SaveToStream(xmlDoc, 0, "UTF-8");
        xmlDoc.Position = 0L;
        LogUtils.AddToLu(lu, "PkiDcClient:smethod_1: Cargando documento con la firma en el caller...");
        xml.Load(xmlDoc);

      }
      finally
      {
        // Disposes the signer, the key info, and any async state still held: the reply state, or
        // the first state if an exception came before it was disposed.
        signer.Dispose();
        certificate.Dispose();
        if (async != null)
          async.Dispose();
      }
    }

    /// <summary>
    /// Only sets the flag that IsValid returns; the certificate objects are not released.
    /// </summary>
    public void Dispose()
    {
      mClosed = true;
    }
  }
}
