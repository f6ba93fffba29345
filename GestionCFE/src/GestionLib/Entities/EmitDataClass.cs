/*
 * Plain data holders made only of auto-properties, with no logic: payment lines, informational
 * subtotal lines, detail lines and a referenced document type. A detail line links the smaller
 * classes by holding a Selectedproduct, a TipoCodigo and an Indicadorfacturacion, so no state is
 * shared and no call order is needed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.GestionLib.Entities
{
  public class LineaMedioPago
  {
    public decimal Valor { get; set; }

    public string Glosa { get; set; }

    /// <summary>
    /// Nullable, so a payment line can carry no code, unlike Titular, which reads 0 when never set.
    /// </summary>
    public Nullable<int> Codigo { get; set; }

    public Int32 Titular { get; set; }

    public string NameTitular { get; set; }
  }

  public class LineaSubtotalInformativo
  {
    public decimal Valor { get; set; }

    public string Glosa { get; set; }
  }

  public class Lineasdetalle
  {
    public Selectedproduct selectedProduct { get; set; }

    public string Codigo { get; set; }

    public TipoCodigo TipoCodigo { get; set; }

    public Indicadorfacturacion IndicadorFacturacion { get; set; }

    public decimal Cantidad { get; set; }

    /// <summary>
    /// These three untyped arrays stay null until assigned.
    /// </summary>
    public object[] CodigosAdicionales { get; set; }

    public object[] RetPer { get; set; }

    public object[] availableProducts { get; set; }

    /// <summary>
    /// Discount and surcharge each pair a type string with both an amount and a percentage; nothing
    /// here says which one applies.
    /// </summary>
    public String DescuentoTipo { get; set; }

    public decimal DescuentoValor { get; set; }

    public decimal DescuentoPorc { get; set; }

    public String RecargoTipo { get; set; }

    public decimal RecargoValor { get; set; }

    public decimal RecargoPorc { get; set; }

    public bool EsAgenteResponsableProducto { get; set; }

    public bool EsAgenteResponsableConcepto { get; set; }

    public string Descripcion { get; set; }

    public string NCM { get; set; }
  }

  public class Selectedproduct
  {
    public long id { get; set; }
    public string name { get; set; }
    public string codigoNombre { get; set; }
    public decimal price { get; set; }
    public string unidad { get; set; }
    //Tipo codigo
    public string tipoCodigo { get; set; }

    public string descripcion { get; set; }

    //Indicador de Facturacion 
    public Int32 indFact { get; set; }

    public string cod { get; set; }

    /// <summary>
    /// The stock fields are nullable, so an unknown stock stays distinct from a stock of zero.
    /// </summary>
    public bool? controlarStock { get; set; }

    public decimal? stock { get; set; }

    public int? idSucStock { get; set; }

    public int? idStock { get; set; }

    public bool productoNuevo { get; set; }

    public bool permitirVentaSinStock { get; set; }

    public string moneda { get; set; }

    public decimal otraTasa { get; set; }

    /// <summary>
    /// Null unless assigned, so readers must handle a missing list.
    /// </summary>
    public List<LeyendaObligatoria> leyendasObligatorias { get; set; }
  }

  public class Indicadorfacturacion
  {
    public String retName { get; set; }
    public Int32 retId { get; set; }
  }

  public class TipoCodigo
  {
    public string type { get; set; }
  }
  
  public class TipoCFEReferencia
  {
    public string Name { get; set; }

    public Int32 RefType { get; set; }
  }
}
