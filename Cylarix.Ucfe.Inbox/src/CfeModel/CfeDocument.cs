using System.Collections.Generic;
using System.Text;

using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.Ucfe.Inbox;

namespace CfeModel
{
    /// <summary>
    /// The CFE that Txt2Xml builds from the text records, with the record rules in progress, the
    /// detail lines of each document kind and the addenda text.
    /// </summary>
    public class CfeDocument
    {
        public CFE Cfe { get; set; } = new CFE();

        public Stack<InboxMessage> Stack { get; set; }

        public StringBuilder Addenda { get; } = new StringBuilder();

        public List<Item_Det_Fact> Detalle { get; set; }
        public List<Item_Rem> Detalle_ERem { get; set; }
        public List<Item_Resg> Detalle_EResg { get; set; }
        public List<Item_Det_Fact_Exp> Detalle_EFact_Exp { get; set; }
        public List<Item_Rem_Exp> Detalle_ERem_Exp { get; set; }
        public List<Item_Det_Boleta> Detalle_EBoleta { get; set; }

        // The handlers name the same detail lists in several ways; every name reads the list above.
        public List<Item_Det_Fact> DetFact => Detalle;
        public List<Item_Det_Fact> Det_Fact => Detalle;
        public List<Item_Det_Fact> ItemsFact => Detalle;
        public List<Item_Det_Fact> DetailItems => Detalle;
        public List<Item_Rem> DetRem => Detalle_ERem;
        public List<Item_Rem> RemitoItems => Detalle_ERem;
        public List<Item_Resg> ItemsResg => Detalle_EResg;
        public List<Item_Resg> ResguardoItems => Detalle_EResg;
        public List<Item_Det_Fact_Exp> DetFactExp => Detalle_EFact_Exp;
        public List<Item_Det_Fact_Exp> Det_Fact_Exp => Detalle_EFact_Exp;
        public List<Item_Det_Fact_Exp> ItemsFactExp => Detalle_EFact_Exp;
        public List<Item_Det_Fact_Exp> ExportItems => Detalle_EFact_Exp;
        public List<Item_Rem_Exp> DetRemExp => Detalle_ERem_Exp;
        public List<Item_Rem_Exp> ExportRemitoItems => Detalle_ERem_Exp;
        public List<Item_Det_Boleta> DetBoleta => Detalle_EBoleta;
        public List<Item_Det_Boleta> Det_Boleta => Detalle_EBoleta;
        public List<Item_Det_Boleta> ItemsBoleta => Detalle_EBoleta;
        public List<Item_Det_Boleta> BoletaItems => Detalle_EBoleta;
    }
}
