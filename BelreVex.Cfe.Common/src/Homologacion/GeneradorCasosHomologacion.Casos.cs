/*
 * Gives each homologation builder name a one-line body that forwards to a builder in the class's
 * other parts, or throws. Creators take an Empresa and return a CFE; fills take that CFE and
 * change it in place, so one fill's changes are visible to the next fill run on the same object.
 * Builders with no target throw through SinDatosDelCaso, and ClauVentaType.Item2 throws when read,
 * so a case ends at the first such call with a NotSupportedException.
 */
using System;
using Cylarix.LibUcfe.Xml;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// The builders LlenarCasoPrueba names, joined to the pieces that hold them under other names.
    /// A family's builders are joined where one piece holds exactly its set: the creator, its fill
    /// methods in the order the cases call them, and one contingency (2xx) creator with its fill for
    /// the family's individual-consumption case. Where no piece holds a case's data, or several
    /// pieces could hold it and none says which, the builder stops with SinDatosDelCaso. Beyond
    /// that, 020's model reads a hidden string (an element name) when it builds the header of an
    /// e-Factura, export e-Factura, e-Remito, export e-Remito or e-Resguardo, so those cases stop
    /// there, and the unit "unidad" of the e-Boleta fills (and of case 1.1.2's exempt lines)
    /// breaks the model's four-character UniMed: of the joined cases, the other e-Ticket ones
    /// (101, 102, 103, 201, 131, 132, 133) build.
    /// </summary>
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Returns rather than throws, so each builder writes throw SinDatosDelCaso(...) and the
        /// compiler sees a method that ends in a throw, which lets the CFE-returning creators
        /// compile with no return statement. Because .NET records the stack trace where the
        /// exception is thrown, the trace points at the builder itself.
        /// </summary>
        private static Exception SinDatosDelCaso(string constructor)
        {
            // The message embeds the builder name passed in, such as CrearCfeFacExp, so the
            // failing step can be read from the message alone.
            return new NotSupportedException("Los datos del caso de homologación (" + constructor + ") no están en esta instalación.");
        }

        #region e-Ticket: GeneradorCasosHomologacion.cs (101) and .NotasYContingenciaETicket (102, 103, 201)
        /// <summary>
        /// The creator forwards the Empresa untouched and returns whatever CFE the target builds.
        /// </summary>
        private static CFE CrearCfe(Empresa emp) { return ObtenerCFEXmlStandard(emp); }
        /// <summary>
        /// The numbers in the paired names do not match: ETck5 goes to complementarETicket2 and
        /// ETck13 to complementarETicket4, so look up the target here rather than inferring it from
        /// the case name.
        /// </summary>
        private static void LlenarCasoPruebaETck1(CFE cfe) { complementarETicket1(cfe); }
        private static void LlenarCasoPruebaETck5(CFE cfe) { complementarETicket2(cfe); }
        private static void LlenarCasoPruebaETck7(CFE cfe) { complementarETicket3(cfe); }
        private static void LlenarCasoPruebaETck13(CFE cfe) { complementarETicket4(cfe); }

        private static CFE CrearCfeNotaCredito(Empresa emp) { return GenerarXmlCfeHa001(emp); }
        /// <summary>
        /// Both credit-note pairs run on a CFE from the one creator above, which builds from the
        /// HA001 target: ETck6 and ETck1 forward to HA001 fills, ETck9 and ETck8 to HA002 fills.
        /// </summary>
        private static void LlenarCasoPruebaNotaCreditoETck6(CFE cfe) { GenLinDetalleTck1_HA001(cfe); }
        private static void LlenarCasoPruebaNotaCreditoETck1(CFE cfe) { GenReferenciaTck1_HA001(cfe); }
        private static void LlenarCasoPruebaNotaCreditoETck9(CFE cfe) { GenLinDetalleTck2_HA002(cfe); }
        private static void LlenarCasoPruebaNotaCreditoETck8(CFE cfe) { GenReferenciaGlobalTck2_HA002(cfe); }

        /// <summary>
        /// As with credit notes, the HA004 fills (ETicket2, ETicket5) run on a CFE made by this
        /// HA003 creator.
        /// </summary>
        private static CFE CrearCfeNotaDebito(Empresa emp) { return GenerarXmlCfeHa003(emp); }
        private static void LlenarCasoPruebaNotaDebitoETicket1(CFE cfe) { GenLinDetalleTck3_HA003(cfe); }
        private static void LlenarCasoPruebaNotaDebitoETicket4(CFE cfe) { GenReferenciaTck3_HA003(cfe); }
        private static void LlenarCasoPruebaNotaDebitoETicket2(CFE cfe) { GenLinDetalleTck4_HA004(cfe); }
        private static void LlenarCasoPruebaNotaDebitoETicket5(CFE cfe) { GenReferenciaGlobalTck4_HA004(cfe); }

        /// <summary>
        /// The consumption case has one creator and one fill, both taken from the HA007 targets.
        /// </summary>
        private static CFE CrearConsumo(Empresa emp) { return GenerarXmlCfeHa007(emp); }
        private static void LlenarCasoPruebaEConsumo1(CFE cfe) { GenLinDetalleTck7_HA007(cfe); }
        #endregion

        #region e-Factura, its notes and e-Factura por cuenta ajena: .NotasEFactura, .DocumentosSimples and .EFacturaYEBoleta hold e-Factura sets whose fills match none of these cases by name
        /// <summary>
        /// Every builder in this region throws on entry, before reading emp or cfe, so it neither
        /// creates nor changes a CFE.
        /// </summary>
        private static CFE CrearCfeEFactura(Empresa emp, bool filiales) { throw SinDatosDelCaso("CrearCfeEFactura"); }
        private static void LlenarCasoPruebaEFact1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFact1"); }
        private static void LlenarCasoPruebaEFact8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFact8"); }
        private static void LlenarCasoPruebaEFactRetRet(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFactRetRet"); }
        private static void LlenarCasoPruebaEFactComPse(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFactComPse"); }
        private static CFE CrearCfeNotaCreditoEFactura(Empresa emp) { throw SinDatosDelCaso("CrearCfeNotaCreditoEFactura"); }
        private static void LlenarCasoPruebaNotaCreditoEFact8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFact8"); }
        private static void LlenarCasoPruebaNotaCreditoEFact1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFact1"); }
        private static void LlenarCasoPruebaNotaCreditoEFact13(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFact13"); }
        private static void LlenarCasoPruebaNotaCreditoEFact11(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFact11"); }
        private static CFE CrearCfeNotaDebitoEFactura(Empresa emp) { throw SinDatosDelCaso("CrearCfeNotaDebitoEFactura"); }
        private static void LlenarCasoPruebaNotaDebitoEFactura1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFactura1"); }
        private static void LlenarCasoPruebaNotaDebitoEFactura8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFactura8"); }
        private static void LlenarCasoPruebaNotaDebitoEFactura10(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFactura10"); }
        private static void LlenarCasoPruebaNotaDebitoEFactura13(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFactura13"); }
        private static CFE CrearConsumoEFactura(Empresa emp) { throw SinDatosDelCaso("CrearConsumoEFactura"); }
        private static void LlenarCasoPruebaEConsumo5(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEConsumo5"); }

        /// <summary>
        /// The cuenta-ajena builders throw the same way, including the adjustment step that takes
        /// both the Empresa and the CFE.
        /// </summary>
        private static CFE CrearCfeEFacturaCtaAj(Empresa emp) { throw SinDatosDelCaso("CrearCfeEFacturaCtaAj"); }
        private static void LlenarCasoPruebaEFacturaCtaAj1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaCtaAj1"); }
        private static void LlenarCasoPruebaEFacturaCtaAj8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaCtaAj8"); }
        private static void LlenarCasoPruebaEFacturaCtaAjRetRet(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaCtaAjRetRet"); }
        private static void LlenarCasoPruebaEFacturaCtaAjComPse(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaCtaAjComPse"); }
        private static void AdjuntarAjustesEFacturaCtaAj(Empresa emp, CFE cfe) { throw SinDatosDelCaso("AdjuntarAjustesEFacturaCtaAj"); }
        private static CFE CrearCfeEFacturaCtaAjNotaCredito(Empresa emp) { throw SinDatosDelCaso("CrearCfeEFacturaCtaAjNotaCredito"); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaCtaAj8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFacturaCtaAj8"); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaCtaAj1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFacturaCtaAj1"); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaCtaAj13(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFacturaCtaAj13"); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaCtaAj11(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFacturaCtaAj11"); }
        private static CFE CrearCfeEFacturaCtaAjNotaDebito(Empresa emp) { throw SinDatosDelCaso("CrearCfeEFacturaCtaAjNotaDebito"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaCtaAj1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaCtaAj1"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaCtaAj8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaCtaAj8"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaCtaAj11(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaCtaAj11"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaCtaAj13(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaCtaAj13"); }
        private static CFE ConsumoIndividualEFacturaCtaAj(Empresa emp) { throw SinDatosDelCaso("ConsumoIndividualEFacturaCtaAj"); }
        private static void LlenarCasoPruebaEConsumoCtaAj5(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEConsumoCtaAj5"); }
        #endregion

        #region e-Remito: .EFacturaYERemito (181, 281)
        /// <summary>
        /// Two creators feed the remito fills; the fills accept any CFE, so the calling case, not
        /// this code, decides which creator's CFE each fill receives.
        /// </summary>
        private static CFE CrearCfeERemito(Empresa emp) { return CrearComprobanteRemitoBase(emp); }
        private static CFE CrearCfeERemitoAccPer(Empresa emp) { return CrearComprobanteRemitoAgencia(emp); }
        private static void LlenarCasoPruebaERem1(CFE cfe) { GeneraDatos_Caso20_RE(cfe); }
        private static void LlenarCasoPruebaERemCad4(CFE cfe) { GeneraDatos_Caso21_RE(cfe); }
        private static void LlenarCasoPruebaERemAccPer1(CFE cfe) { GeneraDatos_Caso22_RE(cfe); }
        private static void LlenarCasoPruebaERemAccPer2(CFE cfe) { GeneraDatos_Caso23_RE(cfe); }
        /// <summary>
        /// The consumption case uses a third creator with its own fill, Caso26.
        /// </summary>
        private static CFE CrearConsumoERemito(Empresa emp) { return CrearComprobanteRemitoBase2(emp); }
        private static void LlenarCasoPruebaEConsumo6(CFE cfe) { GeneraDatos_Caso26_RE(cfe); }
        #endregion

        #region e-Resguardo: .EResguardo (182, 282)
        /// <summary>
        /// e-Resguardo also has two creators (Caso3 besides Caso1), and its four fills accept a CFE
        /// from either.
        /// </summary>
        private static CFE CrearCfeEResguardo(Empresa emp) { return GenerarCaso1D1eResg(emp); }
        private static CFE CrearCfeEResguardoRet2(Empresa emp) { return GenerarCaso3D1eResg(emp); }
        private static void LlenarCasoPruebaERetRet(CFE cfe) { GenerarCaso4D1eResg(cfe); }
        private static void LlenarCasoPruebaERetRetFP(CFE cfe) { GenerarCaso5D1eResg(cfe); }
        private static void LlenarCasoPruebaERetItem(CFE cfe) { GenerarCaso6D1eResg(cfe); }
        private static void LlenarCasoPruebaERetRet2(CFE cfe) { GenerarCaso7D1eResg(cfe); }
        private static CFE CrearConsumoEResguardo(Empresa emp) { return GenerarCaso10D1eResg(emp); }
        private static void LlenarCasoPruebaEConsumo7(CFE cfe) { GenerarCaso11D1eResg(cfe); }
        #endregion

        #region e-Factura de exportación: only its first credit note has one set (.EFacturaExportacion, 122); .EResguardo, .EFacturaExportacion and .EFacturaYERemitoExportacion hold several 121 sets that match none of the cases by name
        /// <summary>
        /// Exp1 and Exp2 forward while Exp6 and Exp7 throw, so a case that runs the forwarding
        /// fills first has already changed the CFE when the exception arrives.
        /// </summary>
        private static CFE CrearCfeNotaCreditoExp(Empresa emp) { return GenerarNotaCreditoExportacion(emp); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaExp1(CFE cfe) { GenerarDetalleVentasNotaCreditoExportacion(cfe); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaExp2(CFE cfe) { GenerarReferenciaNotaCreditoExportacion(cfe); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaExp6(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFacturaExp6"); }
        private static void LlenarCasoPruebaNotaCreditoEFacturaExp7(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaCreditoEFacturaExp7"); }

        /// <summary>
        /// The export e-Factura, its debit note and its consumption case throw at every builder.
        /// </summary>
        private static CFE CrearCfeFacExp(Empresa emp) { throw SinDatosDelCaso("CrearCfeFacExp"); }
        private static void LlenarCasoPruebaEFacturaExp1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaExp1"); }
        private static void LlenarCasoPruebaEFacturaExp4(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaExp4"); }
        private static void LlenarCasoPruebaEFacturaExp7(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaExp7"); }
        private static void LlenarCasoPruebaEFacturaExpVetPer(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaExpVetPer"); }
        private static void LlenarCasoPruebaEFacturaExpCom(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaExpCom"); }
        private static void LlenarCasoPruebaEFacturaExpComPer(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEFacturaExpComPer"); }
        private static CFE CrearCfeNotaDebitoExp(Empresa emp) { throw SinDatosDelCaso("CrearCfeNotaDebitoExp"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaExp1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaExp1"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaExp3(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaExp3"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaExp6(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaExp6"); }
        private static void LlenarCasoPruebaNotaDebitoEFacturaExp8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoEFacturaExp8"); }
        private static CFE ConsumoIndividualEFacturaExp(Empresa emp) { throw SinDatosDelCaso("ConsumoIndividualEFacturaExp"); }
        private static void LlenarCasoPruebaEConsumo8(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEConsumo8"); }
        #endregion

        #region e-Remito de exportación: .EFacturaYERemitoExportacion (124, 224), whose builders read hidden strings
        /// <summary>
        /// These lines only forward; any exception on this path is raised inside the targets they
        /// call.
        /// </summary>
        private static CFE CrearCfeRemitoExp(Empresa emp) { return CrearERemitoExportacion(emp); }
        private static void LlenarCasoPruebaERemitoExp4(CFE cfe) { CargarDetalleERemitoExportacionCaso1(cfe); }
        private static void LlenarCasoPruebaERemitoExp5(CFE cfe) { CargarDetalleERemitoExportacionCaso2(cfe); }
        private static void LlenarCasoPruebaERemitoExpComPerCom(CFE cfe) { CargarDetalleERemitoExportacionCaso3(cfe); }
        private static void LlenarCasoPruebaERemitoExpComPerAyB(CFE cfe) { CargarDetalleERemitoExportacionCaso4(cfe); }
        /// <summary>
        /// The consumption case uses a numbered creator, separate from the plain export remito
        /// creator above.
        /// </summary>
        private static CFE ConsumoIndividualERemitoExp(Empresa emp) { return CrearERemitoExportacionNumerado(emp); }
        private static void LlenarCasoPruebaEConsumo9(CFE cfe) { CargarDetalleERemitoExportacionCaso5(cfe); }
        #endregion

        #region e-Ticket por cuenta ajena: .ETicketCuentaAjena (131, 132, 133)
        /// <summary>
        /// GenerarCaso1 to 4 serve the suffixes 1, 5, 7 and 13 in that order, the same suffixes the
        /// plain e-Ticket fills use.
        /// </summary>
        private static CFE CrearCfeCtaAj(Empresa emp) { return GetEncabezado(emp); }
        private static void LlenarCasoPruebaETckCtaAj1(CFE cfe) { GenerarCaso1(cfe); }
        private static void LlenarCasoPruebaETckCtaAj5(CFE cfe) { GenerarCaso2(cfe); }
        private static void LlenarCasoPruebaETckCtaAj7(CFE cfe) { GenerarCaso3(cfe); }
        private static void LlenarCasoPruebaETckCtaAj13(CFE cfe) { GenerarCaso4(cfe); }
        /// <summary>
        /// Unlike the fills, this step also needs the Empresa, and forwards both arguments to
        /// SetCompleFiscal.
        /// </summary>
        private static void AdjuntarAjustesETicketCtaAj(Empresa emp, CFE cfe) { SetCompleFiscal(emp, cfe); }

        /// <summary>
        /// GenerarCaso5 to 8 serve the suffixes 6, 1, 9 and 8 in that order, matching the plain
        /// e-Ticket credit note.
        /// </summary>
        private static CFE CrearCfeCtaAjNotaCredito(Empresa emp) { return GetEncabezadoCaso5(emp); }
        private static void LlenarCasoPruebaNotaCreditoETckCtaAj6(CFE cfe) { GenerarCaso5(cfe); }
        private static void LlenarCasoPruebaNotaCreditoETckCtaAj1(CFE cfe) { GenerarCaso6(cfe); }
        private static void LlenarCasoPruebaNotaCreditoETckCtaAj9(CFE cfe) { GenerarCaso7(cfe); }
        private static void LlenarCasoPruebaNotaCreditoETckCtaAj8(CFE cfe) { GenerarCaso8(cfe); }

        /// <summary>
        /// Only this creator and the fills for suffixes 1 and 4 forward; suffixes 2 and 5 and both
        /// consumption builders throw.
        /// </summary>
        private static CFE CrearCfeCtaAjNotaDebito(Empresa emp) { return GetEncabezadoCaso9(emp); }
        private static void LlenarCasoPruebaNotaDebitoETicketCtaAj1(CFE cfe) { GenerarCaso9(cfe); }
        private static void LlenarCasoPruebaNotaDebitoETicketCtaAj4(CFE cfe) { GenerarCaso10(cfe); }
        private static void LlenarCasoPruebaNotaDebitoETicketCtaAj2(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoETicketCtaAj2"); }
        private static void LlenarCasoPruebaNotaDebitoETicketCtaAj5(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaNotaDebitoETicketCtaAj5"); }
        private static CFE ConsumoIndividualETicketCtaAj(Empresa emp) { throw SinDatosDelCaso("ConsumoIndividualETicketCtaAj"); }
        private static void LlenarCasoPruebaEConsumoCtaAj1(CFE cfe) { throw SinDatosDelCaso("LlenarCasoPruebaEConsumoCtaAj1"); }
        #endregion

        #region e-Boleta de compra: creators of .EFacturaYEBoleta (151, 251), fills of .EBoletaCompra
        /// <summary>
        /// The fills skip target numbers (2, 3, 4, then 9 to 14), so read the pairing from this
        /// list.
        /// </summary>
        private static CFE CrearCfeEBoletaCompra(Empresa emp) { return CrearEBoleta(emp); }
        private static CFE CrearCfeEBoletaCompraExtAus(Empresa emp) { return CrearEBoletaMixtaSinIndFact(emp); }
        private static void LlenarCasoPruebaEBC1(CFE cfe) { CasoNro2(cfe); }
        private static void LlenarCasoPruebaEBCCap(CFE cfe) { CasoNro3(cfe); }
        private static void LlenarCasoPruebaEBCExtAus(CFE cfe) { CasoNro4(cfe); }
        private static void LlenarCasoPruebaEBCSreRetPerc(CFE cfe) { CasoNro9(cfe); }
        private static void LlenarCasoPruebaNCEBC1(CFE cfe) { CasoNro10(cfe); }
        private static void LlenarCasoPruebaNCEBCCap(CFE cfe) { CasoNro11(cfe); }
        private static void LlenarCasoPruebaNDEBC1(CFE cfe) { CasoNro12(cfe); }
        private static void LlenarCasoPruebaNDEBCCap(CFE cfe) { CasoNro13(cfe); }
        /// <summary>
        /// The only fill with an extra argument: the caller's casoNro goes unchanged to
        /// AgregarReferencia.
        /// </summary>
        private static void LlenarCasoPruebaNCEBCRefDocCFE(CFE cfe, int casoNro) { AgregarReferencia(cfe, casoNro); }
        /// <summary>
        /// The consumption creator is the ConIndFact counterpart of the SinIndFact creator used for
        /// ExtAus.
        /// </summary>
        private static CFE ConsumoIndividualEBoletaCompra(Empresa emp) { return CrearEBoletaMixtaConIndFact(emp); }
        private static void LlenarCasoPruebaEConsumoEBC1(CFE cfe) { CasoNro14(cfe); }
        #endregion
    }

    /// <summary>
    /// The sale clause of the export remito cases 6.1.3 and 6.1.4 (IdDoc.ClauVenta, a text in the
    /// XML model): no file holds its value, so these cases stop here.
    /// </summary>
    internal static class ClauVentaType
    {
        /// <summary>
        /// The getter throws on every read and returns nothing, so any code that reads Item2 stops
        /// at that read.
        /// </summary>
        internal static string Item2
        {
            get { throw new NotSupportedException("La cláusula de venta de los casos de remito de exportación no está en esta instalación."); }
        }
    }
}
