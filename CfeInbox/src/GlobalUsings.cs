// 020's ICfeService (compiled here, beside the ReqBody and RespBody it names) reads them unqualified.
global using Cylarix.Ucfe.Inbox.WebService;
