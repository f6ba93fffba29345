/*
 * Builds fixed test documents as CFE objects for export e-invoices and export e-remitos. Every
 * value is hard-coded except the issue date and the issuer data read from the given Empresa. The
 * Crear methods make a new CFE, fill the identification, issuer, receiver and currency parts of
 * its header, and return it. The Cargar methods take such a CFE, append item lines to its detail
 * and overwrite the matching totals, or attach a reference. Each Cargar method dereferences
 * cfe.EFact_Exp or cfe.ERem_Exp, so it needs a CFE from a Crear method of the same kind. Each
 * detail method's totals equal the sum of its own MontoItem values.
 */
namespace BelreVex.Cfe.Common.Homologacion
{
    using Entities;
    using System;
    using Trx.Messaging;
    using Cylarix.LibUcfe.Xml;
    using static Cylarix.LibUcfe.Xml.Enumerations;

    /// <summary>
    /// Clase Generadora de Casos de Homologacion.
    /// </summary>
    public static partial class GeneradorCasosHomologacion
    {        
        /// <summary>
        /// Appends one line to an export invoice's detail and writes totals for that line alone.
        /// The line is 1 × 100 = 100, so MntExpoyAsim, MntTotal and MntPagar are each 100 and
        /// CantLinDet is 1. It needs cfe.EFact_Exp to be set, as CrearEFacturaExportacionNumerada
        /// does, or the first line throws. Running it twice on one CFE appends a second line while
        /// the totals still describe one line.
        /// </summary>
        private static void CargarDetalleEFacturaExportacionUnItem(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Fact_Exp totales = cfe.EFact_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp();

            // Every invoice item in this file uses the same IndFact value, 3, and remito items set
            // no IndFact at all.
            primerItem.IndFact = ((Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact)(3));
            // Line numbers start at 1 and rise by one per appended line; CantLinDet below must
            // count the same lines.
            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25089)));
            
            primerItem.Cantidad = ((decimal)(1));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24343)));
            primerItem.PrecioUnitario = ((decimal)(100));
            // MontoItem is not computed from Cantidad × PrecioUnitario (1 × 100 = 100), so
            // changing either input means updating this value and every total below by hand.
            primerItem.MontoItem = ((decimal)(100));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp>)(cfe.EFact_Exp.Detalle.Item)).Add(primerItem);
            
            // With a single line, the exported amount, the total and the amount to pay all equal
            // that line's MontoItem of 100.
            totales.MntExpoyAsim = ((decimal)(100));

            totales.MntTotal = ((decimal)(100));

            // One line was appended above, so the count is 1; this holds only if the detail
            // collection was empty before the call.
            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));

            // The invoice detail methods set MntPagar equal to MntTotal; the remito detail methods
            // further down set no MntPagar.
            totales.MntPagar = ((decimal)(100));
        }
        
        /// <summary>
        /// Builds a Referencia holding one reference line and stores it in
        /// cfe.EFact_Exp.Referencia, replacing any reference already there rather than adding to
        /// it. The line points to document number 3, with document type cast from 6 and the series
        /// from key 24371. Needs cfe.EFact_Exp to be set beforehand.
        /// </summary>
        private static void CargarReferenciaEFacturaExportacion(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Referencia referencia = new Cylarix.LibUcfe.Xml.Referencia();

            Cylarix.LibUcfe.Xml.ReferenciaA lineaReferencia = new Cylarix.LibUcfe.Xml.ReferenciaA();
            // This is the only reference line, so its number is 1.
            lineaReferencia.NroLinRef = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));

            
            lineaReferencia.TpoDocRef = ((Cylarix.LibUcfe.Xml.Enumerations.CFEType)(6));
            // TpoDocRef, Serie and NroCFERef are each paired with their IsValid flag set to true,
            // while NroLinRef has no flag set here.
            lineaReferencia.IsValidTpoDocRef = true;

            
            lineaReferencia.Serie = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24371)));
            lineaReferencia.IsValidSerie = true;
            lineaReferencia.NroCFERef = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));
            lineaReferencia.IsValidNroCFERef = true;
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.ReferenciaA>)(referencia.ReferenciaA)).Add(lineaReferencia);
            // The Referencia is attached only after its line has been added, and this assignment
            // discards any earlier Referencia on the invoice.
            cfe.EFact_Exp.Referencia = referencia;
        }
        
        /// <summary>
        /// Creates a CFE holding only an export invoice and fills its header, then returns it. The
        /// header gets series key 24501 with number 954001, today's date, the issuer taken from
        /// empresa, a foreign receiver, and the currency with exchange rate 22. Item lines and
        /// amount totals are left for a Cargar method to add. A null empresa, Rut or RazonSocial
        /// makes the Trim calls throw NullReferenceException.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearEFacturaExportacionNumerada(BelreVex.Cfe.Common.Entities.Empresa empresa)
        {
            
            // DateTime.Now is read once, so the year, month and day passed to SetDate below come
            // from the same instant even if the call runs across midnight.
            System.DateTime ahora = System.DateTime.Now;
            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE();
            // EFact_Exp must be assigned here, because the next line reads its Encabezado.
            cfe.EFact_Exp = new Cylarix.LibUcfe.Xml.EFact_Exp();
            
            Cylarix.LibUcfe.Xml.IdDoc_Fact_Exp idDoc = cfe.EFact_Exp.Encabezado.IdDoc;
            idDoc.TipoCFE = ((Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_TipoCFE)(3));

            
            idDoc.Serie = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24501)));
            idDoc.IsValidSerie = true;
            // The numbered remito uses the same series key, 24501, with number 955001, so the two
            // numbered documents differ only in number.
            idDoc.Nro = ((LiquidTechnologies.Runtime.Net40.BigInteger)(954001));
            idDoc.IsValidNro = true;
            // The casts keep the values intact: the year fits in a short, and months 1–12 and days
            // 1–31 fit in a byte.
            idDoc.FchEmis.SetDate(((short)(ahora.Year)), ((byte)(ahora.Month)), ((byte)(ahora.Day)));
            idDoc.FmaPago = ((Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_FmaPago)(1));

            
            // Key 24821 is also used for ClauVenta by CrearERemitoExportacion, while
            // CrearERemitoExportacionNumerado uses 25141.
            idDoc.ClauVenta = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24821)));
            idDoc.ModVenta = ((Cylarix.LibUcfe.Xml.Enumerations.ModVentaType)(0));
            idDoc.ViaTransp = ((Cylarix.LibUcfe.Xml.Enumerations.ViaTranspType)(0));

            
            Cylarix.LibUcfe.Xml.Emisor emisor = cfe.EFact_Exp.Encabezado.Emisor;
            // Rut and RazonSocial are trimmed before use, but DomicilioFiscal is copied as it
            // comes from empresa.
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = ((LiquidTechnologies.Runtime.Net40.BigInteger)(empresa.CodigoCasaDgiPorDefecto));
            emisor.DomFiscal = empresa.DomicilioFiscal;

            
            // Ciudad and Departamento read the same key, 24244, and all three Crear methods use it
            // for both fields.
            emisor.Ciudad = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24244)));

            
            emisor.Departamento = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24244)));

            
            // The receiver is assigned a new object and then read back through the property into
            // the local used below.
            cfe.EFact_Exp.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Fact_Exp();

            
            Cylarix.LibUcfe.Xml.Receptor_Fact_Exp receptor = cfe.EFact_Exp.Encabezado.Receptor;
            receptor.TipoDocRecep = ((Cylarix.LibUcfe.Xml.Enumerations.DocType)(3));
            receptor.CodPaisRecep = ((Cylarix.LibUcfe.Xml.Enumerations.CodPaisType)(31));
            // The choice object is created here so that DocRecepExt can be set on it a few lines
            // down; that assignment must come after this one.
            receptor.Receptor_Fact_Exp_Choice = new Cylarix.LibUcfe.Xml.Receptor_Fact_Exp_Choice();
            

            
            receptor.Receptor_Fact_Exp_Choice.DocRecepExt = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24828)));


            
            // CiudadRecep and DeptoRecep share key 24925. The receiver's values match those in
            // both remito Crear methods.
            receptor.RznSocRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24853)));
            receptor.DirRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24876)));
            receptor.CiudadRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24925)));
            receptor.PaisRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24944)));
            receptor.DeptoRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24925)));
            
            Cylarix.LibUcfe.Xml.Totales_Fact_Exp totales = cfe.EFact_Exp.Encabezado.Totales;
            // All three Crear methods set the same currency value and exchange rate, and no amount
            // in this file is derived from TpoCambio.
            totales.TpoMoneda = ((Cylarix.LibUcfe.Xml.Enumerations.TipMonType)(150));

            totales.TpoCambio = ((decimal)(22));
            return cfe;
        }
        
        /// <summary>
        /// Appends three lines to an export invoice's detail and writes totals for them. The totals
        /// are 1160 + 41250 + 9530 = 51940 for the exported amount, the total and the amount to
        /// pay, and the line count is 3. Like the one-item method, it needs cfe.EFact_Exp to be
        /// set. It assumes the detail is empty, since the count and sums cover only these lines.
        /// </summary>
        private static void CargarDetalleEFacturaExportacionTresItems(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Fact_Exp totales = cfe.EFact_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp();

            primerItem.IndFact = ((Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact)(3));
            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25104)));
            
            primerItem.Cantidad = ((decimal)(40));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            primerItem.PrecioUnitario = ((decimal)(29));
            // 40 × 29 = 1160; the amount is written out by hand rather than computed.
            primerItem.MontoItem = ((decimal)(1160));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp>)(cfe.EFact_Exp.Detalle.Item)).Add(primerItem);
            

            Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp segundoItem = new Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp();
            segundoItem.IndFact = ((Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact)(3));
            segundoItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(2));

            
            segundoItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25111)));
            
            segundoItem.Cantidad = ((decimal)(150));
            
            segundoItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            segundoItem.PrecioUnitario = ((decimal)(275));
            // 150 × 275 = 41250.
            segundoItem.MontoItem = ((decimal)(41250));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp>)(cfe.EFact_Exp.Detalle.Item)).Add(segundoItem);

            Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp tercerItem = new Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp();
            tercerItem.IndFact = ((Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact)(3));
            tercerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));

            
            tercerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25118)));
            
            tercerItem.Cantidad = ((decimal)(1));
            
            tercerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24343)));
            tercerItem.PrecioUnitario = ((decimal)(9530));
            // 1 × 9530 = 9530; this line reuses the unit key 24343 from the one-item invoice,
            // while the other two lines use 24310.
            tercerItem.MontoItem = ((decimal)(9530));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Det_Fact_Exp>)(cfe.EFact_Exp.Detalle.Item)).Add(tercerItem);
            // 1160 + 41250 + 9530 = 51940, the sum of the three MontoItem values above; MntTotal
            // and MntPagar repeat it.
            totales.MntExpoyAsim = ((decimal)(51940));

            totales.MntTotal = ((decimal)(51940));

            // Three lines were appended, numbered 1 to 3, so CantLinDet is 3.
            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));

            totales.MntPagar = ((decimal)(51940));
        }
        
        /// <summary>
        /// Creates a CFE holding only an export remito and fills its header the way the invoice
        /// builder does: today's date, issuer from empresa, the same foreign receiver, and the same
        /// currency with exchange rate 22. Unlike CrearERemitoExportacionNumerado, it sets no Serie
        /// or Nro and uses TipoCFE 0 instead of 1. A null empresa, Rut or RazonSocial throws at the
        /// Trim calls.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearERemitoExportacion(BelreVex.Cfe.Common.Entities.Empresa empresa)
        {
            
            // The date is taken once so that year, month and day all come from one reading of the
            // clock.
            System.DateTime ahora = System.DateTime.Now;
            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE();
            // ERem_Exp must exist before its Encabezado is read on the next line.
            cfe.ERem_Exp = new Cylarix.LibUcfe.Xml.ERem_Exp();
            
            Cylarix.LibUcfe.Xml.IdDoc_Rem_Exp idDoc = cfe.ERem_Exp.Encabezado.IdDoc;
            idDoc.TipoCFE = ((Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Rem_Exp_TipoCFE)(0));
            idDoc.FchEmis.SetDate(((short)(ahora.Year)), ((byte)(ahora.Month)), ((byte)(ahora.Day)));

            
            
            idDoc.ViaTransp = ((Cylarix.LibUcfe.Xml.Enumerations.ViaTranspType)(0));
            
            idDoc.ClauVenta = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24821)));
            idDoc.ModVenta = ((Cylarix.LibUcfe.Xml.Enumerations.ModVentaType)(0));
            idDoc.ViaTransp = ((Cylarix.LibUcfe.Xml.Enumerations.ViaTranspType)(0));

            
            Cylarix.LibUcfe.Xml.Emisor emisor = cfe.ERem_Exp.Encabezado.Emisor;
            // Trim runs on Rut and RazonSocial only; DomicilioFiscal is passed through unchanged.
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = ((LiquidTechnologies.Runtime.Net40.BigInteger)(empresa.CodigoCasaDgiPorDefecto));
            emisor.DomFiscal = empresa.DomicilioFiscal;

            
            emisor.Ciudad = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24244)));

            
            emisor.Departamento = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24244)));

            
            // The remito receiver type differs from the invoice one, but it is filled with the
            // same keys and values.
            cfe.ERem_Exp.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp();

            
            Cylarix.LibUcfe.Xml.Receptor_Rem_Exp receptor = cfe.ERem_Exp.Encabezado.Receptor;
            receptor.TipoDocRecep = ((Cylarix.LibUcfe.Xml.Enumerations.DocType)(3));
            receptor.CodPaisRecep = ((Cylarix.LibUcfe.Xml.Enumerations.CodPaisType)(31));
            // The choice object must exist before DocRecepExt is written to it below.
            receptor.Receptor_Rem_Exp_Choice = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp_Choice();
            

            
            receptor.Receptor_Rem_Exp_Choice.DocRecepExt = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24828)));


            
            receptor.RznSocRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24853)));
            receptor.DirRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24876)));
            receptor.CiudadRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24925)));
            receptor.PaisRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24944)));
            receptor.DeptoRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24925)));
            
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;
            totales.TpoMoneda = ((Cylarix.LibUcfe.Xml.Enumerations.TipMonType)(150));

            // The exchange rate is stored only; no remito amount below is converted with it.
            totales.TpoCambio = ((decimal)(22));
            return cfe;
        }
        
        /// <summary>
        /// Appends three lines to an export remito's detail and writes their totals. The lines are
        /// 750000 + 125000 + 300000 = 1175000, and the count is 3. Remito lines set no IndFact, and
        /// the totals set no MntPagar. Either remito Crear method's CFE works, because only
        /// cfe.ERem_Exp is read.
        /// </summary>
        private static void CargarDetalleERemitoExportacionCaso1(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Rem_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            // Numbering starts at 1 for the first appended line, and CantLinDet at the end assumes
            // the detail started empty.
            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24978)));
            
            primerItem.Cantidad = ((decimal)(5000));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            primerItem.PrecioUnitario = ((decimal)(150));
            // 5000 × 150 = 750000, written by hand rather than computed.
            primerItem.MontoItem = ((decimal)(750000));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(primerItem);
            

            Cylarix.LibUcfe.Xml.Item_Rem_Exp segundoItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            segundoItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(2));

            
            segundoItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24985)));
            
            segundoItem.Cantidad = ((decimal)(50));
            
            segundoItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            segundoItem.PrecioUnitario = ((decimal)(2500));
            // 50 × 2500 = 125000.
            segundoItem.MontoItem = ((decimal)(125000));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(segundoItem);

            Cylarix.LibUcfe.Xml.Item_Rem_Exp tercerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            tercerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));

            
            tercerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24992)));
            
            tercerItem.Cantidad = ((decimal)(2000));
            
            tercerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            tercerItem.PrecioUnitario = ((decimal)(150));
            // 2000 × 150 = 300000.
            tercerItem.MontoItem = ((decimal)(300000));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(tercerItem);
            // 750000 + 125000 + 300000 = 1175000, and MntTotal repeats it.
            totales.MntExpoyAsim = ((decimal)(1175000));

            totales.MntTotal = ((decimal)(1175000));

            // Three lines were appended, so the count is 3.
            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));
        }
        
        /// <summary>
        /// Appends three remito lines that all use the unit key 25027 and writes their totals:
        /// 440000 + 50000 + 500 = 490500, with a count of 3. It needs cfe.ERem_Exp to be set, and a
        /// second call would append three more lines while the totals stay as written.
        /// </summary>
        private static void CargarDetalleERemitoExportacionCaso2(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Rem_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25020)));
            
            primerItem.Cantidad = ((decimal)(11000));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25027)));
            primerItem.PrecioUnitario = ((decimal)(40));
            // 11000 × 40 = 440000.
            primerItem.MontoItem = ((decimal)(440000));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(primerItem);
            

            Cylarix.LibUcfe.Xml.Item_Rem_Exp segundoItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            segundoItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(2));

            
            segundoItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25036)));
            
            segundoItem.Cantidad = ((decimal)(100));
            
            segundoItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25027)));
            segundoItem.PrecioUnitario = ((decimal)(500));
            // 100 × 500 = 50000.
            segundoItem.MontoItem = ((decimal)(50000));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(segundoItem);

            Cylarix.LibUcfe.Xml.Item_Rem_Exp tercerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            tercerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));

            
            tercerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25043)));
            
            tercerItem.Cantidad = ((decimal)(1));
            
            tercerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25027)));
            tercerItem.PrecioUnitario = ((decimal)(500));
            // 1 × 500 = 500; here the unit price and the line amount are equal.
            tercerItem.MontoItem = ((decimal)(500));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(tercerItem);
            // 440000 + 50000 + 500 = 490500, repeated in MntTotal.
            totales.MntExpoyAsim = ((decimal)(490500));

            totales.MntTotal = ((decimal)(490500));

            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));
        }
        
        /// <summary>
        /// Appends three remito lines and writes their totals: 960000 + 300000 + 34000 = 1294000,
        /// with a count of 3. The item keys 25104, 25111 and 25118 are the ones used by the
        /// three-item invoice, while the unit keys differ. It needs cfe.ERem_Exp to be set.
        /// </summary>
        private static void CargarDetalleERemitoExportacionCaso3(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Rem_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25104)));
            
            primerItem.Cantidad = ((decimal)(800));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25125)));
            primerItem.PrecioUnitario = ((decimal)(1200));
            // 800 × 1200 = 960000.
            primerItem.MontoItem = ((decimal)(960000));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(primerItem);
            

            Cylarix.LibUcfe.Xml.Item_Rem_Exp segundoItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            segundoItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(2));

            
            segundoItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25111)));
            
            segundoItem.Cantidad = ((decimal)(100));
            
            segundoItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25134)));
            segundoItem.PrecioUnitario = ((decimal)(3000));
            // 100 × 3000 = 300000; this line and the third share unit key 25134.
            segundoItem.MontoItem = ((decimal)(300000));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(segundoItem);

            Cylarix.LibUcfe.Xml.Item_Rem_Exp tercerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            tercerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));

            
            tercerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25118)));
            
            tercerItem.Cantidad = ((decimal)(2));
            
            tercerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25134)));
            tercerItem.PrecioUnitario = ((decimal)(17000));
            // 2 × 17000 = 34000.
            tercerItem.MontoItem = ((decimal)(34000));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(tercerItem);
            // 960000 + 300000 + 34000 = 1294000, repeated in MntTotal.
            totales.MntExpoyAsim = ((decimal)(1294000));

            totales.MntTotal = ((decimal)(1294000));

            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));
        }
        
        /// <summary>
        /// Appends a single remito line and writes totals for it: 200 × 1200 = 240000 for the
        /// exported amount and the total, with a count of 1. It needs cfe.ERem_Exp to be set, and
        /// the totals hold only if the detail was empty before the call.
        /// </summary>
        private static void CargarDetalleERemitoExportacionCaso4(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Rem_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25104)));
            
            primerItem.Cantidad = ((decimal)(200));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25027)));
            primerItem.PrecioUnitario = ((decimal)(1200));
            // 200 × 1200 = 240000; the same value goes into both totals below, since this is the
            // only line.
            primerItem.MontoItem = ((decimal)(240000));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(primerItem);
            totales.MntExpoyAsim = ((decimal)(240000));

            totales.MntTotal = ((decimal)(240000));

            // One line was appended, so the count is 1.
            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
        }
        
        /// <summary>
        /// Creates a numbered export remito: the same issuer, receiver and currency as
        /// CrearERemitoExportacion, plus series key 24501 and number 955001. It sets TipoCFE 1,
        /// ClauVenta key 25141 and ModVenta and ViaTransp 1, where the unnumbered remito uses 0. It
        /// returns the CFE without lines; a remito Cargar method adds them. A null empresa, Rut or
        /// RazonSocial throws at Trim.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearERemitoExportacionNumerado(BelreVex.Cfe.Common.Entities.Empresa empresa)
        {
            
            // A single DateTime.Now reading feeds SetDate, so the date parts cannot come from two
            // different days.
            System.DateTime ahora = System.DateTime.Now;
            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE();
            // ERem_Exp must be assigned before the next line reads its Encabezado.
            cfe.ERem_Exp = new Cylarix.LibUcfe.Xml.ERem_Exp();
            
            Cylarix.LibUcfe.Xml.IdDoc_Rem_Exp idDoc = cfe.ERem_Exp.Encabezado.IdDoc;
            idDoc.TipoCFE = ((Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Rem_Exp_TipoCFE)(1));

            
            idDoc.Serie = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24501)));
            idDoc.IsValidSerie = true;
            // The number differs from the numbered invoice's 954001, although both use series key
            // 24501.
            idDoc.Nro = ((LiquidTechnologies.Runtime.Net40.BigInteger)(955001));
            idDoc.IsValidNro = true;
            idDoc.FchEmis.SetDate(((short)(ahora.Year)), ((byte)(ahora.Month)), ((byte)(ahora.Day)));

            
            idDoc.ClauVenta = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25141)));
            idDoc.ModVenta = ((Cylarix.LibUcfe.Xml.Enumerations.ModVentaType)(1));
            idDoc.ViaTransp = ((Cylarix.LibUcfe.Xml.Enumerations.ViaTranspType)(1));

            
            Cylarix.LibUcfe.Xml.Emisor emisor = cfe.ERem_Exp.Encabezado.Emisor;
            // Rut and RazonSocial are trimmed, while DomicilioFiscal is copied unchanged.
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = ((LiquidTechnologies.Runtime.Net40.BigInteger)(empresa.CodigoCasaDgiPorDefecto));
            emisor.DomFiscal = empresa.DomicilioFiscal;

            
            emisor.Ciudad = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24244)));

            
            emisor.Departamento = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24244)));

            
            cfe.ERem_Exp.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp();

            
            Cylarix.LibUcfe.Xml.Receptor_Rem_Exp receptor = cfe.ERem_Exp.Encabezado.Receptor;
            receptor.TipoDocRecep = ((Cylarix.LibUcfe.Xml.Enumerations.DocType)(3));
            receptor.CodPaisRecep = ((Cylarix.LibUcfe.Xml.Enumerations.CodPaisType)(31));
            // This choice object must be created before DocRecepExt is set on it a few lines
            // below.
            receptor.Receptor_Rem_Exp_Choice = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp_Choice();
            

            
            receptor.Receptor_Rem_Exp_Choice.DocRecepExt = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24828)));


            
            receptor.RznSocRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24853)));
            receptor.DirRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24876)));
            receptor.CiudadRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24925)));
            receptor.PaisRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24944)));
            receptor.DeptoRecep = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24925)));
            
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;
            totales.TpoMoneda = ((Cylarix.LibUcfe.Xml.Enumerations.TipMonType)(150));

            // The exchange rate and currency match the other two Crear methods.
            totales.TpoCambio = ((decimal)(22));
            return cfe;
        }
        
        /// <summary>
        /// Appends three remito lines and writes their totals: 1800000 + 62500 + 30200 = 1892700,
        /// with a count of 3. It needs cfe.ERem_Exp to be set and, like the other remito detail
        /// methods, writes no MntPagar.
        /// </summary>
        private static void CargarDetalleERemitoExportacionCaso5(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Cylarix.LibUcfe.Xml.Totales_Rem_Exp totales = cfe.ERem_Exp.Encabezado.Totales;

            Cylarix.LibUcfe.Xml.Item_Rem_Exp primerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            primerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(1));
            

            
            primerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25148)));
            
            primerItem.Cantidad = ((decimal)(60000));
            
            primerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            primerItem.PrecioUnitario = ((decimal)(30));
            // 60000 × 30 = 1800000.
            primerItem.MontoItem = ((decimal)(1800000));

            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(primerItem);
            

            Cylarix.LibUcfe.Xml.Item_Rem_Exp segundoItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            segundoItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(2));

            
            segundoItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25155)));
            
            segundoItem.Cantidad = ((decimal)(250));
            
            segundoItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24310)));
            segundoItem.PrecioUnitario = ((decimal)(250));
            // 250 × 250 = 62500.
            segundoItem.MontoItem = ((decimal)(62500));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(segundoItem);

            Cylarix.LibUcfe.Xml.Item_Rem_Exp tercerItem = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();

            tercerItem.NroLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));

            
            tercerItem.NomItem = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(25162)));
            
            tercerItem.Cantidad = ((decimal)(2));
            
            tercerItem.UniMed = A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(((int)(24343)));
            tercerItem.PrecioUnitario = ((decimal)(15100));
            // 2 × 15100 = 30200; this line uses unit key 24343, while the first two use 24310.
            tercerItem.MontoItem = ((decimal)(30200));
            ((LiquidTechnologies.Runtime.Net40.XmlTemplatedCollectionBase<Cylarix.LibUcfe.Xml.Item_Rem_Exp>)(cfe.ERem_Exp.Detalle.Item)).Add(tercerItem);
            // 1800000 + 62500 + 30200 = 1892700, repeated in MntTotal.
            totales.MntExpoyAsim = ((decimal)(1892700));

            totales.MntTotal = ((decimal)(1892700));

            // Three lines were appended, numbered 1 to 3, so the count is 3.
            totales.CantLinDet = ((LiquidTechnologies.Runtime.Net40.BigInteger)(3));
        }
    }
}
