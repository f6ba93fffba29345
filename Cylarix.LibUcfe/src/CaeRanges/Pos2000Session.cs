/*
 * Holds per-session state: the POS instance plus the latest transaction id, card transaction, data
 * request, request, response and echo test.
 */
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Dal;

namespace CaeRanges {
  internal class Pos2000Session {
    /// <summary>
    /// Readonly and set only by the constructor, so the id never changes.
    /// </summary>
    private readonly string sessionId;

    public Pos2000Session(string id) {
      sessionId = id;
    }

    public string SessionId => sessionId;

    public PosCfe PosInstance {
      get; set;
    }

    public string UltimoIdTransaccion {
      get; set;
    }

    public TransaccionTarjeta UltimaTransaccionTarjeta {
      get; set;
    }

    public Pos2000Request UltimaSolicitudDatos {
      get; set;
    }

    public CardTransactionMessage UltimoRequerimiento {
      get; set;
    }

    public CardResponse UltimaRespuesta {
      get; set;
    }

    public EchoTest UltimoEchoTest {
      get; set;
    }
  }
}
