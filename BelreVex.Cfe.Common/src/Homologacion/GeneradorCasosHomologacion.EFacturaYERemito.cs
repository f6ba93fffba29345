/*
 * Builds sample CFE documents for homologation cases, in two steps. The Crear* methods start a new
 * CFE holding either an EFact or an ERem header: the issue date is today, the issuer comes from
 * the given Empresa, and a fixed test receiver is added. The GeneraDatos_* methods then add detail
 * lines, totals or a reference to a CFE that a builder has already made. The GeneraDatos methods
 * read cfe.EFact or cfe.ERem without creating them, so the matching builder must run first. The
 * e-Factura cases fill in amounts and VAT totals, while the remito cases set only quantities and
 * the line count.
 */
using System;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Creates an EFact with type n211, a fixed Serie "A" and Nro 952001, and cash-style
        /// payment code n2. The Serie and Nro values are set together with their IsValid flags, a
        /// pairing this file keeps for every optional value it sets.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearComprobanteBase(BelreVex.Cfe.Common.Entities.Empresa empresaEmisora)
        {
            // Uses local time, so the issue date depends on the machine's time zone and on the day
            // of the run. Year fits in a short and month and day fit in a byte, so the casts below
            // do not lose data.
            DateTime now = DateTime.Now;
            var result = new Cylarix.LibUcfe.Xml.CFE();
            result.EFact = new EFact();
            // IdDoc, Emisor and later Totales are used as the objects that new EFact() already
            // holds; only the receiver is assigned explicitly below.
            var idDoc = result.EFact.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Fact_TipoCFE.n211;
            idDoc.Serie = "A";
            idDoc.IsValidSerie = true;
            idDoc.Nro = 952001;
            idDoc.IsValidNro = true;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            idDoc.FmaPago = IdDoc_Fact_FmaPago.n2;

            var emisor = result.EFact.Encabezado.Emisor;
            // Rut and RazonSocial are trimmed, so a null value in either throws a
            // NullReferenceException here. The branch code and fiscal address are copied as they
            // are, and the city and department are always fixed.
            emisor.RUCEmisor = empresaEmisora.Rut.Trim();
            emisor.RznSoc = empresaEmisora.RazonSocial.Trim();
            emisor.CdgDGISucur = empresaEmisora.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresaEmisora.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            result.EFact.Encabezado.Receptor = new Receptor_Fact();
            var receptor = result.EFact.Encabezado.Receptor;
            // The receiver is fixed test data, identical in every builder in this file except
            // CrearComprobanteRemitoAgencia.
            receptor.TipoDocRecep = DocType.n3;
            receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.UY;
            receptor.DocRecep = "40033924";
            receptor.RznSocRecep = "Empresa de prueba";
            receptor.DirRecep = "Direccion del receptor";
            receptor.CiudadRecep = "Montevideo";

            return result;
        }
        /// <summary>
        /// Fills a single-line invoice at the basic rate: net 100, VAT 22% of 100 = 22, total and
        /// amount to pay 100 + 22 = 122. Item indicator n3 goes with the basic-rate totals, here
        /// and in case 7.
        /// </summary>
        private static void GeneraDatos_Caso_1(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            var totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            var item = new Item_Det_Fact();
            item.IndFact = Item_Det_Fact_IndFact.n3;
            item.NroLinDet = 1;
            item.NomItem = "Alojamiento";
            item.Cantidad = 1m;
            item.UniMed = "Noche";
            item.PrecioUnitario = 100m;
            item.MontoItem = 100m;
            cfe.EFact.Detalle.Item.Add(item);
            totales.IsValidMntNetoIVATasaBasica = true;
            totales.MntNetoIVATasaBasica = 100m;
            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 22m;
            totales.MntTotal = 122m;
            totales.CantLinDet = 1;
            totales.MntPagar = 122m;
        }
        /// <summary>
        /// Replaces any existing Referencia with one reference line that has global indicator n1
        /// and a reason text. It sets no items or totals, so those come from whichever other case
        /// is applied to the same CFE.
        /// </summary>
        private static void GeneraDatos_Caso_5(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Referencia referencia = new Referencia();
            ReferenciaA referenciaA = new ReferenciaA(); referencia.ReferenciaA.Add(referenciaA);
            referenciaA.NroLinRef = 1;
            referenciaA.IndGlobal = ReferenciaA_IndGlobal.n1;
            referenciaA.IsValidIndGlobal = true;
            referenciaA.RazonRef = "SE REALIZA DEVOLUCIÓN";
            referenciaA.IsValidRazonRef = true;
            cfe.EFact.Referencia = referencia;
        }
        private static  void GeneraDatos_Caso_7(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            var totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            var item = new Item_Det_Fact();
            item.IndFact = Item_Det_Fact_IndFact.n3;
            item.NroLinDet = 1;
            item.NomItem = "Almohada";
            item.Cantidad = 40m;
            item.UniMed = "UNI";
            item.PrecioUnitario = 29350.25m;
            item.MontoItem = 1174010m;
            cfe.EFact.Detalle.Item.Add(item);
            totales.IsValidMntNetoIVATasaBasica = true;
            totales.MntNetoIVATasaBasica = 1174010m;
            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 258282.20m;
            var item2 = new Item_Det_Fact();
            item2.IndFact = Item_Det_Fact_IndFact.n2;
            item2.NroLinDet = 2;
            item2.NomItem = "Alfajor";
            item2.Cantidad = 150m;
            item2.UniMed = "UNI";
            item2.PrecioUnitario = 275m;
            item2.MontoItem = 41250m;
            cfe.EFact.Detalle.Item.Add(item2);
            totales.IsValidMntNetoIvaTasaMin = true;
            totales.MntNetoIvaTasaMin = 41250m;
            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 4125m;
            // Indicator n6 puts this line's 9,530 into MontoNF rather than into either VAT bucket.
            var item3 = new Item_Det_Fact();
            item3.IndFact = Item_Det_Fact_IndFact.n6;
            item3.NroLinDet = 3;
            item3.NomItem = "Servicio de Gasoil";
            item3.Cantidad = 1m;
            item3.UniMed = "UNI";
            item3.PrecioUnitario = 9530m;
            item3.MontoItem = 9530m;
            cfe.EFact.Detalle.Item.Add(item3);
            totales.IsValidMontoNF = true;
            totales.MontoNF = 9530m;
            // MntTotal = 1,174,010 + 258,282.20 + 41,250 + 4,125 = 1,477,667.20, leaving out
            // MontoNF. MntPagar adds it back: 1,477,667.20 + 9,530 = 1,487,197.20. If any item
            // amount changes, these two values must be recomputed to stay consistent.
            totales.MntTotal = 1477667.20m;
            totales.CantLinDet = 3;
            totales.MntPagar = 1487197.20m;
        }
        /// <summary>
        /// Remito counterpart of CrearComprobanteBase, using type n181 with no Serie or Nro and no
        /// totals.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearComprobanteRemitoBase(BelreVex.Cfe.Common.Entities.Empresa empresaEmisora)
        {
            DateTime now = DateTime.Now;
            var result = new Cylarix.LibUcfe.Xml.CFE();
            result.ERem = new ERem();
            var idDoc = result.ERem.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Rem_TipoCFE.n181;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            var emisor = result.ERem.Encabezado.Emisor;
            emisor.RUCEmisor = empresaEmisora.Rut.Trim();
            emisor.RznSoc = empresaEmisora.RazonSocial.Trim();
            emisor.CdgDGISucur = empresaEmisora.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresaEmisora.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";
            result.ERem.Encabezado.Receptor = new Receptor_Rem();
            var receptor = result.ERem.Encabezado.Receptor;
            receptor.TipoDocRecep = DocType.n3;
            receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.UY;
            // For a remito receiver, the document number sits inside Receptor_Rem_Choice, not
            // directly on the receiver as it does in Receptor_Fact.
            receptor.Receptor_Rem_Choice = new Receptor_Rem_Choice()
            {
                DocRecep = "40033924"
            };
            receptor.RznSocRecep = "Empresa de prueba";
            receptor.DirRecep = "Direccion del receptor";
            receptor.CiudadRecep = "Montevideo";

            return result;
        }



        /// <summary>
        /// Same remito header as CrearComprobanteRemitoBase, but the receiver uses document type
        /// n4, a different document number, a municipal name and another address, all set in one
        /// initializer.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearComprobanteRemitoAgencia(Empresa empresaEmisora)
        {
            DateTime now = DateTime.Now;
            var result = new Cylarix.LibUcfe.Xml.CFE();
            result.ERem = new ERem();
            var idDoc = result.ERem.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Rem_TipoCFE.n181;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            var emisor = result.ERem.Encabezado.Emisor;
            emisor.RUCEmisor = empresaEmisora.Rut.Trim();
            emisor.RznSoc = empresaEmisora.RazonSocial.Trim();
            emisor.CdgDGISucur = empresaEmisora.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresaEmisora.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            result.ERem.Encabezado.Receptor = new Receptor_Rem()
            {
                TipoDocRecep = DocType.n4,
                CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.UY,
                Receptor_Rem_Choice = new Receptor_Rem_Choice()
                { DocRecep = "123456117"  },
                RznSocRecep = "MUNICIPALIDAD",
                DirRecep = "La Cañada, entre Innominada y calle 5",
                CiudadRecep = "Montevideo",

            };

            return result;
        }
        /// <summary>
        /// The remito cases add only names, quantities and units, with no prices. CantLinDet is set
        /// by hand and must equal the number of items added, three here.
        /// </summary>
        private static void GeneraDatos_Caso20_RE(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 1,
                NomItem = "Etiqueta",
                Cantidad = 10m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 2,
                NomItem = "Precinto",
                Cantidad = 5m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 3,
                NomItem = "Pallet",
                Cantidad = 8m,
                UniMed = "UNI",
            });

            // Must stay in step with the three Add calls above; adding or removing an item means
            // changing this count.
            cfe.ERem.Encabezado.Totales.CantLinDet = 3;
        }

        /// <summary>
        /// Two lines, so the line count is 2.
        /// </summary>
        private static void GeneraDatos_Caso21_RE(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 1,
                NomItem = "Cajas",
                Cantidad = 50m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 2,
                NomItem = "Items",
                Cantidad = 200m,
                UniMed = "UNI",
            });

            cfe.ERem.Encabezado.Totales.CantLinDet = 2;
        }

        /// <summary>
        /// Three lines, so the line count is 3.
        /// </summary>
        private static void GeneraDatos_Caso22_RE(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 1,
                NomItem = "Pechuga de Nautilus",
                Cantidad = 8m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 2,
                NomItem = "Muslo de pollo",
                Cantidad = 10m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 3,
                NomItem = "Tenedor",
                Cantidad = 20m,
                UniMed = "UNI",
            });

            cfe.ERem.Encabezado.Totales.CantLinDet = 3;
        }

        /// <summary>
        /// Two lines, so the line count is 2.
        /// </summary>
        private static void GeneraDatos_Caso23_RE(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 1,
                NomItem = "Balanza",
                Cantidad = 10m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 2,
                NomItem = "Aparador Vertical",
                Cantidad = 25m,
                UniMed = "UNI",
            });

            cfe.ERem.Encabezado.Totales.CantLinDet = 2;
        }

        /// <summary>
        /// Remito header of type n281 which, unlike the n181 builders, carries Serie "A" and Nro
        /// 953001 with their IsValid flags. The issuer and receiver match
        /// CrearComprobanteRemitoBase.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearComprobanteRemitoBase2(Empresa empresaEmisora)
        {
            DateTime now = DateTime.Now;
            var result = new Cylarix.LibUcfe.Xml.CFE();
            result.ERem = new ERem();
            var idDoc = result.ERem.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Rem_TipoCFE.n281;
            idDoc.Serie = "A";
            idDoc.IsValidSerie = true;
            idDoc.Nro = 953001;
            idDoc.IsValidNro = true;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            var emisor = result.ERem.Encabezado.Emisor;
            emisor.RUCEmisor = empresaEmisora.Rut.Trim();
            emisor.RznSoc = empresaEmisora.RazonSocial.Trim();
            emisor.CdgDGISucur = empresaEmisora.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresaEmisora.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            result.ERem.Encabezado.Receptor = new Receptor_Rem();
            var receptor = result.ERem.Encabezado.Receptor;
            receptor.TipoDocRecep = DocType.n3;
            receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.UY;
            receptor.Receptor_Rem_Choice = new Receptor_Rem_Choice()
            {
                DocRecep = "40033924"
            };
            receptor.RznSocRecep = "Empresa de prueba";
            receptor.DirRecep = "Direccion del receptor";
            receptor.CiudadRecep = "Montevideo";

            return result;
        }

        /// <summary>
        /// Three lines, one of which has a fractional quantity (8.5), so Cantidad is not limited to
        /// whole units. The line count is 3.
        /// </summary>
        private static void GeneraDatos_Caso26_RE(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 1,
                NomItem = "Cajas",
                Cantidad = 15m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 2,
                NomItem = "Items",
                Cantidad = 10m,
                UniMed = "UNI",
            });

            cfe.ERem.Detalle.Item.Add(new Item_Rem()
            {
                NroLinDet = 3,
                NomItem = "Cubiertos",
                Cantidad = 8.5m,
                UniMed = "UNI",
            });
            cfe.ERem.Encabezado.Totales.CantLinDet = 3;
        }


    }
}
