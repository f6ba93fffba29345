/*
 * Runs a requested set of homologation test cases for electronic fiscal receipts (CFE) and returns
 * one combined outcome with the text the cases produced. Generar resolves the terminal to its
 * register, branch and company, then walks a fixed sequence of case blocks. For each selected case
 * it either builds a sample with GenerarCfeEjemplo and passes it to GenerarCaso, or builds a
 * summarized annulment record for GenerarCasoAnulacionResumido. All cases share one timestamp, the
 * terminal, the commerce code, the two mode flags and one StringBuilder that collects their
 * output, while a running boolean combines their results. A separate report case generates and
 * looks up the day's report and may force a UCFE service to run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Modulos;
using Cylarix.LibUcfe.Xml;

namespace BelreVex.Cfe.Common.Homologacion {
    public static partial class GeneradorCasosHomologacion {
        public static ResultadoGeneradorCasosHomologacion Generar(string terminal, string caso, bool esSimplificado, bool unSoloSobre)
        {
            // A null or empty terminal fails at once with a message, before any lookup or case
            // runs.
            if (String.IsNullOrEmpty(terminal))
                return new ResultadoGeneradorCasosHomologacion(false, "Punto control");

            // The terminal string is the key for the register. When no register is found, the call
            // fails with a message built around the terminal value, and no case runs.
            var caja = Caja.Get(terminal);
            if (caja == null)
                return new ResultadoGeneradorCasosHomologacion(false, "Punto control" + terminal + "Punto control");

            // The branch comes from the register's IdSucursal and the company from the branch's
            // IdEmpresa. The branch's commerce code goes to every GenerarCaso call, and the
            // company feeds both sample building and the IdEmpresa of every annulment record.
            var sucursal = Sucursal.Get(caja.IdSucursal);
            var codigoComercio = sucursal.CodigoComercio;
            var empresa = Empresa.Get(sucursal.IdEmpresa);

            // cfe is reused across cases. Each issued case overwrites it with the sample
            // GenerarCfeEjemplo returns for that case constant just before passing it to
            // GenerarCaso.
            CFE cfe;
            // now is read once, so every case in a single call receives the same timestamp.
            // Annulment records and the report case use only its date part, built from year, month
            // and day, with the time at midnight.
            DateTime now = DateTime.Now;

            // Each group flag is true when caso equals that group's literal. A group flag or cAll
            // switches on every case in its block, and a single case still runs when caso equals
            // that case's own constant.
            bool cETicket = caso == "Punto control";
            bool cEFactura = caso == "Punto control";
            bool cERemito = caso == "Punto control";
            bool cEResguardo = caso == "Punto control";
            bool cEFacturaExp = caso == "Punto control";
            bool cERemitoExp = caso == "Punto control";
            bool cETicketCtaAj = caso == "Punto control";
            bool cEFacturaCtaAj = caso == "Punto control";
            bool cEBoletaCompra = caso == "Punto control";
            // cAll reaches every case block below but not the report case at the end, which checks
            // caso against CasoReporte alone.
            bool cAll = caso == "Punto control";

            bool todosOK = true;
            // sb is the single output sink shared by every case. Its full text becomes the result
            // message, so output from all cases that were actually called ends up in one string.
            StringBuilder sb = new StringBuilder();

            //ETicket
            if (cETicket || cAll || caso == CasoETicket1) {
                // e-Ticket
                cfe = GenerarCfeEjemplo(empresa, CasoETicket1);
                todosOK = GenerarCaso(CasoETicket1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoETicket2) {
                cfe = GenerarCfeEjemplo(empresa, CasoETicket2);
                todosOK = todosOK && GenerarCaso(CasoETicket2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoETicket3) {
                // e-Ticket
                cfe = GenerarCfeEjemplo(empresa, CasoETicket3);
                todosOK = todosOK && GenerarCaso(CasoETicket3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoETicket4) {
                // e-Ticket
                cfe = GenerarCfeEjemplo(empresa, CasoETicket4);
                todosOK = todosOK && GenerarCaso(CasoETicket4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // The annulment number depends on the mode: 2 when esSimplificado is true and 5
            // otherwise. The record carries today's date at midnight, the company id, type ETicket
            // and the series literal.
            if (cETicket || cAll || caso == CasoETicket5) {
                // e-Ticket
                if (esSimplificado)
                    todosOK = todosOK && GenerarCasoAnulacionResumido(CasoETicket5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.ETicket, Serie = "Punto control", Numero = 2}, sb);
                else
                    todosOK = todosOK && GenerarCasoAnulacionResumido(CasoETicket5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.ETicket, Serie = "Punto control", Numero = 5}, sb);
            }
            // The credit-note cases build their samples and run through GenerarCaso exactly like
            // the issued tickets above, each with its own case constant.
            if (cETicket || cAll || caso == CasoNcETicket1) {
                // NC e-Ticket
                cfe = GenerarCfeEjemplo(empresa, CasoNcETicket1);
                todosOK = todosOK && GenerarCaso(CasoNcETicket1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoNcETicket2) {
                // NC e-Ticket
                cfe = GenerarCfeEjemplo(empresa, CasoNcETicket2);
                todosOK = todosOK && GenerarCaso(CasoNcETicket2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoNcETicket3) {
                // Anulacion NC e-Ticket
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNcETicket3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe =CfeTypes.NotaCreditoETicket, Serie = "Punto control", Numero = 3 }, sb);
            }
            // Debit-note cases follow the same pattern as the credit notes: two issued samples,
            // then an annulment with number 3.
            if (cETicket || cAll || caso == CasoNdETicket1) {
                cfe = GenerarCfeEjemplo(empresa, CasoNdETicket1);
                todosOK = todosOK && GenerarCaso(CasoNdETicket1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoNdETicket2) {
                // ND e-Ticket
                cfe = GenerarCfeEjemplo(empresa, CasoNdETicket2);
                todosOK = todosOK && GenerarCaso(CasoNdETicket2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicket || cAll || caso == CasoNdETicket3) {
                // Anulacion ND e-Ticket
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNdETicket3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaDebitoETicket, Serie = "Punto control", Numero = 3}, sb);
            }
            // The query case is built and sent through GenerarCaso like an issued case, using its
            // own case constant to choose the sample.
            if (cETicket || cAll || caso == CasoETicketCon) {
                // Consulta
                cfe = GenerarCfeEjemplo(empresa, CasoETicketCon);
                todosOK = todosOK && GenerarCaso(CasoETicketCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // EFactura
            if (cEFactura || cAll || caso == CasoEFactura1) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFactura1, esSimplificado);
                // Only the first e-Factura sample is built with esSimplificado passed to
                // GenerarCfeEjemplo, so that sample can differ between modes. Every other sample
                // in this method is built without the mode.
                todosOK = todosOK && GenerarCaso(CasoEFactura1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFactura || cAll || caso == CasoEFactura2) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFactura2);
                todosOK = todosOK && GenerarCaso(CasoEFactura2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }

            if (cEFactura || cAll || caso == CasoEFactura3) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFactura3);
                todosOK = todosOK && GenerarCaso(CasoEFactura3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFactura || cAll || caso == CasoEFactura4) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFactura4);
                todosOK = todosOK && GenerarCaso(CasoEFactura4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // The e-Factura annulment uses number 5 in both modes, unlike the e-Ticket annulment,
            // which switches to 2 in simplified mode.
            if (cEFactura || cAll || caso == CasoEFactura5) {
                // e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoEFactura5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.EFactura, Serie = "Punto control", Numero = 5}, sb);
            }
            // The e-Factura credit and debit notes mirror the e-Ticket notes: two issued samples
            // each, then an annulment of the note type with number 3.
            if (cEFactura || cAll || caso == CasoNcEFactura1) {
                // NC e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNcEFactura1);
                todosOK = todosOK && GenerarCaso(CasoNcEFactura1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFactura || cAll || caso == CasoNcEFactura2) {
                // NC e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNcEFactura2);
                todosOK = todosOK && GenerarCaso(CasoNcEFactura2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFactura || cAll || caso == CasoNcEFactura3) {
                // Anulacion NC e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNcEFactura3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaCreditoEFactura, Serie = "Punto control", Numero = 3}, sb);
            }
            if (cEFactura || cAll || caso == CasoNdEFactura1) {
                // ND e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNdEFactura1);
                todosOK = todosOK && GenerarCaso(CasoNdEFactura1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFactura || cAll || caso == CasoNdEFactura2) {
                // ND e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNdEFactura2);
                todosOK = todosOK && GenerarCaso(CasoNdEFactura2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFactura || cAll || caso == CasoNdEFactura3) {
                // Anulacion ND e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNdEFactura3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaDebitoEFactura, Serie = "Punto control", Numero = 3}, sb);
            }
            // The e-Factura query closes this block and is skipped, like the rest of the block, if
            // an earlier case failed.
            if (cEFactura || cAll || caso == CasoEFacturaCon) {
                // Consulta e-factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaCon);
                todosOK = todosOK && GenerarCaso(CasoEFacturaCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // e-Remito
            if (cERemito || cAll || caso == CasoERemito1) {
                // The e-Remito block has four issued cases, an annulment with number 5 and a
                // query, and contains no credit or debit notes.
                cfe = GenerarCfeEjemplo(empresa, CasoERemito1);
                todosOK = todosOK && GenerarCaso(CasoERemito1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemito || cAll || caso == CasoERemito2) {
                cfe = GenerarCfeEjemplo(empresa, CasoERemito2);
                todosOK = todosOK && GenerarCaso(CasoERemito2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemito || cAll || caso == CasoERemito3) {
                cfe = GenerarCfeEjemplo(empresa, CasoERemito3);
                todosOK = todosOK && GenerarCaso(CasoERemito3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemito || cAll || caso == CasoERemito4) {
                cfe = GenerarCfeEjemplo(empresa, CasoERemito4);
                todosOK = todosOK && GenerarCaso(CasoERemito4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemito || cAll || caso == CasoERemito5) {
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoERemito5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.ERemito, Serie = "Punto control", Numero = 5}, sb);
            }
            if (cERemito || cAll || caso == CasoERemitoCon) {
                // Consulta e-Remito
                cfe = GenerarCfeEjemplo(empresa, CasoERemitoCon);
                todosOK = todosOK && GenerarCaso(CasoERemitoCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // e-Resguardo
            if (cEResguardo || cAll || caso == CasoEResguardo1) {
                // The e-Resguardo block has the same shape as e-Remito: four issued cases, an
                // annulment with number 5, and a query.
                cfe = GenerarCfeEjemplo(empresa, CasoEResguardo1);
                todosOK = todosOK && GenerarCaso(CasoEResguardo1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEResguardo || cAll || caso == CasoEResguardo2) {
                cfe = GenerarCfeEjemplo(empresa, CasoEResguardo2);
                todosOK = todosOK && GenerarCaso(CasoEResguardo2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEResguardo || cAll || caso == CasoEResguardo3) {
                cfe = GenerarCfeEjemplo(empresa, CasoEResguardo3);
                todosOK = todosOK && GenerarCaso(CasoEResguardo3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEResguardo || cAll || caso == CasoEResguardo4) {
                cfe = GenerarCfeEjemplo(empresa, CasoEResguardo4);
                todosOK = todosOK && GenerarCaso(CasoEResguardo4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // The e-Resguardo annulment uses type EResguardo and number 5, with the same date and
            // company as the others.
            if (cEResguardo || cAll || caso == CasoEResguardo5) {
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoEResguardo5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.EResguardo, Serie = "Punto control", Numero = 5}, sb);
            }
            if (cEResguardo || cAll || caso == CasoEResguardoCon) {
                // Consulta e-Resguardo
                cfe = GenerarCfeEjemplo(empresa, CasoEResguardoCon);
                todosOK = todosOK && GenerarCaso(CasoEResguardoCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // e-Factura Exportacion
            if (cEFacturaExp || cAll || caso == CasoEFacturaExp1) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaExp1);
                // The export e-Factura block mirrors the domestic e-Factura block step by step,
                // using the export case constants and the EFacturaExp family of types.
                todosOK = todosOK && GenerarCaso(CasoEFacturaExp1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFacturaExp || cAll || caso == CasoEFacturaExp2) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaExp2);
                todosOK = todosOK && GenerarCaso(CasoEFacturaExp2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFacturaExp || cAll || caso == CasoEFacturaExp3) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaExp3);
                todosOK = todosOK && GenerarCaso(CasoEFacturaExp3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFacturaExp || cAll || caso == CasoEFacturaExp4) {
                // e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaExp4);
                todosOK = todosOK && GenerarCaso(CasoEFacturaExp4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // The export annulment uses number 5 and type EFacturaExp. Unlike the first domestic
            // e-Factura sample, no sample in this block receives esSimplificado.
            if (cEFacturaExp || cAll || caso == CasoEFacturaExp5) {
                // e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoEFacturaExp5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.EFacturaExp, Serie = "Punto control", Numero = 5}, sb);
            }
            if (cEFacturaExp || cAll || caso == CasoNcEFacturaExp1) {
                // NC e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNcEFacturaExp1);
                todosOK = todosOK && GenerarCaso(CasoNcEFacturaExp1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFacturaExp || cAll || caso == CasoNcEFacturaExp2) {
                // NC e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNcEFacturaExp2);
                todosOK = todosOK && GenerarCaso(CasoNcEFacturaExp2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // Export note annulments use number 3 with NotaCreditoEFacturaExp here and
            // NotaDebitoEFacturaExp below.
            if (cEFacturaExp || cAll || caso == CasoNcEFacturaExp3) {
                // Anulacion NC e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNcEFacturaExp3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaCreditoEFacturaExp, Serie = "Punto control", Numero = 3}, sb);
            }
            if (cEFacturaExp || cAll || caso == CasoNdEFacturaExp1) {
                // ND e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNdEFacturaExp1);
                todosOK = todosOK && GenerarCaso(CasoNdEFacturaExp1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFacturaExp || cAll || caso == CasoNdEFacturaExp2) {
                // ND e-Factura
                cfe = GenerarCfeEjemplo(empresa, CasoNdEFacturaExp2);
                todosOK = todosOK && GenerarCaso(CasoNdEFacturaExp2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cEFacturaExp || cAll || caso == CasoNdEFacturaExp3) {
                // Anulacion ND e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNdEFacturaExp3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaDebitoEFacturaExp, Serie = "Punto control", Numero = 3}, sb);
            }
            if (cEFacturaExp || cAll || caso == CasoEFacturaExpCon) {
                // Consulta e-factura
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaExpCon);
                todosOK = todosOK && GenerarCaso(CasoEFacturaExpCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // e-Remito Exportacion
            if (cERemitoExp || cAll || caso == CasoERemitoExp1) {
                // The export e-Remito block mirrors the domestic e-Remito block: four issued
                // cases, an annulment with number 5 of type ERemitoExp, and a query.
                cfe = GenerarCfeEjemplo(empresa, CasoERemitoExp1);
                todosOK = todosOK && GenerarCaso(CasoERemitoExp1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemitoExp || cAll || caso == CasoERemitoExp2) {
                cfe = GenerarCfeEjemplo(empresa, CasoERemitoExp2);
                todosOK = todosOK && GenerarCaso(CasoERemitoExp2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemitoExp || cAll || caso == CasoERemitoExp3) {
                cfe = GenerarCfeEjemplo(empresa, CasoERemitoExp3);
                todosOK = todosOK && GenerarCaso(CasoERemitoExp3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemitoExp || cAll || caso == CasoERemitoExp4) {
                cfe = GenerarCfeEjemplo(empresa, CasoERemitoExp4);
                todosOK = todosOK && GenerarCaso(CasoERemitoExp4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cERemitoExp || cAll || caso == CasoERemitoExp5) {
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoERemitoExp5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.ERemitoExp, Serie = "Punto control", Numero = 5}, sb);
            }
            if (cERemitoExp || cAll || caso == CasoERemitoExpCon) {
                // Consulta e-Remito
                cfe = GenerarCfeEjemplo(empresa, CasoERemitoExpCon);
                todosOK = todosOK && GenerarCaso(CasoERemitoExpCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }

            //ETicket
            if (cETicketCtaAj || cAll || caso == CasoETicketCtaAj1) {// e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoETicketCtaAj1);
                // This case is called before the && check, so it runs even after an earlier
                // failure, and its result is combined with the accumulated flag.
                todosOK = GenerarCaso(CasoETicketCtaAj1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cETicketCtaAj || cAll || caso == CasoETicketCtaAj2) {
                cfe = GenerarCfeEjemplo(empresa, CasoETicketCtaAj2);
                // Cases 2 and 4 pass an extra trailing true to GenerarCaso, which cases 1 and 3 do
                // not.
                todosOK = GenerarCaso(CasoETicketCtaAj2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre, true) && todosOK;
            }
            if (cETicketCtaAj || cAll || caso == CasoETicketCtaAj3) {// e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoETicketCtaAj3);
                todosOK = GenerarCaso(CasoETicketCtaAj3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cETicketCtaAj || cAll || caso == CasoETicketCtaAj4) {// e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoETicketCtaAj4);
                todosOK = GenerarCaso(CasoETicketCtaAj4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre, true) && todosOK;
            }
            if (cETicketCtaAj || cAll || caso == CasoETicketCtaAj5) {
                // e-Ticket
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoETicketCtaAj5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.ETicketCtaAjena, Serie = "Punto control", Numero = 5}, sb);
            }
            // The third-party notes follow the same order as the domestic tickets: two issued
            // notes, then an annulment with number 3.
            if (cETicketCtaAj || cAll || caso == CasoNcETicketCtaAj1) {// NC e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNcETicketCtaAj1);
                todosOK = todosOK && GenerarCaso(CasoNcETicketCtaAj1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicketCtaAj || cAll || caso == CasoNcETicketCtaAj2) {// NC e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNcETicketCtaAj2);
                todosOK = todosOK && GenerarCaso(CasoNcETicketCtaAj2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // The annulment uses type NotaCreditoETicketCtaAjena with number 3.
            if (cETicketCtaAj || cAll || caso == CasoNcETicketCtaAj3) {// Anulacion NC e-Ticket - Adquirente cuenta ajena
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNcETicketCtaAj3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaCreditoETicketCtaAjena, Serie = "Punto control", Numero = 3 }, sb);
            }
            if (cETicketCtaAj || cAll || caso == CasoNdETicketCtaAj1) {// ND e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNdETicketCtaAj1);
                todosOK = todosOK && GenerarCaso(CasoNdETicketCtaAj1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicketCtaAj || cAll || caso == CasoNdETicketCtaAj2) {// ND e-Ticket - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNdETicketCtaAj2);
                todosOK = todosOK && GenerarCaso(CasoNdETicketCtaAj2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            if (cETicketCtaAj || cAll || caso == CasoNdETicketCtaAj3) {// Anulacion ND e-Ticket - Adquirente cuenta ajena
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNdETicketCtaAj3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaDebitoETicketCtaAjena, Serie = "Punto control", Numero = 3}, sb);
            }
            // The third-party ticket query still uses the short-circuiting form, so it runs only
            // while every combined case so far succeeded.
            if (cETicketCtaAj || cAll || caso == CasoETicketCtaAjCon) {// Consulta - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoETicketCtaAjCon);
                todosOK = todosOK && GenerarCaso(CasoETicketCtaAjCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre);
            }
            // EFactura
            if (cEFacturaCtaAj || cAll || caso == CasoEFacturaCtaAj1) {// e-Factura - Adquirente cuenta ajena
                // In the third-party e-Factura block, cases 1 and 3 pass the extra trailing true,
                // the reverse of the ticket block, where cases 2 and 4 did.
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaCtaAj1);
                // As in the third-party ticket block, several cases here are called before the &&
                // check. They always run, and each result is combined with the accumulated flag.
                todosOK = GenerarCaso(CasoEFacturaCtaAj1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre, true) && todosOK;
            }
            if (cEFacturaCtaAj || cAll || caso == CasoEFacturaCtaAj2) {// e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaCtaAj2);
                todosOK = GenerarCaso(CasoEFacturaCtaAj2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }

            if (cEFacturaCtaAj || cAll || caso == CasoEFacturaCtaAj3) {// e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaCtaAj3);
                todosOK = GenerarCaso(CasoEFacturaCtaAj3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre, true) && todosOK;
            }
            if (cEFacturaCtaAj || cAll || caso == CasoEFacturaCtaAj4) {// e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaCtaAj4);
                todosOK = GenerarCaso(CasoEFacturaCtaAj4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            // This annulment keeps the short-circuiting form, so it is skipped after a failure
            // even though the issued cases around it still run.
            if (cEFacturaCtaAj || cAll || caso == CasoEFacturaCtaAj5) {
                // e-Factura
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoEFacturaCtaAj5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.EFacturaCtaAjena, Serie = "Punto control", Numero = 5}, sb);
            }
            // Unlike the third-party ticket block, the notes and the query here also place the
            // call first, so every non-annulment case in this block runs regardless of earlier
            // results.
            if (cEFacturaCtaAj || cAll || caso == CasoNcEFacturaCtaAj1) {// NC e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNcEFacturaCtaAj1);
                todosOK = GenerarCaso(CasoNcEFacturaCtaAj1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEFacturaCtaAj || cAll || caso == CasoNcEFacturaCtaAj2) {// NC e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNcEFacturaCtaAj2);
                todosOK = GenerarCaso(CasoNcEFacturaCtaAj2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            // Note annulments in this block still short-circuit, using number 3 with
            // NotaCreditoEFacturaCtaAjena here and NotaDebitoEFacturaCtaAjena below.
            if (cEFacturaCtaAj || cAll || caso == CasoNcEFacturaCtaAj3) {// Anulacion NC e-Factura - Adquirente cuenta ajena
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNcEFacturaCtaAj3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaCreditoEFacturaCtaAjena, Serie = "Punto control", Numero = 3}, sb);
            }
            if (cEFacturaCtaAj || cAll || caso == CasoNdEFacturaCtaAj1) {// ND e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNdEFacturaCtaAj1);
                todosOK = GenerarCaso(CasoNdEFacturaCtaAj1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEFacturaCtaAj || cAll || caso == CasoNdEFacturaCtaAj2) {// ND e-Factura - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoNdEFacturaCtaAj2);
                todosOK = GenerarCaso(CasoNdEFacturaCtaAj2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEFacturaCtaAj || cAll || caso == CasoNdEFacturaCtaAj3) {// Anulacion ND e-Factura - Adquirente cuenta ajena
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNdEFacturaCtaAj3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaDebitoEFacturaCtaAjena, Serie = "Punto control", Numero = 3}, sb);
            }
            if (cEFacturaCtaAj || cAll || caso == CasoEFacturaCtaAjCon) {// Consulta - Adquirente cuenta ajena
                cfe = GenerarCfeEjemplo(empresa, CasoEFacturaCtaAjCon);
                todosOK = GenerarCaso(CasoEFacturaCtaAjCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            // e-Boleta Compra
            if (cEBoletaCompra || cAll || caso == CasoEBoletaCompra1) {
                // e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoEBoletaCompra1);
                // Every non-annulment case in this block is called before the && check, so these
                // cases run regardless of earlier results.
                todosOK = GenerarCaso(CasoEBoletaCompra1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoEBoletaCompra2) {
                // e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoEBoletaCompra2);
                todosOK = GenerarCaso(CasoEBoletaCompra2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoEBoletaCompra3) {
                // e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoEBoletaCompra3);
                todosOK = GenerarCaso(CasoEBoletaCompra3, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoEBoletaCompra4) {
                // e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoEBoletaCompra4);
                todosOK = GenerarCaso(CasoEBoletaCompra4, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            // The purchase-slip annulment uses type EBoletaEntrada with number 5. Its notes below
            // use the matching NotaCreditoEBoletaEntrada and NotaDebitoEBoletaEntrada types.
            if (cEBoletaCompra || cAll || caso == CasoEBoletaCompra5) {
                // e-Boleta de Compra
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoEBoletaCompra5, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.EBoletaEntrada, Serie = "Punto control", Numero = 5}, sb);
            }
            // As with the issued slips, the note cases here run even after a failure and only add
            // their own result to the combined flag.
            if (cEBoletaCompra || cAll || caso == CasoNcEBoletaCompra1) {
                // NC e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoNcEBoletaCompra1);
                todosOK = GenerarCaso(CasoNcEBoletaCompra1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoNcEBoletaCompra2) {
                // NC e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoNcEBoletaCompra2);
                todosOK = GenerarCaso(CasoNcEBoletaCompra2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoNcEBoletaCompra3) {
                // Anulacion NC e-Boleta de Compra
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNcEBoletaCompra3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaCreditoEBoletaEntrada, Serie = "Punto control", Numero = 3}, sb);
            }
            if (cEBoletaCompra || cAll || caso == CasoNdEBoletaCompra1) {
                // ND e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoNdEBoletaCompra1);
                todosOK = GenerarCaso(CasoNdEBoletaCompra1, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoNdEBoletaCompra2) {
                // ND e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoNdEBoletaCompra2);
                todosOK = GenerarCaso(CasoNdEBoletaCompra2, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }
            if (cEBoletaCompra || cAll || caso == CasoNdEBoletaCompra3) {
                // Anulacion ND e-Boleta de Compra
                todosOK = todosOK && GenerarCasoAnulacionResumido(CasoNdEBoletaCompra3, new CfeEmitidoAnuladoResumido { FechaComprobante = new DateTime(now.Year, now.Month, now.Day), IdEmpresa = empresa.Id, TipoCfe = CfeTypes.NotaDebitoEBoletaEntrada, Serie = "Punto control", Numero = 3}, sb);
            }
            // The purchase-slip query is the last issued case and runs whatever the earlier
            // results were.
            if (cEBoletaCompra || cAll || caso == CasoEBoletaCompraCon) {
                // Consulta e-Boleta de Compra
                cfe = GenerarCfeEjemplo(empresa, CasoEBoletaCompraCon);
                todosOK = GenerarCaso(CasoEBoletaCompraCon, "Punto control", cfe, now, terminal, codigoComercio, sb, esSimplificado, unSoloSobre) && todosOK;
            }

            if (caso == CasoReporte)
            {
                // The report covers a single day, with the date part of now used as both the start
                // and the end of the range.
                DateTime f = new DateTime(now.Year, now.Month, now.Day);
                // A non-null return from GenerarReporte is the condition for appending the line
                // below. A null return appends nothing at this step.
                string reporteOK = Reporte.GenerarReporte(empresa.Id, f, f, "Punto control", esSimplificado);
                if (reporteOK != null)
                    sb.AppendLine("Punto control");
                // The report is looked up by company and date whatever GenerarReporte returned.
                // Either its Id or a fallback line is appended, so this step adds exactly one
                // line.
                Reporte reporte = Reporte.Get(empresa.Id, f);
                string idReporte = reporte == null ? "Punto control" : ("Id reporte" + reporte.Id);
                sb.AppendLine(idReporte);

                // The try covers only the service search and the forced run. Any exception there
                // is swallowed without adding text, so the caller sees only the lines already
                // appended.
                try
                {
                    // A forced run is attempted only when a report was found and its state is
                    // EnEsperaDeEnvio. In any other state the service list is not read.
                    if (reporte != null && reporte.Estado == EstadoReporte.EnEsperaDeEnvio)
                    {
                        List<InformacionServicioUcfe> listaServicios = ServiciosUcfe.ObtenerListaServiciosUcfe();
                        // Each service name is lowercased before being compared with the literal.
                        // The loop breaks at the first match, so at most one service is forced,
                        // and none when the list is null or empty.
                        if (listaServicios != null && listaServicios.Count > 0)
                            foreach (InformacionServicioUcfe s in listaServicios)
                                if (s.Nombre.ToLower() == "Punto control")
                                {
                                    // The matched service is identified to
                                    // ForzarEjecucionServicioUcfe by its Id.
                                    ServiciosUcfe.ForzarEjecucionServicioUcfe(s.Id);
                                    break;
                                }
                    }
                }
                catch
                {
                }
            }

            return new ResultadoGeneradorCasosHomologacion(todosOK, sb.ToString());
        }
    }
}
