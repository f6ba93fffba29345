/*
 * Builds fixed electronic-ticket test cases. Each CasoNro method takes a CFE whose EBoleta header
 * totals and detail are already built, appends exactly one detail line, and writes totals whose
 * amounts are hard-coded to agree with that line. When an item carries retentions, each code
 * appears twice: on the item with rate and subject amount, and in the totals with only code and
 * value. MntTotRetenido is the sum of those values, and MntPagar is MntTotal minus it. The methods
 * add to lists rather than replace them, so each assumes a fresh CFE whose Detalle starts with no
 * lines, as NroLinDet 1 and CantLinDet 1 require. AgregarReferencia separately attaches one
 * reference line carrying the case number.
 */
using LiquidTechnologies.Runtime.Net40;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Single exempt-flagged line (IndFact n7) with three retentions. The amount traces as
        /// 485356 × 5.8172 = 2823412.9232, stored rounded to 2823412.92.
        /// </summary>
        private static void CasoNro2(CFE cfe)
        {
            // Dereferences EBoleta.Encabezado.Totales directly, so the CFE must already contain
            // these objects or this line throws NullReferenceException.
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n7,
                NroLinDet = 1,
                NomItem = "Item exento",
                Cantidad = 485356m,
                UniMed = "unidad",
                PrecioUnitario = 5.8172m,
                MontoItem = 2823412.92m,
                IndAgenteResp = Item_Det_Boleta_IndAgenteResp.R,
            };

            // Tasa is a percentage of MntSujetoaRet: 2803786.42 × 0.10 / 100 = 2803.786, rounded
            // to 2803.79. Codes 93 and 95 give 5607.57 and 11215.15 the same way.
            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "91",
                Tasa = 0.10m,
                MntSujetoaRet = 2803786.42m,
                ValRetPerc = 2803.79m,
            });

            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "93",
                Tasa = 0.20m,
                MntSujetoaRet = 2803786.42m,
                ValRetPerc = 5607.57m,
            });

            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "95",
                Tasa = 0.40m,
                MntSujetoaRet = 2803786.42m,
                ValRetPerc = 11215.15m,
            });

            // The line is added only after its retentions are attached; its NroLinDet of 1 holds
            // only if Detalle had no lines before.
            cfe.EBoleta.Detalle.Item.Add(item);

            // Totals repeat each item retention by code with the identical value and in the same
            // order, so any change to an item rate or subject amount must be copied here.
            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "91",
                ValRetPerc = 2803.79m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "93",
                ValRetPerc = 5607.57m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "95",
                ValRetPerc = 11215.15m,
            });

            // The n7 line's amount goes to MntIVaenSusp rather than MntNoGrv, and the paired
            // IsValid flag is set together with the value.
            totales.IsValidMntIVaenSusp = true;
            totales.MntIVaenSusp = 2823412.92m;

            totales.MntTotal = 2823412.92m;
            totales.IsValidMntTotRetenido = true;
            // 2803.79 + 5607.57 + 11215.15 = 19626.51.
            totales.MntTotRetenido = 19626.51m;
            // Matches the single line added to Detalle; adding lines means updating this count and
            // every amount below.
            totales.CantLinDet = 1;
            // 2823412.92 − 19626.51 = 2803786.41.
            totales.MntPagar = 2803786.41m;
        }

        /// <summary>
        /// n12 line of 3000 × 60 = 180000, booked under MntNoGrv. Its retentions at 2.5, 0.20 and
        /// 0.40 percent on 174587.78 give 4364.6945, 349.17556 and 698.35112, rounded to two
        /// decimals.
        /// </summary>
        private static void CasoNro3(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n12,
                NroLinDet = 1,
                NomItem = "ITEM A RETENER IVA",
                Cantidad = 3000,
                UniMed = "unidad",
                PrecioUnitario = 60,
                MontoItem = 180000,
                IndAgenteResp = Item_Det_Boleta_IndAgenteResp.R,
            };
            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "100",
                Tasa = 2.5m,
                MntSujetoaRet = 174587.78m,
                ValRetPerc = 4364.69m,
            });
            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "93",
                Tasa = 0.20m,
                MntSujetoaRet = 174587.78m,
                ValRetPerc = 349.18m,
            });
            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "95",
                Tasa = 0.40m,
                MntSujetoaRet = 174587.78m,
                ValRetPerc = 698.35m,
            });
            cfe.EBoleta.Detalle.Item.Add(item);

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "100",
                ValRetPerc = 4364.69m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "93",
                ValRetPerc = 349.18m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "95",
                ValRetPerc = 698.35m,
            });

            totales.IsValidMntNoGrv = true;
            totales.MntNoGrv = 180000;
            totales.MntTotal = 180000;
            totales.IsValidMntTotRetenido = true;
            // 4364.69 + 349.18 + 698.35 = 5412.22.
            totales.MntTotRetenido = 5412.22m;
            totales.CantLinDet = 1;
            // 180000 − 5412.22 = 174587.78, the same figure used above as MntSujetoaRet.
            totales.MntPagar = 174587.78m;
        }

        /// <summary>
        /// Plain n12 line with no retentions and no IndAgenteResp, so MntTotRetenido and its flag
        /// are left untouched. 100 × 40 = 4000 fills MntNoGrv, MntTotal and MntPagar alike.
        /// </summary>
        private static void CasoNro4(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n12,
                NroLinDet = 1,
                NomItem = "Item no gravado",
                Cantidad = 100,
                UniMed = "unidad",
                PrecioUnitario = 40,
                MontoItem = 4000,
            };
            cfe.EBoleta.Detalle.Item.Add(item);

            totales.IsValidMntNoGrv = true;
            totales.MntNoGrv = 4000;
            totales.MntTotal = 4000;
            totales.CantLinDet = 1;
            totales.MntPagar = 4000;
        }

        /// <summary>
        /// Same structure as CasoNro2 on 4000 units: 4000 × 5.8172 = 23268.8.
        /// </summary>
        private static void CasoNro9(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n7,
                NroLinDet = 1,
                NomItem = "Item exento",
                Cantidad = 4000,
                UniMed = "unidad",
                PrecioUnitario = 5.8172m,
                MontoItem = 23268.8m,
                IndAgenteResp = Item_Det_Boleta_IndAgenteResp.R,
            };

            // 23107.05 × 0.10 / 100 = 23.10705, rounded to 23.11. The other two codes give 46.2141
            // and 92.4282, rounded to 46.21 and 92.43.
            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "91",
                Tasa = 0.10m,
                MntSujetoaRet = 23107.05m,
                ValRetPerc = 23.11m,
            });

            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "93",
                Tasa = 0.20m,
                MntSujetoaRet = 23107.05m,
                ValRetPerc = 46.21m,
            });

            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "95",
                Tasa = 0.40m,
                MntSujetoaRet = 23107.05m,
                ValRetPerc = 92.43m,
            });

            cfe.EBoleta.Detalle.Item.Add(item);

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "91",
                ValRetPerc = 23.11m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "93",
                ValRetPerc = 46.21m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "95",
                ValRetPerc = 92.43m,
            });

            totales.IsValidMntIVaenSusp = true;
            totales.MntIVaenSusp = 23268.8m;

            totales.MntTotal = 23268.8m;
            totales.IsValidMntTotRetenido = true;
            // 23.11 + 46.21 + 92.43 = 161.75.
            totales.MntTotRetenido = 161.75m;
            totales.CantLinDet = 1;
            // 23268.8 − 161.75 = 23107.05, equal to the subject amount on each retention.
            totales.MntPagar = 23107.05m;
        }

        /// <summary>
        /// n12 line without retentions: 50 × 40 = 2000, and that one figure is written to MntNoGrv,
        /// MntTotal and MntPagar.
        /// </summary>
        private static void CasoNro10(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n12,
                NroLinDet = 1,
                NomItem = "Item no gravado",
                Cantidad = 50,
                UniMed = "unidad",
                PrecioUnitario = 40,
                MontoItem = 2000,
            };

            cfe.EBoleta.Detalle.Item.Add(item);

            totales.IsValidMntNoGrv = true;
            totales.MntNoGrv = 2000;

            totales.MntTotal = 2000;
            totales.CantLinDet = 1;
            totales.MntPagar = 2000;
        }

        /// <summary>
        /// n7 line without IndAgenteResp or retentions. 2000 × 5.8172 = 11634.4 goes to
        /// MntIVaenSusp, and with nothing retained MntPagar equals MntTotal.
        /// </summary>
        private static void CasoNro11(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n7,
                NroLinDet = 1,
                NomItem = "Item exento",
                Cantidad = 2000m,
                UniMed = "unidad",
                PrecioUnitario = 5.8172m,
                MontoItem = 11634.4m,
            };

            cfe.EBoleta.Detalle.Item.Add(item);

            totales.IsValidMntIVaenSusp = true;
            totales.MntIVaenSusp = 11634.4m;

            totales.MntTotal = 11634.4m;
            totales.CantLinDet = 1;
            totales.MntPagar = 11634.4m;
        }

        /// <summary>
        /// n7 line with three retentions on a fractional price: 485356 × 0.213 = 103380.828,
        /// rounded to 103380.83.
        /// </summary>
        private static void CasoNro12(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n7,
                NroLinDet = 1,
                NomItem = "Item exento",
                Cantidad = 485356m,
                UniMed = "unidad",
                PrecioUnitario = 0.213m,
                MontoItem = 103380.83m,
                IndAgenteResp = Item_Det_Boleta_IndAgenteResp.R,
            };

            // 102662.19 × 0.10 / 100 = 102.66219, rounded to 102.66. Codes 93 and 95 give
            // 205.32438 and 410.64876, rounded to 205.32 and 410.65.
            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "91",
                Tasa = 0.10m,
                MntSujetoaRet = 102662.19m,
                ValRetPerc = 102.66m,
            });

            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "93",
                Tasa = 0.20m,
                MntSujetoaRet = 102662.19m,
                ValRetPerc = 205.32m,
            });

            item.RetencPercep.Add(new RetPerc
            {
                CodRet = "95",
                Tasa = 0.40m,
                MntSujetoaRet = 102662.19m,
                ValRetPerc = 410.65m,
            });

            cfe.EBoleta.Detalle.Item.Add(item);

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "91",
                ValRetPerc = 102.66m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "93",
                ValRetPerc = 205.32m,
            });

            totales.RetencPercep.Add(new RetencPercepA
            {
                CodRet = "95",
                ValRetPerc = 410.65m,
            });

            totales.IsValidMntIVaenSusp = true;
            totales.MntIVaenSusp = 103380.83m;

            totales.MntTotal = 103380.83m;
            totales.IsValidMntTotRetenido = true;
            // 102.66 + 205.32 + 410.65 = 718.63.
            totales.MntTotRetenido = 718.63m;
            totales.CantLinDet = 1;
            // 103380.83 − 718.63 = 102662.20, written here as 102662.2.
            totales.MntPagar = 102662.2m;
        }

        /// <summary>
        /// Adds no RetPerc and no IndAgenteResp despite the item text, so no retention totals are
        /// set. 10 × 40 = 400 is written to MntNoGrv, MntTotal and MntPagar.
        /// </summary>
        private static void CasoNro13(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n12,
                NroLinDet = 1,
                NomItem = "ITEM A RETENER IVA",
                Cantidad = 10,
                UniMed = "unidad",
                PrecioUnitario = 40,
                MontoItem = 400,
            };

            cfe.EBoleta.Detalle.Item.Add(item);

            totales.IsValidMntNoGrv = true;
            totales.MntNoGrv = 400;

            totales.MntTotal = 400;
            totales.CantLinDet = 1;
            totales.MntPagar = 400;
        }

        /// <summary>
        /// Amounts and totals are identical to CasoNro13; only NomItem differs.
        /// </summary>
        private static void CasoNro14(CFE cfe)
        {
            Totales_Boleta totales = cfe.EBoleta.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;

            Item_Det_Boleta item = new Item_Det_Boleta
            {
                IndFact = Item_Det_Boleta_IndFact.n12,
                NroLinDet = 1,
                NomItem = "Item no gravado",
                Cantidad = 10,
                UniMed = "unidad",
                PrecioUnitario = 40,
                MontoItem = 400,
            };

            cfe.EBoleta.Detalle.Item.Add(item);

            totales.IsValidMntNoGrv = true;
            totales.MntNoGrv = 400;

            totales.MntTotal = 400;
            totales.CantLinDet = 1;
            totales.MntPagar = 400;
        }

        /// <summary>
        /// Assigns a newly built Referencia, replacing whatever the boleta held, with one line
        /// (NroLinRef 1) of type n102 in serie "998". NroCFERef takes casoNro directly; for
        /// example, casoNro 12 yields NroCFERef 12. Each field is set together with its IsValid
        /// flag.
        /// </summary>
        private static void AgregarReferencia(CFE cfe, int casoNro)
        {
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = CFEType.n102,
                IsValidTpoDocRef = true,
                Serie = "998",
                IsValidSerie = true,
                NroCFERef = casoNro,
                IsValidNroCFERef = true,
            });
            cfe.EBoleta.Referencia = referencia;
        }
    }
}
