// Data contracts of the POS interface service (http://geoitd.geocom.com.uy) that the proxy in
// IPOSInterfaceService.cs and POSInterfaceService.cs passes and returns; Reference.cs holds the
// others. Only the members that PosController sets or reads. Amounts travel as strings of cents.
using System.Runtime.Serialization;

namespace GestionCFE.POSInterfaceService {
    /// <summary>
    /// Every contract here uses this namespace. The serializer matches elements by name and
    /// namespace, so this string must equal the service's own. Members have no Order, so base-type
    /// members are written first, then each class's own members in alphabetical order.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PosRequest {
        /// <summary>
        /// A DataMember without a Name takes the property name as its element name, so renaming a
        /// property changes its element on the wire.
        /// </summary>
        [DataMember] public string PosID { get; set; }
        [DataMember] public string SystemId { get; set; }
        [DataMember] public string Branch { get; set; }
        [DataMember] public string ClientAppId { get; set; }
        [DataMember] public string UserId { get; set; }
        [DataMember] public string TransactionDateTimeyyyyMMddHHmmssSSS { get; set; }
    }

    /// <summary>
    /// A PurchaseRequest writes the six PosRequest members before its own because the base type
    /// comes first.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseRequest : PosRequest {
        [DataMember] public string Amount { get; set; }
        /// <summary>
        /// Quotas, Plan and TaxRefund are ints and NeedToReadCard is a bool, so an unset one is
        /// still sent, as 0 or false. An unset string is sent as a nil element.
        /// </summary>
        [DataMember] public int Quotas { get; set; }
        [DataMember] public int Plan { get; set; }
        [DataMember] public string Currency { get; set; }
        [DataMember] public int TaxRefund { get; set; }
        [DataMember] public string TaxableAmount { get; set; }
        [DataMember] public string InvoiceAmount { get; set; }
        [DataMember] public string IVAAmount { get; set; }
        [DataMember] public string InvoiceNumber { get; set; }
        [DataMember] public string TerminalGroup { get; set; }
        [DataMember] public bool NeedToReadCard { get; set; }
        [DataMember] public string PinpadInitQuestion { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class OfflinePurchaseRequest : PurchaseRequest {
        [DataMember] public string AuthorizationCode { get; set; }
        [DataMember] public string LastNCardDigits { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseRefundRequest : PurchaseRequest {
        [DataMember] public string TicketNumber { get; set; }
        [DataMember] public string OriginalTransactionDateyyMMdd { get; set; }
    }

    /// <summary>
    /// This class declares its own AuthorizationCode and LastNCardDigits because it derives from
    /// PurchaseRefundRequest, not OfflinePurchaseRequest. An instance of it therefore cannot be
    /// handled as an OfflinePurchaseRequest.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class OfflinePurchaseRefundRequest : PurchaseRefundRequest {
        [DataMember] public string AuthorizationCode { get; set; }
        [DataMember] public string LastNCardDigits { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseVoidRequest : PosRequest {
        [DataMember] public string TicketNumber { get; set; }
        /// <summary>
        /// Issuer and Acquirer are strings here but nullable ints in TransactionData and
        /// PurchaseQueryResponse, so a value read from a response must be converted before it is
        /// sent in a void.
        /// </summary>
        [DataMember] public string Issuer { get; set; }
        [DataMember] public string Acquirer { get; set; }
        [DataMember] public string TerminalGroup { get; set; }
        [DataMember] public string PinpadInitQuestion { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class OfflinePurchaseVoidRequest : PurchaseVoidRequest {
        [DataMember] public string AuthorizationCode { get; set; }
        [DataMember] public string LastNCardDigits { get; set; }
    }

    /// <summary>
    /// PurchaseResponse returns this same pair, TransactionId and STransactionId.
    /// CancelPurchaseRequest, ReverseRequest and ConfirmPurchaseRequest inherit it, so each carries
    /// the PosRequest members plus this pair.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseQueryRequest : PosRequest {
        [DataMember] public long TransactionId { get; set; }
        [DataMember] public string STransactionId { get; set; }
    }

    /// <summary>
    /// An empty subclass still matters: its data contract name defaults to the class name, so
    /// renaming it changes its name on the wire even though it adds no members.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class CancelPurchaseRequest : PurchaseQueryRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class ReverseRequest : PurchaseQueryRequest {
    }

    /// <summary>
    /// Its only base is PurchaseQueryRequest, so the purchase fields that PurchaseRequest also has
    /// are declared again here and must be filled separately.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class ConfirmPurchaseRequest : PurchaseQueryRequest {
        [DataMember] public int TaxRefund { get; set; }
        [DataMember] public string Amount { get; set; }
        [DataMember] public int Quotas { get; set; }
        [DataMember] public int Plan { get; set; }
        [DataMember] public string Currency { get; set; }
        [DataMember] public string InvoiceNumber { get; set; }
        [DataMember] public string TaxableAmount { get; set; }
        [DataMember] public string InvoiceAmount { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class ConfirmPurchaseRefundRequest : ConfirmPurchaseRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryTransactionsCurrentBatchRequest : PosRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class CardQueryRequest : PosRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class CloseBatchTicketRequest : PosRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PrintDocumentRequest : PosRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryCloseRequest : PosRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryRequest : PosRequest {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class TransactionTicketRequest : PosRequest {
    }

    /// <summary>
    /// Adds only the id pair that PurchaseQueryRequest and its subclasses send back.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseResponse : Response {
        [DataMember] public long TransactionId { get; set; }
        [DataMember] public string STransactionId { get; set; }
    }

    /// <summary>A card transaction as the POS reports it.</summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class TransactionData {
        [DataMember] public string PosID { get; set; }
        [DataMember] public string Ticket { get; set; }
        /// <summary>
        /// Acquirer and Issuer are int?, so a missing or nil element reads as null, which is
        /// distinct from 0. Plan, Quota, TaxRefund and the amounts are strings in this type.
        /// </summary>
        [DataMember] public int? Acquirer { get; set; }
        [DataMember] public int? Issuer { get; set; }
        [DataMember] public string AuthorizationCode { get; set; }
        [DataMember] public string Batch { get; set; }
        [DataMember] public string CardAccountType { get; set; }
        [DataMember] public string CardNumber { get; set; }
        [DataMember] public string CardOwnerName { get; set; }
        [DataMember] public string ExpirationDate { get; set; }
        [DataMember] public string Currency { get; set; }
        [DataMember] public string Plan { get; set; }
        [DataMember] public string Quota { get; set; }
        [DataMember] public string TaxAmount { get; set; }
        [DataMember] public string TaxRefund { get; set; }
        [DataMember] public string TotalAmount { get; set; }
        [DataMember] public string InvoiceNumber { get; set; }
        [DataMember] public string TransactionDate { get; set; }
        [DataMember] public string TransactionHour { get; set; }
        [DataMember] public string TransactionType { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PurchaseQueryResponse : Response {
        /// <summary>
        /// This response carries the TransactionData fields inline rather than as a TransactionData
        /// object, so moving a queried transaction into that type means copying field by field.
        /// </summary>
        [DataMember] public string PosResponseCode { get; set; }
        [DataMember] public string PosResponseCodeExtension { get; set; }
        /// <summary>
        /// As a plain int, this stays 0 when the element is absent, which cannot be told apart from
        /// a 0 that was sent.
        /// </summary>
        [DataMember] public int RemainingExpirationTime { get; set; }
        [DataMember] public string PosID { get; set; }
        [DataMember] public string Ticket { get; set; }
        [DataMember] public int? Acquirer { get; set; }
        [DataMember] public int? Issuer { get; set; }
        [DataMember] public string AuthorizationCode { get; set; }
        [DataMember] public string Batch { get; set; }
        [DataMember] public string CardAccountType { get; set; }
        [DataMember] public string CardNumber { get; set; }
        [DataMember] public string CardOwnerName { get; set; }
        [DataMember] public string ExpirationDate { get; set; }
        [DataMember] public string Currency { get; set; }
        [DataMember] public string Plan { get; set; }
        [DataMember] public string Quota { get; set; }
        [DataMember] public string TaxAmount { get; set; }
        [DataMember] public string TaxRefund { get; set; }
        [DataMember] public string TotalAmount { get; set; }
        [DataMember] public string InvoiceNumber { get; set; }
        [DataMember] public string TransactionDate { get; set; }
        [DataMember] public string TransactionHour { get; set; }
        [DataMember] public string TransactionType { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryTransactionsCurrentBatchResponse : Response {
        /// <summary>
        /// Left null, not empty, when the element is absent or nil, so check it for null before
        /// enumerating.
        /// </summary>
        [DataMember] public TransactionData[] Transactions { get; set; }
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class ConfirmPurchaseResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class CancelPurchaseResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class ReverseResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class CardQueryResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class CloseBatchTicketResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class EchoResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class EchoTransactionResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class PrintDocumentResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryCloseResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryLastNCloseResponse : Response {
    }

    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class QueryResponse : Response {
    }

    /// <summary>
    /// Like the other empty responses, this adds nothing to Response; only its contract name sets
    /// it apart.
    /// </summary>
    [DataContract(Namespace="http://geoitd.geocom.com.uy")]
    public class TransactionTicketResponse : Response {
    }
}
