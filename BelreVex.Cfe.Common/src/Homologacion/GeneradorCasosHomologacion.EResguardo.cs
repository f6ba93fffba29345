/*
 * Builds fixed sample CFE documents for homologation. It covers e-Resguardos with their receptor,
 * totals, detail lines and references, plus the header of one export e-Factura. Methods that take
 * an Empresa create a new CFE, fill IdDoc with today's date, copy the issuer data from the
 * company, set a fixed receptor and return the document. Methods that take a CFE add totals,
 * detail items and references to it and return nothing. They need a CFE whose EResg is already
 * set, such as one returned by the creating methods, and should run once per document because they
 * append to lists. In every totals case, MntTotRetenido equals the sum of the item retentions, and
 * each item retention is its taxable amount times its rate over 100.
 */
using System;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        #region e-Resguardos

        /// <summary>
        /// Genera un caso de e-Resguardo con RUT receptor.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarCaso1D1eResg(BelreVex.Cfe.Common.Entities.Empresa configuracionEmpresa)
        {
            // Only the date part of the current local time is used; Year is cast to short and
            // Month and Day to byte, and their ranges fit those types.
            DateTime fem = DateTime.Now;

            // EResg is created here. The code then reads IdDoc and Emisor from its Encabezado
            // without creating them, while Receptor gets a new object further down.
            Cylarix.LibUcfe.Xml.CFE ucfeCFE = new Cylarix.LibUcfe.Xml.CFE
            {
                EResg = new Cylarix.LibUcfe.Xml.EResg()
            };

            Cylarix.LibUcfe.Xml.IdDoc_Resg idDoc = ucfeCFE.EResg.Encabezado.IdDoc;
            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Resg_TipoCFE.n182;
            idDoc.FchEmis.SetDate((short)fem.Year, (byte)fem.Month, (byte)fem.Day);

            Cylarix.LibUcfe.Xml.Emisor emisor = ucfeCFE.EResg.Encabezado.Emisor;
            // Trim is called on Rut and RazonSocial, so configuracionEmpresa and both values must
            // be non-null or a NullReferenceException is thrown; DomicilioFiscal and the branch
            // code are copied as they are.
            emisor.RUCEmisor = configuracionEmpresa.Rut.Trim();
            emisor.RznSoc = configuracionEmpresa.RazonSocial.Trim();
            emisor.CdgDGISucur = configuracionEmpresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = configuracionEmpresa.DomicilioFiscal;
            // City and department are fixed text, not taken from the company configuration.
            emisor.Ciudad = "LAS PIEDRAS";
            emisor.Departamento = "LAS PIEDRAS";

            ucfeCFE.EResg.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Resg();
            Cylarix.LibUcfe.Xml.Receptor_Resg receptor = ucfeCFE.EResg.Encabezado.Receptor;
            // Document type n2 is paired with the 12-digit identifier below; GenerarCaso10D1eResg
            // repeats the same receptor data.
            receptor.TipoDocRecep = DocType.n2;
            receptor.CodPaisRecep = CodPaisType.UY;
            receptor.Receptor_Resg_Choice = new Cylarix.LibUcfe.Xml.Receptor_Resg_Choice { DocRecep = "210000000010" };
            receptor.RznSocRecep = "EMPRESA EJEMPLO SA";
            receptor.DirRecep = "CALLE EJEMPLO 1234";
            receptor.CiudadRecep = "LAS PIEDRAS";

            return ucfeCFE;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo con CEDULA receptor.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarCaso3D1eResg(BelreVex.Cfe.Common.Entities.Empresa configuracionEmpresa)
        {
            DateTime fem = DateTime.Now;

            Cylarix.LibUcfe.Xml.CFE ucfeCFE = new Cylarix.LibUcfe.Xml.CFE
            {
                EResg = new Cylarix.LibUcfe.Xml.EResg()
            };

            Cylarix.LibUcfe.Xml.IdDoc_Resg idDoc = ucfeCFE.EResg.Encabezado.IdDoc;
            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Resg_TipoCFE.n182;
            idDoc.FchEmis.SetDate((short)fem.Year, (byte)fem.Month, (byte)fem.Day);

            Cylarix.LibUcfe.Xml.Emisor emisor = ucfeCFE.EResg.Encabezado.Emisor;
            emisor.RUCEmisor = configuracionEmpresa.Rut.Trim();
            emisor.RznSoc = configuracionEmpresa.RazonSocial.Trim();
            emisor.CdgDGISucur = configuracionEmpresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = configuracionEmpresa.DomicilioFiscal;
            emisor.Ciudad = "LAS PIEDRAS";
            emisor.Departamento = "LAS PIEDRAS";

            // Unlike GenerarCaso1D1eResg, the receptor is built in a single initializer, with
            // document type n3 and an 8-digit identifier, and then assigned to the header.
            ucfeCFE.EResg.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Resg
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Resg_Choice = new Cylarix.LibUcfe.Xml.Receptor_Resg_Choice { DocRecep = "12345678" },
                RznSocRecep = "APELLIDO_1 APELLIDO_2, NOMBRE_1 NOMBRE_2",
                DirRecep = "CALLE Nº 1234 APTO P2",
                CiudadRecep = "LAS PIEDRAS"
            };

            return ucfeCFE;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo con totales 1.
        /// </summary>
        private static void GenerarCaso4D1eResg(Cylarix.LibUcfe.Xml.CFE pUcfeCFE)
        {
            // CantLinDet 2 matches the two items added below, and MntTotRetenido 55000 equals the
            // single header retention entry.
            Cylarix.LibUcfe.Xml.Totales_Resg totales = pUcfeCFE.EResg.Encabezado.Totales;
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
            totales.CantLinDet = 2;
            totales.MntTotRetenido = 55000M;
            totales.MntTotCredFisc = 0M;
            // The zero fiscal credit amount is set together with its IsValid flag; every totals
            // method here uses this same pairing.
            totales.IsValidMntTotCredFisc = true;

            // One header entry covers CODRET_1 for both lines: 11000 + 44000 = 55000.
            totales.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetencPercepB
            {
                CodRet = "CODRET_1",
                ValRetPerc = 55000M
            });

            Cylarix.LibUcfe.Xml.Item_Resg item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 1
            };
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_1",
                Tasa = 50M,
                MntSujetoaRet = 22000M,
                ValRetPerc = 11000M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 2
            };
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_1",
                Tasa = 50M,
                MntSujetoaRet = 88000M,
                ValRetPerc = 44000M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            // The reference lines are numbered 1 and 2, and both point to type n101 in series ABC,
            // with numbers 25 and 30.
            Cylarix.LibUcfe.Xml.Referencia referencia = new Cylarix.LibUcfe.Xml.Referencia();
            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101,
                Serie = "ABC",
                NroCFERef = 25
            });
            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA
            {
                NroLinRef = 2,
                TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101,
                Serie = "ABC",
                NroCFERef = 30
            });
            // Assigning a new Referencia replaces any existing one, but the totals entries and
            // items above were appended. A second call would therefore duplicate them while
            // CantLinDet stays 2.
            pUcfeCFE.EResg.Referencia = referencia;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo con totales 2.
        /// </summary>
        private static void GenerarCaso5D1eResg(Cylarix.LibUcfe.Xml.CFE pUcfeCFE)
        {
            Cylarix.LibUcfe.Xml.Totales_Resg totales = pUcfeCFE.EResg.Encabezado.Totales;
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
            totales.CantLinDet = 2;
            totales.MntTotRetenido = 22300M;
            totales.MntTotCredFisc = 0M;
            totales.IsValidMntTotCredFisc = true;

            // Unlike case 4, each code gets its own header entry: 19800 for CODRET_2 and 2500 for
            // CODRET_3, which add up to MntTotRetenido 22300.
            totales.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetencPercepB
            {
                CodRet = "CODRET_2",
                ValRetPerc = 19800M
            });
            totales.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetencPercepB
            {
                CodRet = "CODRET_3",
                ValRetPerc = 2500M
            });

            Cylarix.LibUcfe.Xml.Item_Resg item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 1
            };
            // 90000 * 22 / 100 = 19800, the same value as the CODRET_2 header entry.
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_2",
                Tasa = 22M,
                MntSujetoaRet = 90000M,
                ValRetPerc = 19800M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 2
            };
            // 10000 * 25 / 100 = 2500, the same value as the CODRET_3 header entry.
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_3",
                Tasa = 25M,
                MntSujetoaRet = 10000M,
                ValRetPerc = 2500M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            Cylarix.LibUcfe.Xml.Referencia referencia = new Cylarix.LibUcfe.Xml.Referencia();
            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101,
                Serie = "ABC",
                NroCFERef = 45
            });
            pUcfeCFE.EResg.Referencia = referencia;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo con totales 3.
        /// </summary>
        private static void GenerarCaso6D1eResg(Cylarix.LibUcfe.Xml.CFE pUcfeCFE)
        {
            Cylarix.LibUcfe.Xml.Totales_Resg totales = pUcfeCFE.EResg.Encabezado.Totales;
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
            // Single line: 1000000 at rate 5 gives 50000, which is used for the item, the header
            // entry and MntTotRetenido.
            totales.CantLinDet = 1;
            totales.MntTotRetenido = 50000M;
            totales.MntTotCredFisc = 0M;
            totales.IsValidMntTotCredFisc = true;

            totales.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetencPercepB
            {
                CodRet = "CODRET_4",
                ValRetPerc = 50000M
            });

            Cylarix.LibUcfe.Xml.Item_Resg item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 1
            };
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_4",
                Tasa = 5M,
                MntSujetoaRet = 1000000M,
                ValRetPerc = 50000M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            Cylarix.LibUcfe.Xml.Referencia referencia = new Cylarix.LibUcfe.Xml.Referencia();
            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101,
                Serie = "ABC",
                NroCFERef = 90
            });
            pUcfeCFE.EResg.Referencia = referencia;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo con totales 4.
        /// </summary>
        private static void GenerarCaso7D1eResg(Cylarix.LibUcfe.Xml.CFE pUcfeCFE)
        {
            Cylarix.LibUcfe.Xml.Totales_Resg totales = pUcfeCFE.EResg.Encabezado.Totales;
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
            // Single line with a fractional rate: 50000 * 10.5 / 100 = 5250, which stays exact
            // because the values are decimal.
            totales.CantLinDet = 1;
            totales.MntTotRetenido = 5250M;
            totales.MntTotCredFisc = 0M;
            totales.IsValidMntTotCredFisc = true;

            totales.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetencPercepB
            {
                CodRet = "CODRET_5",
                ValRetPerc = 5250M
            });

            Cylarix.LibUcfe.Xml.Item_Resg item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 1
            };
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_5",
                Tasa = 10.5M,
                MntSujetoaRet = 50000M,
                ValRetPerc = 5250M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            Cylarix.LibUcfe.Xml.Referencia referencia = new Cylarix.LibUcfe.Xml.Referencia();
            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n111,
                Serie = "ABC",
                NroCFERef = 26
            });
            pUcfeCFE.EResg.Referencia = referencia;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo de contingencia con serie y número fijos.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarCaso10D1eResg(BelreVex.Cfe.Common.Entities.Empresa configuracionEmpresa)
        {
            DateTime fem = DateTime.Now;

            Cylarix.LibUcfe.Xml.CFE ucfeCFE = new Cylarix.LibUcfe.Xml.CFE
            {
                EResg = new Cylarix.LibUcfe.Xml.EResg()
            };

            Cylarix.LibUcfe.Xml.IdDoc_Resg idDoc = ucfeCFE.EResg.Encabezado.IdDoc;
            // Type n282 replaces the n182 used by the other e-Resguardo cases. Series and number
            // are assigned directly, each with its IsValid flag, while the other creating methods
            // leave them unset.
            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Resg_TipoCFE.n282;
            idDoc.Serie = "ABC";
            idDoc.IsValidSerie = true;
            idDoc.Nro = 953501;
            idDoc.IsValidNro = true;
            idDoc.FchEmis.SetDate((short)fem.Year, (byte)fem.Month, (byte)fem.Day);

            Cylarix.LibUcfe.Xml.Emisor emisor = ucfeCFE.EResg.Encabezado.Emisor;
            emisor.RUCEmisor = configuracionEmpresa.Rut.Trim();
            emisor.RznSoc = configuracionEmpresa.RazonSocial.Trim();
            emisor.CdgDGISucur = configuracionEmpresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = configuracionEmpresa.DomicilioFiscal;
            emisor.Ciudad = "LAS PIEDRAS";
            emisor.Departamento = "LAS PIEDRAS";

            // The receptor data is identical to GenerarCaso1D1eResg.
            ucfeCFE.EResg.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Resg();
            Cylarix.LibUcfe.Xml.Receptor_Resg receptor = ucfeCFE.EResg.Encabezado.Receptor;
            receptor.TipoDocRecep = DocType.n2;
            receptor.CodPaisRecep = CodPaisType.UY;
            receptor.Receptor_Resg_Choice = new Cylarix.LibUcfe.Xml.Receptor_Resg_Choice { DocRecep = "210000000010" };
            receptor.RznSocRecep = "EMPRESA EJEMPLO SA";
            receptor.DirRecep = "CALLE EJEMPLO 1234";
            receptor.CiudadRecep = "LAS PIEDRAS";

            return ucfeCFE;
        }

        /// <summary>
        /// Genera un caso de e-Resguardo con totales 5.
        /// </summary>
        private static void GenerarCaso11D1eResg(Cylarix.LibUcfe.Xml.CFE pUcfeCFE)
        {
            Cylarix.LibUcfe.Xml.Totales_Resg totales = pUcfeCFE.EResg.Encabezado.Totales;
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
            // Single line: 525000 at rate 5 gives 26250, which is used for the item, the header
            // entry and MntTotRetenido.
            totales.CantLinDet = 1;
            totales.MntTotRetenido = 26250M;
            totales.MntTotCredFisc = 0M;
            totales.IsValidMntTotCredFisc = true;

            totales.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetencPercepB
            {
                CodRet = "CODRET_4",
                ValRetPerc = 26250M
            });

            Cylarix.LibUcfe.Xml.Item_Resg item = new Cylarix.LibUcfe.Xml.Item_Resg
            {
                NroLinDet = 1
            };
            item.RetencPercep.Add(new Cylarix.LibUcfe.Xml.RetPerc_Resg
            {
                CodRet = "CODRET_4",
                Tasa = 5M,
                MntSujetoaRet = 525000M,
                ValRetPerc = 26250M
            });
            pUcfeCFE.EResg.Detalle.Item.Add(item);

            Cylarix.LibUcfe.Xml.Referencia referencia = new Cylarix.LibUcfe.Xml.Referencia();
            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101,
                Serie = "ABC",
                NroCFERef = 42
            });
            pUcfeCFE.EResg.Referencia = referencia;
        }

        #endregion

        #region Caso impresión representación gráfica de e-Factura de exportación

        /// <summary>
        /// Genera un caso de e-Factura de exportación con EXCEPCIÓN en el atributo "Certecimiento fehaciente de lo declarado"
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarCaso1D1eFactura_Exp(BelreVex.Cfe.Common.Entities.Empresa configuracionEmpresa)
        {
            DateTime fem = DateTime.Now;

            Cylarix.LibUcfe.Xml.CFE ucfeCFE = new Cylarix.LibUcfe.Xml.CFE
            {
                EFact_Exp = new Cylarix.LibUcfe.Xml.EFact_Exp()
            };

            Cylarix.LibUcfe.Xml.IdDoc_Fact_Exp idDoc = ucfeCFE.EFact_Exp.Encabezado.IdDoc;
            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_TipoCFE.n121;
            idDoc.FchEmis.SetDate((short)fem.Year, (byte)fem.Month, (byte)fem.Day);
            // Payment form, sale clause EXW, sale mode and transport mode are set next to the
            // date; the e-Resguardo methods set none of these.
            idDoc.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_FmaPago.n1;
            idDoc.ClauVenta = "EXW";
            idDoc.ModVenta = Cylarix.LibUcfe.Xml.Enumerations.ModVentaType.n1;
            idDoc.ViaTransp = Cylarix.LibUcfe.Xml.Enumerations.ViaTranspType.n1;

            Cylarix.LibUcfe.Xml.Emisor emisor = ucfeCFE.EFact_Exp.Encabezado.Emisor;
            emisor.RUCEmisor = configuracionEmpresa.Rut.Trim();
            emisor.RznSoc = configuracionEmpresa.RazonSocial.Trim();
            emisor.CdgDGISucur = configuracionEmpresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = configuracionEmpresa.DomicilioFiscal;
            emisor.Ciudad = "LAS PIEDRAS";
            emisor.Departamento = "LAS PIEDRAS";

            ucfeCFE.EFact_Exp.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Fact_Exp();
            Cylarix.LibUcfe.Xml.Receptor_Fact_Exp receptor = ucfeCFE.EFact_Exp.Encabezado.Receptor;
            receptor.TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocType.n1;
            receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.BR;
            // The foreign identifier goes in DocRecepExt of the choice object rather than DocRecep
            // as in the e-Resguardo receptors, paired with document type n1 and country BR.
            receptor.Receptor_Fact_Exp_Choice = new Cylarix.LibUcfe.Xml.Receptor_Fact_Exp_Choice
            {
                DocRecepExt = "12345678"
            };
            receptor.RznSocRecep = "RAZON SOCIAL DEL CLIENTE";
            receptor.DirRecep = "DIRECCION DEL CLIENTE";
            receptor.CiudadRecep = "CIUDAD DEL CLIENTE";
            receptor.PaisRecep = "PAIS DEL CLIENTE";
            // The department field gets the same text as the city.
            receptor.DeptoRecep = "CIUDAD DEL CLIENTE";

            Cylarix.LibUcfe.Xml.Totales_Fact_Exp totales = ucfeCFE.EFact_Exp.Encabezado.Totales;
            // Only the currency, USD, and the exchange rate of 22 are set on the totals; this
            // method adds no amounts, items or references, so only the header is filled.
            totales.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.USD;
            totales.TpoCambio = 22M;

            return ucfeCFE;
        }

        #endregion
    }
}
