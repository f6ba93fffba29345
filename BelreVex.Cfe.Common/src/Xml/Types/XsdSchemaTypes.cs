// DGI CFE schema types (xsd-generated style) that the callers use and no other file holds.
namespace BelreVex.Cfe.Common.Xml.Types
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa {
        suspencionTemporalDelPagoPorEventosMayorGravedad,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum CodPaisType {
        AD,
        AE,
        AF,
        AG,
        AI,
        AL,
        AM,
        AN,
        AO,
        AQ,
        AR,
        @as,
        AT,
        AU,
        AW,
        AX,
        AZ,
        BA,
        BB,
        BD,
        BE,
        BF,
        BG,
        BH,
        BI,
        BJ,
        BL,
        BM,
        BN,
        BO,
        BQ,
        BR,
        BS,
        BT,
        BU,
        BV,
        BW,
        BY,
        BZ,
        CA,
        CC,
        CD,
        CF,
        CG,
        CH,
        CI,
        CK,
        CL,
        CM,
        CN,
        CO,
        CR,
        CS,
        CU,
        CV,
        CW,
        CX,
        CY,
        CZ,
        DE,
        DJ,
        DK,
        DM,
        @do,
        DZ,
        EA,
        EC,
        EE,
        EG,
        EH,
        ER,
        ES,
        ET,
        FI,
        FJ,
        FK,
        FM,
        FO,
        FR,
        GA,
        GB,
        GD,
        GE,
        GF,
        GG,
        GH,
        GI,
        GL,
        GM,
        GN,
        GP,
        GQ,
        GR,
        GS,
        GT,
        GU,
        GW,
        GY,
        HK,
        HM,
        HN,
        HR,
        HT,
        HU,
        ID,
        IE,
        IL,
        IM,
        @in,
        IO,
        IQ,
        IR,
        @is,
        IT,
        JE,
        JM,
        JO,
        JP,
        KA,
        KE,
        KG,
        KH,
        KI,
        KM,
        KN,
        KP,
        KR,
        KW,
        KY,
        KZ,
        LA,
        LB,
        LC,
        LI,
        LK,
        LR,
        LS,
        LT,
        LU,
        LV,
        LY,
        MA,
        MC,
        MD,
        ME,
        MF,
        MG,
        MH,
        MK,
        ML,
        MM,
        MN,
        MO,
        MP,
        MQ,
        MR,
        MS,
        MT,
        MU,
        MV,
        MW,
        MX,
        MY,
        MZ,
        NA,
        NC,
        NE,
        NF,
        NG,
        NI,
        NL,
        NO,
        NP,
        NR,
        NU,
        NZ,
        OM,
        PA,
        PE,
        PF,
        PG,
        PH,
        PK,
        PL,
        PM,
        PN,
        PR,
        PS,
        PT,
        PW,
        PY,
        QA,
        RE,
        RO,
        RS,
        RU,
        RW,
        SA,
        SB,
        SC,
        SD,
        SE,
        SG,
        SH,
        SI,
        SJ,
        SK,
        SL,
        SM,
        SN,
        SO,
        SR,
        SS,
        ST,
        SU,
        SV,
        SX,
        SY,
        SZ,
        TC,
        TD,
        TF,
        TG,
        TH,
        TJ,
        TK,
        TL,
        TM,
        TN,
        @to,
        TP,
        TR,
        TT,
        TV,
        TW,
        TZ,
        UA,
        UE,
        UG,
        UM,
        US,
        UY,
        UZ,
        VA,
        VC,
        VE,
        VG,
        VI,
        VN,
        VU,
        WF,
        WS,
        YD,
        YE,
        YT,
        YU,
        ZA,
        ZM,
        ZR,
        ZW,
        [System.Xml.Serialization.XmlEnumAttribute("99")]
        Item99,
        Chile,
        Brasil,
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        [System.Xml.Serialization.XmlEnumAttribute("31")]
        Item31,
        [System.Xml.Serialization.XmlEnumAttribute("47")]
        Item47,
        [System.Xml.Serialization.XmlEnumAttribute("190")]
        Item190,
        [System.Xml.Serialization.XmlEnumAttribute("241")]
        Item241,
        [System.Xml.Serialization.XmlEnumAttribute("260")]
        Item260,
        Uruguay,
        Paraguay,
        Argentina,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum DocType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        CI,
        DNI,
        NIE,
        RUC,
        RUT,
        cie,
        nde,
        rut,
        NIFE,
        Otro,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        Otros,
        other,
        niferut,
        passport,
        PASAPORTE,
        Pasaporte,
        Nro_docEnPaisDeOrigen,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum DocTypemasNIE {
        EID,
        DIEO,
        DPR,
        DPSR,
        OTRO,
        NIE,
        DPI,
        CI,
        DNI,
        RUC,
        NIFE,
        Otro,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        Pasaporte,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum DscRcgGlobalDRG_ItemIndFactDR {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        Item11,
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Item12,
        [System.Xml.Serialization.XmlEnumAttribute("13")]
        Item13,
        [System.Xml.Serialization.XmlEnumAttribute("14")]
        Item14,
        [System.Xml.Serialization.XmlEnumAttribute("15")]
        Item15,
        [System.Xml.Serialization.XmlEnumAttribute("16")]
        Item16,
        [System.Xml.Serialization.XmlEnumAttribute("17")]
        Item17,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        [System.Xml.Serialization.XmlEnumAttribute("9")]
        Item9,
        Percibido,
        Exento_IVA_Mínimo_5,
        No_facturable,
        Afectado_IVA_mínima_4,
        EXT_Tasa_Basica,
        EXT_Tasa_Minima,
        No_facturable_IVA_Mínimo,
        Exento___Tasa_Cero_8,
        No_facturable_negativo,
        Afectado_tasa_basica___7,
        Gravado_para_IVA_suspenso,
        Exento_por_exportacion___10,
        Gravado_para_IVA_suspenso___13,
        No_facturable_por_ser_Exportación,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum DscRcgGlobalDRG_ItemTpoMovDR {
        D,
        R,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum EstadoACKCFEType {
        AE,
        [System.Xml.Serialization.XmlEnumAttribute("BE")]
        RECHAZADO,
        [System.Xml.Serialization.XmlEnumAttribute("CE")]
        OBSERVADO,
        FE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum EstadoACKRepType {
        [System.Xml.Serialization.XmlEnumAttribute("AR")]
        ACEPTADO,
        BA,
        BR,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum EstadoACKSobreType {
        [System.Xml.Serialization.XmlEnumAttribute("AS")]
        ACEPTADO,
        BA,
        BS,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_BoletaFmaPago {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_BoletaMntBruto {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_BoletaTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("151")]
        Item151,
        [System.Xml.Serialization.XmlEnumAttribute("152")]
        Item152,
        [System.Xml.Serialization.XmlEnumAttribute("153")]
        Item153,
        [System.Xml.Serialization.XmlEnumAttribute("251")]
        Item251,
        [System.Xml.Serialization.XmlEnumAttribute("252")]
        Item252,
        [System.Xml.Serialization.XmlEnumAttribute("253")]
        Item253,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("101")]
        Item101,
        [System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
        [System.Xml.Serialization.XmlEnumAttribute("104")]
        Item104,
        [System.Xml.Serialization.XmlEnumAttribute("105")]
        Item105,
        [System.Xml.Serialization.XmlEnumAttribute("132")]
        Item132,
        [System.Xml.Serialization.XmlEnumAttribute("133")]
        Item133,
        [System.Xml.Serialization.XmlEnumAttribute("134")]
        Item134,
        [System.Xml.Serialization.XmlEnumAttribute("135")]
        Item135,
        [System.Xml.Serialization.XmlEnumAttribute("136")]
        Item136,
        [System.Xml.Serialization.XmlEnumAttribute("137")]
        Item137,
        eBoleta,
        eBoleta_N_C,
        eBoleta_N_D,
        EBoletaEntrada,
        eBoleta_Cta_Ajena,
        eBoleta_Cta_Ajena_N_C,
        eBoleta_Cta_Ajena_N_D,
        NotaDebitoEBoletaEntrada,
        NotaCreditoEBoletaEntrada,
        EBoletaEntradaContingencia,
        NotaDebitoEBoletaEntradaContingencia,
        NotaCreditoEBoletaEntradaContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_FactFmaPago {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_FactMntBruto {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_FactTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("111")]
        Item111,
        [System.Xml.Serialization.XmlEnumAttribute("112")]
        Item112,
        [System.Xml.Serialization.XmlEnumAttribute("113")]
        Item113,
        [System.Xml.Serialization.XmlEnumAttribute("141")]
        Item141,
        [System.Xml.Serialization.XmlEnumAttribute("142")]
        Item142,
        [System.Xml.Serialization.XmlEnumAttribute("143")]
        Item143,
        [System.Xml.Serialization.XmlEnumAttribute("211")]
        Item211,
        [System.Xml.Serialization.XmlEnumAttribute("212")]
        Item212,
        [System.Xml.Serialization.XmlEnumAttribute("213")]
        Item213,
        [System.Xml.Serialization.XmlEnumAttribute("241")]
        Item241,
        [System.Xml.Serialization.XmlEnumAttribute("242")]
        Item242,
        [System.Xml.Serialization.XmlEnumAttribute("243")]
        Item243,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        [System.Xml.Serialization.XmlEnumAttribute("9")]
        Item9,
        eFact,
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        Item11,
        [System.Xml.Serialization.XmlEnumAttribute("101")]
        Item101,
        [System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
        [System.Xml.Serialization.XmlEnumAttribute("103")]
        Item103,
        [System.Xml.Serialization.XmlEnumAttribute("104")]
        Item104,
        [System.Xml.Serialization.XmlEnumAttribute("105")]
        Item105,
        [System.Xml.Serialization.XmlEnumAttribute("107")]
        Item107,
        [System.Xml.Serialization.XmlEnumAttribute("108")]
        Item108,
        [System.Xml.Serialization.XmlEnumAttribute("109")]
        Item109,
        [System.Xml.Serialization.XmlEnumAttribute("110")]
        Item110,
        [System.Xml.Serialization.XmlEnumAttribute("201")]
        Item201,
        [System.Xml.Serialization.XmlEnumAttribute("202")]
        Item202,
        [System.Xml.Serialization.XmlEnumAttribute("203")]
        Item203,
        [System.Xml.Serialization.XmlEnumAttribute("222")]
        Item222,
        [System.Xml.Serialization.XmlEnumAttribute("223")]
        Item223,
        [System.Xml.Serialization.XmlEnumAttribute("231")]
        Item231,
        EFactura,
        eFact_N_C,
        eFact_N_D,
        eFact_Cta_Ajena,
        e_Remitos_eFact,
        EFacturaCtaAjena,
        NotaDebitoEFactura,
        NotaCreditoEFactura,
        eFact_N_C_Cta_Ajena,
        eFact_N_D_Cta_Ajena,
        e_Remitos_eFact_N_C,
        e_Remitos_eFact_N_D,
        EFacturaContingencia,
        e_Remitos_Cta_Ajena_eFact,
        NotaDebitoEFacturaCtaAjena,
        NotaCreditoEFacturaCtaAjena,
        EFacturaCtaAjenaContingencia,
        e_Remitos_Cta_Ajena_eFact_N_C,
        e_Remitos_Cta_Ajena_eFact_N_D,
        NotaDebitoEFacturaContingencia,
        NotaCreditoEFacturaContingencia,
        NotaDebitoEFacturaCtaAjenaContingencia,
        NotaCreditoEFacturaCtaAjenaContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_Fact_ExpFmaPago {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_Fact_ExpMntBruto {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_Fact_ExpTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("121")]
        Item121,
        [System.Xml.Serialization.XmlEnumAttribute("122")]
        Item122,
        [System.Xml.Serialization.XmlEnumAttribute("123")]
        Item123,
        [System.Xml.Serialization.XmlEnumAttribute("221")]
        Item221,
        [System.Xml.Serialization.XmlEnumAttribute("222")]
        Item222,
        [System.Xml.Serialization.XmlEnumAttribute("223")]
        Item223,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("101")]
        Item101,
        [System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
        [System.Xml.Serialization.XmlEnumAttribute("104")]
        Item104,
        [System.Xml.Serialization.XmlEnumAttribute("105")]
        Item105,
        [System.Xml.Serialization.XmlEnumAttribute("111")]
        Item111,
        [System.Xml.Serialization.XmlEnumAttribute("112")]
        Item112,
        [System.Xml.Serialization.XmlEnumAttribute("113")]
        Item113,
        eFact_Exp,
        EFacturaExp,
        eFact_Exp_N_C,
        eFact_Exp_N_D,
        eFact_Cta_Ajena_Exp,
        NotaDebitoEFacturaExp,
        NotaCreditoEFacturaExp,
        EFacturaExpContingencia,
        eFact_Cta_Ajena_Exp_N_C,
        eFact_Cta_Ajena_Exp_N_D,
        NotaDebitoEFacturaExpContingencia,
        NotaCreditoEFacturaExpContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_RemTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("181")]
        Item181,
        [System.Xml.Serialization.XmlEnumAttribute("281")]
        Item281,
        Remito,
        ERemito,
        [System.Xml.Serialization.XmlEnumAttribute("182")]
        Item182,
        Cta_Ajena_Remito,
        ERemitoContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_Rem_ExpTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("124")]
        Item124,
        [System.Xml.Serialization.XmlEnumAttribute("224")]
        Item224,
        [System.Xml.Serialization.XmlEnumAttribute("182")]
        Item182,
        [System.Xml.Serialization.XmlEnumAttribute("183")]
        Item183,
        eRem_Exp,
        ERemitoExp,
        eRem_Cta_Ajena_Exp,
        ERemitoExpContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_ResgTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("182")]
        Item182,
        [System.Xml.Serialization.XmlEnumAttribute("282")]
        Item282,
        [System.Xml.Serialization.XmlEnumAttribute("118")]
        Item118,
        [System.Xml.Serialization.XmlEnumAttribute("119")]
        Item119,
        Resguardo,
        EResguardo,
        Cta_Ajena_Resguardo,
        EResguardoContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_TckFmaPago {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_TckMntBruto {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IdDoc_TckTipoCFE {
        [System.Xml.Serialization.XmlEnumAttribute("101")]
        Item101,
        [System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
        [System.Xml.Serialization.XmlEnumAttribute("103")]
        Item103,
        [System.Xml.Serialization.XmlEnumAttribute("131")]
        Item131,
        [System.Xml.Serialization.XmlEnumAttribute("132")]
        Item132,
        [System.Xml.Serialization.XmlEnumAttribute("133")]
        Item133,
        [System.Xml.Serialization.XmlEnumAttribute("201")]
        Item201,
        [System.Xml.Serialization.XmlEnumAttribute("202")]
        Item202,
        [System.Xml.Serialization.XmlEnumAttribute("203")]
        Item203,
        [System.Xml.Serialization.XmlEnumAttribute("231")]
        Item231,
        [System.Xml.Serialization.XmlEnumAttribute("232")]
        Item232,
        [System.Xml.Serialization.XmlEnumAttribute("233")]
        Item233,
        eTck,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        [System.Xml.Serialization.XmlEnumAttribute("9")]
        Item9,
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        Item11,
        ETicket,
        [System.Xml.Serialization.XmlEnumAttribute("104")]
        Item104,
        [System.Xml.Serialization.XmlEnumAttribute("105")]
        Item105,
        [System.Xml.Serialization.XmlEnumAttribute("107")]
        Item107,
        [System.Xml.Serialization.XmlEnumAttribute("108")]
        Item108,
        [System.Xml.Serialization.XmlEnumAttribute("109")]
        Item109,
        [System.Xml.Serialization.XmlEnumAttribute("110")]
        Item110,
        [System.Xml.Serialization.XmlEnumAttribute("111")]
        Item111,
        [System.Xml.Serialization.XmlEnumAttribute("112")]
        Item112,
        [System.Xml.Serialization.XmlEnumAttribute("141")]
        Item141,
        [System.Xml.Serialization.XmlEnumAttribute("151")]
        Item151,
        [System.Xml.Serialization.XmlEnumAttribute("152")]
        Item152,
        [System.Xml.Serialization.XmlEnumAttribute("153")]
        Item153,
        [System.Xml.Serialization.XmlEnumAttribute("181")]
        Item181,
        eTck_N_C,
        eTck_N_D,
        Nota_de_Cr,
        eTck_Cta_Ajena,
        e_Remitos_eTck,
        ETicketCtaAjena,
        NotaDebitoETicket,
        NotaCreditoETicket,
        eTck_N_C_Cta_Ajena,
        eTck_N_D_Cta_Ajena,
        e_Remitos_eTck_N_C,
        e_Remitos_eTck_N_D,
        ETicketContingencia,
        e_Remitos_Cta_Ajena_eTck,
        NotaDebitoETicketCtaAjena,
        NotaCreditoETicketCtaAjena,
        ETicketCtaAjenaContingencia,
        e_Remitos_Cta_Ajena_eTck_N_C,
        e_Remitos_Cta_Ajena_eTck_N_D,
        NotaDebitoETicketContingencia,
        NotaCreditoETicketContingencia,
        NotaDebitoETicketCtaAjenaContingencia,
        NotaCreditoETicketCtaAjenaContingencia,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IndCobPropiaType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        NoEsCobroPropio,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IndCompraMEReventaType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        Compra,
        Reventa,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IndIVAalDiaType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IndPagCta3rosType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum IndPropiedadType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ItemChoiceType {
        DocRecep,
        DocRecepExt,
        CompraID,
        RUCRecep,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", IncludeInSchema=false)]
    public enum ItemChoiceType1 {
        DocCobroPropOtro,
        DocCobroPropRUC,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", IncludeInSchema=false)]
    public enum ItemChoiceType2 {
        DocCobroPropOtro,
        DocCobroPropRUC,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ItemChoiceType3 {
        DocRecep,
        DocRecepExt,
        CompraID,
        RUCRecep,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ItemChoiceType4 {
        DocRecep,
        DocRecepExt,
        CompraID,
        RUCRecep,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ItemChoiceType5 {
        DocRecep,
        DocRecepExt,
        CompraID,
        RUCRecep,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ItemChoiceType6 {
        DocRecep,
        DocRecepExt,
        CompraID,
        RUCRecep,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ItemChoiceType7 {
        DocRecep,
        DocRecepExt,
        CompraID,
        RUCRecep,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_BoletaIndAgenteResp {
        R,
        A,
        Item,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_BoletaIndFact {
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Item12,
        [System.Xml.Serialization.XmlEnumAttribute("13")]
        Item13,
        [System.Xml.Serialization.XmlEnumAttribute("14")]
        Item14,
        [System.Xml.Serialization.XmlEnumAttribute("15")]
        Item15,
        [System.Xml.Serialization.XmlEnumAttribute("17")]
        Item17,
        C,
        c,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        Gravado___Tasa_Mínima,
        EXT___Tasa_Basica,
        Exento_en_Exportacion,
        Exento_en_IVA_Minimo_5,
        EXT___Tasa_Minima___IVA_a_tasa_basica,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        [System.Xml.Serialization.XmlEnumAttribute("9")]
        Item9,
        [System.Xml.Serialization.XmlEnumAttribute("E")]
        ItemE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_BoletaSubDescuentoDescTipo {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        N,
        S,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_BoletaSubRecargoRecargoTipo {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_FactIndAgenteResp {
        R,
        A,
        Item,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_FactIndFact {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        [System.Xml.Serialization.XmlEnumAttribute("11")]
        Item11,
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Item12,
        [System.Xml.Serialization.XmlEnumAttribute("16")]
        Item16,
        C,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        [System.Xml.Serialization.XmlEnumAttribute("9")]
        Item9,
        No_facturable,
        Entrega_gratuita,
        Gravado___Tasa_Básica,
        Gravado___Tasa_Mínima,
        Exento___Tasa_Cero,
        Impuesto_percibido,
        Gravado_IVA_suspenso,
        Exento_en_Exportacion,
        Exento_en_IVA_Minimo_5,
        No_facturable_negativo,
        Item_Vendido_en_suspenso_de_IVA___12,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_FactSubDescuentoDescTipo {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        N,
        S,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_FactSubRecargoRecargoTipo {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_Fact_ExpIndFact {
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        [System.Xml.Serialization.XmlEnumAttribute("7")]
        Item7,
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        C,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        No_facturable,
        Exento___Tasa_Cero,
        Exento_en_Exportacion,
        No_facturable_negativo,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_Fact_ExpSubDescuentoDescTipo {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        N,
        S,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Det_Fact_ExpSubRecargoRecargoTipo {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_RemIndFact {
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        C,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_Rem_ExpIndFact {
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        C,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        Item_a_rebajar,
        Exento___Tasa_Cero,
        [System.Xml.Serialization.XmlEnumAttribute("a")]
        Itema,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum Item_ResgIndFact {
        [System.Xml.Serialization.XmlEnumAttribute("9")]
        Item9,
        C,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        Declaracion,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ObsCFCTypeGlosa {
        [System.Xml.Serialization.XmlEnumAttribute("Tipo y Nº de CFC ya existe en los registros")]
        TipoyNºdeCFCyaexisteenlosregistros,
        [System.Xml.Serialization.XmlEnumAttribute("Nº de CFC no fue autorizado según registros")]
        NºdeCFCnofueautorizadosegúnregistros,
        [System.Xml.Serialization.XmlEnumAttribute("Firma electrónica no es válida")]
        Firmaelectrónicanoesválida,
        [System.Xml.Serialization.XmlEnumAttribute("No cumple validaciones de Formato comprobantes")]
        NocumplevalidacionesdeFormatocomprobantes,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ObsCFCTypeMotivo {
        C02,
        C03,
        C04,
        C05,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoCFE_DGITypeGlosa {
        [System.Xml.Serialization.XmlEnumAttribute("No coincide RUC de CFE y Complemento Fiscal")]
        NocoincideRUCdeCFEyComplementoFiscal,
        [System.Xml.Serialization.XmlEnumAttribute("Fecha Firma de CFE no se corresponde con fecha CAE")]
        FechaFirmadeCFEnosecorrespondeconfechaCAE,
        [System.Xml.Serialization.XmlEnumAttribute("No cumple validaciones de Formato comprobantes")]
        NocumplevalidacionesdeFormatocomprobantes,
        [System.Xml.Serialization.XmlEnumAttribute("RUC emisor y/o tipo de CFE no se corresponden con el CAE")]
        RUCemisoryotipodeCFEnosecorrespondenconelCAE,
        [System.Xml.Serialization.XmlEnumAttribute("Firma electrónica no es válida")]
        Firmaelectrónicanoesválida,
        [System.Xml.Serialization.XmlEnumAttribute("Tipo y Nº de CFE no se corresponden con el CAE")]
        TipoyNºdeCFEnosecorrespondenconelCAE,
        [System.Xml.Serialization.XmlEnumAttribute("Tipo y Nº de CFE ya existe en los registros")]
        TipoyNºdeCFEyaexisteenlosregistros,
        [System.Xml.Serialization.XmlEnumAttribute("Tipo y Nº de CFE ya fue reportado como anulado")]
        TipoyNºdeCFEyafuereportadocomoanulado,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoCFE_DGITypeMotivo {
        E01,
        E02,
        E03,
        E04,
        E05,
        E07,
        E08,
        E09,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoCFE_PartesTypeMotivo {
        E02,
        E03,
        E04,
        E05,
        E07,
        E08,
        E09,
        E10,
        E11,
        E12,
        E13,
        E14,
        E15,
        E20,
        E21,
        E22,
        E23,
        E24,
        E25,
        E26,
        E27,
        E28,
        E29,
        E30,
        E31,
        E32,
        E33,
        E34,
        E35,
        E36,
        E37,
        E38,
        E39,
        E40,
        E41,
        E42,
        E43,
        E44,
        E45,
        E46,
        E47,
        E48,
        E49,
        E50,
        E51,
        E52,
        E53,
        E54,
        E55,
        E56,
        E57,
        E58,
        E59,
        E60,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoRepTypeGlosa {
        [System.Xml.Serialization.XmlEnumAttribute("Formato del archivo no es el indicado")]
        Formatodelarchivonoeselindicado,
        [System.Xml.Serialization.XmlEnumAttribute("No coincide RUC en Reporte, Certificado o envío")]
        NocoincideRUCenReporteCertificadooenvío,
        [System.Xml.Serialization.XmlEnumAttribute("Firma o Certificado electrónicos no son válidos")]
        FirmaoCertificadoelectrónicosnosonválidos,
        [System.Xml.Serialization.XmlEnumAttribute("No cumple validaciones según Formato de Reporte")]
        NocumplevalidacionessegúnFormatodeReporte,
        [System.Xml.Serialization.XmlEnumAttribute("La secuencia indicada en el reporte no es correcta")]
        Lasecuenciaindicadaenelreportenoescorrecta,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoRepTypeMotivo {
        R01,
        R02,
        R03,
        R04,
        R05,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoSobreTypeGlosa {
        [System.Xml.Serialization.XmlEnumAttribute("Formato del archivo no es el indicado")]
        Formatodelarchivonoeselindicado,
        [System.Xml.Serialization.XmlEnumAttribute("No coincide RUC de Sobre, Certificado, envío o CFE")]
        NocoincideRUCdeSobreCertificadoenvíooCFE,
        [System.Xml.Serialization.XmlEnumAttribute("Certificado electrónico no es válido")]
        Certificadoelectróniconoesválido,
        [System.Xml.Serialization.XmlEnumAttribute("No cumple validaciones según Formato de sobre")]
        NocumplevalidacionessegúnFormatodesobre,
        [System.Xml.Serialization.XmlEnumAttribute("No coinciden cantidad CFE de carátula y contenido")]
        NocoincidencantidadCFEdecarátulaycontenido,
        [System.Xml.Serialization.XmlEnumAttribute("No coinciden certificado de sobre y comprobantes")]
        Nocoincidencertificadodesobreycomprobantes,
        [System.Xml.Serialization.XmlEnumAttribute("Sobre enviado supera el tamaño máximo admitido")]
        Sobreenviadosuperaeltamañomáximoadmitido,
        [System.Xml.Serialization.XmlEnumAttribute("Sobre enviado ya existe en los registros de DGI")]
        SobreenviadoyaexisteenlosregistrosdeDGI,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum RechazoSobreTypeMotivo {
        S01,
        S02,
        S03,
        S04,
        S05,
        S06,
        S07,
        S08,
        FIRMA_EIDOCS,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReferenciaReferenciaIndGlobal {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        ReferenciaGlobal,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_BolTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("151")]
        Item151,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Bol_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("251")]
        Item251,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Bol_Cont_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("252")]
        Item252,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Bol_Cont_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("253")]
        Item253,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Bol_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("152")]
        Item152,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Bol_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("153")]
        Item153,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_FacTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("111")]
        Item111,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("211")]
        Item211,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Cont_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("212")]
        Item212,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Cont_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("213")]
        Item213,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_CtaAjTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("141")]
        Item141,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_CtaAj_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("241")]
        Item241,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("242")]
        Item242,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("243")]
        Item243,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_ExpTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("121")]
        Item121,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Exp_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("221")]
        Item221,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("222")]
        Item222,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("223")]
        Item223,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Exp_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("122")]
        Item122,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Exp_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("123")]
        Item123,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("112")]
        Item112,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAjTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("142")]
        Item142,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("113")]
        Item113,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAjTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("143")]
        Item143,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_RemTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("181")]
        Item181,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Rem_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("281")]
        Item281,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Rem_ExpTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("124")]
        Item124,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Rem_Exp_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("224")]
        Item224,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_ResgTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("182")]
        Item182,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Resg_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("282")]
        Item282,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_TckTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("101")]
        Item101,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("201")]
        Item201,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_Cont_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("202")]
        Item202,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_Cont_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("203")]
        Item203,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_CtaAjTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("131")]
        Item131,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_CtaAj_ContTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("231")]
        Item231,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("232")]
        Item232,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("233")]
        Item233,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_Nota_CreditoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAjTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("132")]
        Item132,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_Nota_DebitoTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("103")]
        Item103,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAjTipoComp {
        [System.Xml.Serialization.XmlEnumAttribute("133")]
        Item133,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum SecProfType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        Transporte,
        Comercial_o_Fiscal,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum TipMonType {
        AED,
        AFN,
        ALL,
        AMD,
        ANG,
        AOA,
        ARS,
        AUD,
        AWG,
        AZM,
        BAM,
        BBD,
        BDT,
        BGN,
        BHD,
        BIF,
        BMD,
        BND,
        BOB,
        BOV,
        BRL,
        BSD,
        BTN,
        BWP,
        BYR,
        BZD,
        CAD,
        CDF,
        CHF,
        CLF,
        CLP,
        CNY,
        COP,
        COU,
        CRC,
        CSD,
        CUP,
        CUC,
        CVE,
        CYP,
        CZK,
        DJF,
        DKK,
        DOP,
        DZD,
        EEK,
        EGP,
        ERN,
        ETB,
        EUR,
        FJD,
        FKP,
        GBP,
        GEL,
        GHS,
        GIP,
        GMD,
        GNF,
        GTQ,
        GYD,
        HKD,
        HNL,
        HRK,
        HTG,
        HUF,
        IDR,
        ILS,
        INR,
        IQD,
        IRR,
        ISK,
        JMD,
        JOD,
        JPY,
        KES,
        KGS,
        KHR,
        KMF,
        KPW,
        KRW,
        KWD,
        KYD,
        KZT,
        LAK,
        LBP,
        LKR,
        LRD,
        LSL,
        LTL,
        LVL,
        LYD,
        MAD,
        MDL,
        MGA,
        MKD,
        MMK,
        MNT,
        MOP,
        MRO,
        MTL,
        MUR,
        MVR,
        MWK,
        MXN,
        MXV,
        MYR,
        MZN,
        NAD,
        NGN,
        NIO,
        NOK,
        NPR,
        NZD,
        OMR,
        PAB,
        PEN,
        PGK,
        PHP,
        PKR,
        PLN,
        PYG,
        QAR,
        RON,
        RUB,
        RWF,
        SAR,
        SBD,
        SCR,
        SDG,
        SEK,
        SGD,
        SHP,
        SKK,
        SLL,
        SOS,
        SRD,
        STD,
        SYP,
        SZL,
        THB,
        TJS,
        TMT,
        TND,
        TOP,
        TRY,
        TTD,
        TWD,
        TZS,
        UAH,
        UGX,
        USD,
        UYU,
        UZS,
        VEF,
        VND,
        VUV,
        WST,
        XAF,
        XAG,
        XAU,
        XBA,
        XBB,
        XBC,
        XBD,
        XCD,
        XDR,
        XFO,
        XFU,
        XOF,
        XPD,
        XPF,
        XPT,
        XTS,
        YER,
        ZAR,
        ZMK,
        ZWL,
        UYI,
        UYR,
        AZN,
        BYN,
        CHE,
        CHW,
        MRU,
        RSD,
        SSP,
        STN,
        VES,
        XSU,
        XUA,
        ZMW,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum TipoDRType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public enum TipoTrasladoType {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class CFE_Empresas_Type {

        private CFEDefType cFEField;

        private string adendaField;

        public CFEDefType CFE {
            get {
                return this.cFEField;
            }
            set {
                this.cFEField = value;
            }
        }

        public string Adenda {
            get {
                return this.adendaField;
            }
            set {
                this.adendaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Boleta {

        private SecProfType secProfField;

        private bool secProfSpecifiedField;

        private IdDoc_BoletaTipoCFE tipoCFEField;

        private string serieField;

        private string nroField;

        private string nroInternoField;

        private System.DateTime fchEmisField;

        private System.DateTime periodoDesdeField;

        private bool periodoDesdeFieldSpecified;

        private System.DateTime periodoHastaField;

        private bool periodoHastaFieldSpecified;

        private IdDoc_BoletaMntBruto mntBrutoField;

        private bool mntBrutoFieldSpecified;

        private IdDoc_BoletaFmaPago fmaPagoField;

        private System.DateTime fchVencField;

        private bool fchVencFieldSpecified;

        private string infoAdicionalDocField;

        private IndCompraMEReventaType indCompraMEReventaField;

        private bool indCompraMEReventaFieldSpecified;

        public IdDoc_BoletaTipoCFE TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        public string NroInterno {
            get {
                return this.nroInternoField;
            }
            set {
                this.nroInternoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get {
                return this.fchEmisField;
            }
            set {
                this.fchEmisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoDesde {
            get {
                return this.periodoDesdeField;
            }
            set {
                this.periodoDesdeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoDesdeSpecified {
            get {
                return this.periodoDesdeFieldSpecified;
            }
            set {
                this.periodoDesdeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoHasta {
            get {
                return this.periodoHastaField;
            }
            set {
                this.periodoHastaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoHastaSpecified {
            get {
                return this.periodoHastaFieldSpecified;
            }
            set {
                this.periodoHastaFieldSpecified = value;
            }
        }

        public IdDoc_BoletaMntBruto MntBruto {
            get {
                return this.mntBrutoField;
            }
            set {
                this.mntBrutoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntBrutoSpecified {
            get {
                return this.mntBrutoFieldSpecified;
            }
            set {
                this.mntBrutoFieldSpecified = value;
            }
        }

        public IdDoc_BoletaFmaPago FmaPago {
            get {
                return this.fmaPagoField;
            }
            set {
                this.fmaPagoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchVenc {
            get {
                return this.fchVencField;
            }
            set {
                this.fchVencField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FchVencSpecified {
            get {
                return this.fchVencFieldSpecified;
            }
            set {
                this.fchVencFieldSpecified = value;
            }
        }

        public string InfoAdicionalDoc {
            get {
                return this.infoAdicionalDocField;
            }
            set {
                this.infoAdicionalDocField = value;
            }
        }

        public IndCompraMEReventaType IndCompraMEReventa {
            get {
                return this.indCompraMEReventaField;
            }
            set {
                this.indCompraMEReventaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndCompraMEReventaSpecified {
            get {
                return this.indCompraMEReventaFieldSpecified;
            }
            set {
                this.indCompraMEReventaFieldSpecified = value;
            }
        }
        public SecProfType SecProf {
            get {
                return this.secProfField;
            }
            set {
                this.secProfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get {
                return this.secProfSpecifiedField;
            }
            set {
                this.secProfSpecifiedField = value;
            }
        }

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Fact {

        private IdDoc_FactTipoCFE tipoCFEField;

        private string serieField;

        private string nroField;

        private string nroInternoField;

        private System.DateTime fchEmisField;

        private System.DateTime periodoDesdeField;

        private bool periodoDesdeFieldSpecified;

        private System.DateTime periodoHastaField;

        private bool periodoHastaFieldSpecified;

        private IdDoc_FactMntBruto mntBrutoField;

        private bool mntBrutoFieldSpecified;

        private IdDoc_FactFmaPago fmaPagoField;

        private System.DateTime fchVencField;

        private bool fchVencFieldSpecified;

        private int modVentaField;

        private bool modVentaFieldSpecified;

        private string infoAdicionalDocField;

        private IndIVAalDiaType iVAalDiaField;

        private bool iVAalDiaFieldSpecified;

        private SecProfType secProfField;

        private bool secProfFieldSpecified;

        private IndPagCta3rosType indPagCta3rosField;

        private bool indPagCta3rosFieldSpecified;

        private IndCobPropiaType indCobPropiaField;

        private bool indCobPropiaFieldSpecified;

        public IdDoc_FactTipoCFE TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        public string NroInterno {
            get {
                return this.nroInternoField;
            }
            set {
                this.nroInternoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get {
                return this.fchEmisField;
            }
            set {
                this.fchEmisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoDesde {
            get {
                return this.periodoDesdeField;
            }
            set {
                this.periodoDesdeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoDesdeSpecified {
            get {
                return this.periodoDesdeFieldSpecified;
            }
            set {
                this.periodoDesdeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoHasta {
            get {
                return this.periodoHastaField;
            }
            set {
                this.periodoHastaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoHastaSpecified {
            get {
                return this.periodoHastaFieldSpecified;
            }
            set {
                this.periodoHastaFieldSpecified = value;
            }
        }

        public IdDoc_FactMntBruto MntBruto {
            get {
                return this.mntBrutoField;
            }
            set {
                this.mntBrutoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntBrutoSpecified {
            get {
                return this.mntBrutoFieldSpecified;
            }
            set {
                this.mntBrutoFieldSpecified = value;
            }
        }

        public IdDoc_FactFmaPago FmaPago {
            get {
                return this.fmaPagoField;
            }
            set {
                this.fmaPagoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchVenc {
            get {
                return this.fchVencField;
            }
            set {
                this.fchVencField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FchVencSpecified {
            get {
                return this.fchVencFieldSpecified;
            }
            set {
                this.fchVencFieldSpecified = value;
            }
        }

        public int ModVenta {
            get {
                return this.modVentaField;
            }
            set {
                this.modVentaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModVentaSpecified {
            get {
                return this.modVentaFieldSpecified;
            }
            set {
                this.modVentaFieldSpecified = value;
            }
        }

        public string InfoAdicionalDoc {
            get {
                return this.infoAdicionalDocField;
            }
            set {
                this.infoAdicionalDocField = value;
            }
        }

        public IndIVAalDiaType IVAalDia {
            get {
                return this.iVAalDiaField;
            }
            set {
                this.iVAalDiaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVAalDiaSpecified {
            get {
                return this.iVAalDiaFieldSpecified;
            }
            set {
                this.iVAalDiaFieldSpecified = value;
            }
        }

        public SecProfType SecProf {
            get {
                return this.secProfField;
            }
            set {
                this.secProfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get {
                return this.secProfFieldSpecified;
            }
            set {
                this.secProfFieldSpecified = value;
            }
        }

        public IndPagCta3rosType IndPagCta3ros {
            get {
                return this.indPagCta3rosField;
            }
            set {
                this.indPagCta3rosField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndPagCta3rosSpecified {
            get {
                return this.indPagCta3rosFieldSpecified;
            }
            set {
                this.indPagCta3rosFieldSpecified = value;
            }
        }

        public IndCobPropiaType IndCobPropia {
            get {
                return this.indCobPropiaField;
            }
            set {
                this.indCobPropiaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndCobPropiaSpecified {
            get {
                return this.indCobPropiaFieldSpecified;
            }
            set {
                this.indCobPropiaFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Fact_Exp {

        private IndIVAalDiaType iVAalDiaField;

        private bool iVAalDiaSpecifiedField;

        private SecProfType secProfField;

        private bool secProfSpecifiedField;

        private IndPagCta3rosType indPagCta3rosField;

        private bool indPagCta3rosSpecifiedField;

        private bool modVentaSpecifiedField;

        private IdDoc_Fact_ExpTipoCFE tipoCFEField;

        private string serieField;

        private string nroField;

        private string nroInternoField;

        private System.DateTime fchEmisField;

        private System.DateTime periodoDesdeField;

        private bool periodoDesdeFieldSpecified;

        private System.DateTime periodoHastaField;

        private bool periodoHastaFieldSpecified;

        private IdDoc_Fact_ExpMntBruto mntBrutoField;

        private bool mntBrutoFieldSpecified;

        private IdDoc_Fact_ExpFmaPago fmaPagoField;

        private System.DateTime fchVencField;

        private bool fchVencFieldSpecified;

        private string clauVentaField;

        private int modVentaField;

        private int viaTranspField;

        private string infoAdicionalDocField;

        private IndCobPropiaType indCobPropiaField;

        private bool indCobPropiaFieldSpecified;

        public IdDoc_Fact_ExpTipoCFE TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        public string NroInterno {
            get {
                return this.nroInternoField;
            }
            set {
                this.nroInternoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get {
                return this.fchEmisField;
            }
            set {
                this.fchEmisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoDesde {
            get {
                return this.periodoDesdeField;
            }
            set {
                this.periodoDesdeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoDesdeSpecified {
            get {
                return this.periodoDesdeFieldSpecified;
            }
            set {
                this.periodoDesdeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoHasta {
            get {
                return this.periodoHastaField;
            }
            set {
                this.periodoHastaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoHastaSpecified {
            get {
                return this.periodoHastaFieldSpecified;
            }
            set {
                this.periodoHastaFieldSpecified = value;
            }
        }

        public IdDoc_Fact_ExpMntBruto MntBruto {
            get {
                return this.mntBrutoField;
            }
            set {
                this.mntBrutoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntBrutoSpecified {
            get {
                return this.mntBrutoFieldSpecified;
            }
            set {
                this.mntBrutoFieldSpecified = value;
            }
        }

        public IdDoc_Fact_ExpFmaPago FmaPago {
            get {
                return this.fmaPagoField;
            }
            set {
                this.fmaPagoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchVenc {
            get {
                return this.fchVencField;
            }
            set {
                this.fchVencField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FchVencSpecified {
            get {
                return this.fchVencFieldSpecified;
            }
            set {
                this.fchVencFieldSpecified = value;
            }
        }

        public string ClauVenta {
            get {
                return this.clauVentaField;
            }
            set {
                this.clauVentaField = value;
            }
        }

        public int ModVenta {
            get {
                return this.modVentaField;
            }
            set {
                this.modVentaField = value;
            }
        }

        public int ViaTransp {
            get {
                return this.viaTranspField;
            }
            set {
                this.viaTranspField = value;
            }
        }

        public string InfoAdicionalDoc {
            get {
                return this.infoAdicionalDocField;
            }
            set {
                this.infoAdicionalDocField = value;
            }
        }

        public IndCobPropiaType IndCobPropia {
            get {
                return this.indCobPropiaField;
            }
            set {
                this.indCobPropiaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndCobPropiaSpecified {
            get {
                return this.indCobPropiaFieldSpecified;
            }
            set {
                this.indCobPropiaFieldSpecified = value;
            }
        }
        public SecProfType SecProf {
            get {
                return this.secProfField;
            }
            set {
                this.secProfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get {
                return this.secProfSpecifiedField;
            }
            set {
                this.secProfSpecifiedField = value;
            }
        }

        public IndPagCta3rosType IndPagCta3ros {
            get {
                return this.indPagCta3rosField;
            }
            set {
                this.indPagCta3rosField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndPagCta3rosSpecified {
            get {
                return this.indPagCta3rosSpecifiedField;
            }
            set {
                this.indPagCta3rosSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModVentaSpecified {
            get {
                return this.modVentaSpecifiedField;
            }
            set {
                this.modVentaSpecifiedField = value;
            }
        }


        public IndIVAalDiaType IVAalDia {
            get {
                return this.iVAalDiaField;
            }
            set {
                this.iVAalDiaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVAalDiaSpecified {
            get {
                return this.iVAalDiaSpecifiedField;
            }
            set {
                this.iVAalDiaSpecifiedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Rem {

        private SecProfType secProfField;

        private bool secProfSpecifiedField;

        private string itemField;

        private ItemChoiceType1 itemElementNameField;

        private IdDoc_RemTipoCFE tipoCFEField;

        private string serieField;

        private string nroField;

        private string nroInternoField;

        private System.DateTime fchEmisField;

        private TipoTrasladoType tipoTrasladoField;

        private string infoAdicionalDocField;

        private IndPropiedadType indPropiedadField;

        private bool indPropiedadFieldSpecified;

        private DocType tipoDocPropField;

        private bool tipoDocPropFieldSpecified;

        private CodPaisType codPaisPropField;

        private bool codPaisPropFieldSpecified;

        private string docPropField;

        private string rznSocPropField;

        public IdDoc_RemTipoCFE TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        public string NroInterno {
            get {
                return this.nroInternoField;
            }
            set {
                this.nroInternoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get {
                return this.fchEmisField;
            }
            set {
                this.fchEmisField = value;
            }
        }

        public TipoTrasladoType TipoTraslado {
            get {
                return this.tipoTrasladoField;
            }
            set {
                this.tipoTrasladoField = value;
            }
        }

        public string InfoAdicionalDoc {
            get {
                return this.infoAdicionalDocField;
            }
            set {
                this.infoAdicionalDocField = value;
            }
        }

        public IndPropiedadType IndPropiedad {
            get {
                return this.indPropiedadField;
            }
            set {
                this.indPropiedadField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndPropiedadSpecified {
            get {
                return this.indPropiedadFieldSpecified;
            }
            set {
                this.indPropiedadFieldSpecified = value;
            }
        }

        public DocType TipoDocProp {
            get {
                return this.tipoDocPropField;
            }
            set {
                this.tipoDocPropField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocPropSpecified {
            get {
                return this.tipoDocPropFieldSpecified;
            }
            set {
                this.tipoDocPropFieldSpecified = value;
            }
        }

        public CodPaisType CodPaisProp {
            get {
                return this.codPaisPropField;
            }
            set {
                this.codPaisPropField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisPropSpecified {
            get {
                return this.codPaisPropFieldSpecified;
            }
            set {
                this.codPaisPropFieldSpecified = value;
            }
        }

        public string DocProp {
            get {
                return this.docPropField;
            }
            set {
                this.docPropField = value;
            }
        }

        public string RznSocProp {
            get {
                return this.rznSocPropField;
            }
            set {
                this.rznSocPropField = value;
            }
        }
        public SecProfType SecProf {
            get {
                return this.secProfField;
            }
            set {
                this.secProfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get {
                return this.secProfSpecifiedField;
            }
            set {
                this.secProfSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DocCobroPropOtro", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocCobroPropRUC", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }


        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType1 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Rem_Exp {

        private SecProfType secProfField;

        private bool secProfSpecifiedField;

        private string itemField;

        private ItemChoiceType2 itemElementNameField;

        private IdDoc_Rem_ExpTipoCFE tipoCFEField;

        private string serieField;

        private string nroField;

        private string nroInternoField;

        private System.DateTime fchEmisField;

        private TipoTrasladoType tipoTrasladoField;

        private string clauVentaField;

        private int modVentaField;

        private bool modVentaFieldSpecified;

        private int viaTranspField;

        private bool viaTranspFieldSpecified;

        private string infoAdicionalDocField;

        private IndPropiedadType indPropiedadField;

        private bool indPropiedadFieldSpecified;

        private DocType tipoDocPropField;

        private bool tipoDocPropFieldSpecified;

        private CodPaisType codPaisPropField;

        private bool codPaisPropFieldSpecified;

        private string docPropField;

        private string rznSocPropField;

        public IdDoc_Rem_ExpTipoCFE TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        public string NroInterno {
            get {
                return this.nroInternoField;
            }
            set {
                this.nroInternoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get {
                return this.fchEmisField;
            }
            set {
                this.fchEmisField = value;
            }
        }

        public TipoTrasladoType TipoTraslado {
            get {
                return this.tipoTrasladoField;
            }
            set {
                this.tipoTrasladoField = value;
            }
        }

        public string ClauVenta {
            get {
                return this.clauVentaField;
            }
            set {
                this.clauVentaField = value;
            }
        }

        public int ModVenta {
            get {
                return this.modVentaField;
            }
            set {
                this.modVentaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModVentaSpecified {
            get {
                return this.modVentaFieldSpecified;
            }
            set {
                this.modVentaFieldSpecified = value;
            }
        }

        public int ViaTransp {
            get {
                return this.viaTranspField;
            }
            set {
                this.viaTranspField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ViaTranspSpecified {
            get {
                return this.viaTranspFieldSpecified;
            }
            set {
                this.viaTranspFieldSpecified = value;
            }
        }

        public string InfoAdicionalDoc {
            get {
                return this.infoAdicionalDocField;
            }
            set {
                this.infoAdicionalDocField = value;
            }
        }

        public IndPropiedadType IndPropiedad {
            get {
                return this.indPropiedadField;
            }
            set {
                this.indPropiedadField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndPropiedadSpecified {
            get {
                return this.indPropiedadFieldSpecified;
            }
            set {
                this.indPropiedadFieldSpecified = value;
            }
        }

        public DocType TipoDocProp {
            get {
                return this.tipoDocPropField;
            }
            set {
                this.tipoDocPropField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocPropSpecified {
            get {
                return this.tipoDocPropFieldSpecified;
            }
            set {
                this.tipoDocPropFieldSpecified = value;
            }
        }

        public CodPaisType CodPaisProp {
            get {
                return this.codPaisPropField;
            }
            set {
                this.codPaisPropField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisPropSpecified {
            get {
                return this.codPaisPropFieldSpecified;
            }
            set {
                this.codPaisPropFieldSpecified = value;
            }
        }

        public string DocProp {
            get {
                return this.docPropField;
            }
            set {
                this.docPropField = value;
            }
        }

        public string RznSocProp {
            get {
                return this.rznSocPropField;
            }
            set {
                this.rznSocPropField = value;
            }
        }
        public SecProfType SecProf {
            get {
                return this.secProfField;
            }
            set {
                this.secProfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get {
                return this.secProfSpecifiedField;
            }
            set {
                this.secProfSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DocCobroPropOtro", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocCobroPropRUC", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }


        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType2 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Resg {

        private System.DateTime fchValorField;

        private bool fchValorSpecifiedField;

        private SecProfType secProfField;

        private bool secProfSpecifiedField;

        private IdDoc_ResgTipoCFE tipoCFEField;

        private string serieField;

        private string nroField;

        private string nroInternoField;

        private System.DateTime fchEmisField;

        private string infoAdicionalDocField;

        public IdDoc_ResgTipoCFE TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        public string NroInterno {
            get {
                return this.nroInternoField;
            }
            set {
                this.nroInternoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get {
                return this.fchEmisField;
            }
            set {
                this.fchEmisField = value;
            }
        }

        public string InfoAdicionalDoc {
            get {
                return this.infoAdicionalDocField;
            }
            set {
                this.infoAdicionalDocField = value;
            }
        }
        public SecProfType SecProf {
            get {
                return this.secProfField;
            }
            set {
                this.secProfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get {
                return this.secProfSpecifiedField;
            }
            set {
                this.secProfSpecifiedField = value;
            }
        }


        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchValor {
            get {
                return this.fchValorField;
            }
            set {
                this.fchValorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FchValorSpecified {
            get {
                return this.fchValorSpecifiedField;
            }
            set {
                this.fchValorSpecifiedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class InfoRespOriType {

        private string rUCEmisorField;

        private CFEType tipoCFEField;

        private string serieField;

        private string nroField;

        private System.DateTime fchCFEField;

        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
            }
        }

        public CFEType TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
            }
        }

        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchCFE {
            get {
                return this.fchCFEField;
            }
            set {
                this.fchCFEField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Montos_FyTMnts_FyT_Item {

        private System.DateTime fechaField;

        private string codSucField;

        private decimal totMntNoGrvField;

        private bool totMntNoGrvFieldSpecified;

        private decimal totMntExpyAsimField;

        private bool totMntExpyAsimFieldSpecified;

        private decimal totMntImpPercField;

        private bool totMntImpPercFieldSpecified;

        private decimal totMntIVAenSuspField;

        private bool totMntIVAenSuspFieldSpecified;

        private decimal totMntIVATasaMinField;

        private bool totMntIVATasaMinFieldSpecified;

        private decimal totMntIVATasaBasField;

        private bool totMntIVATasaBasFieldSpecified;

        private decimal totMntIVAOtraField;

        private bool totMntIVAOtraFieldSpecified;

        private decimal mntIVATasaMinField;

        private bool mntIVATasaMinFieldSpecified;

        private decimal mntIVATasaBasField;

        private bool mntIVATasaBasFieldSpecified;

        private decimal mntIVAOtraField;

        private bool mntIVAOtraFieldSpecified;

        private decimal iVATasaMinField;

        private bool iVATasaMinFieldSpecified;

        private decimal iVATasaBasField;

        private bool iVATasaBasFieldSpecified;

        private decimal totMntTotalField;

        private decimal totMntRetenidoField;

        private bool totMntRetenidoFieldSpecified;

        private decimal totValRetPercField;

        private bool totValRetPercFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Fecha {
            get {
                return this.fechaField;
            }
            set {
                this.fechaField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CodSuc {
            get {
                return this.codSucField;
            }
            set {
                this.codSucField = value;
            }
        }

        public decimal TotMntNoGrv {
            get {
                return this.totMntNoGrvField;
            }
            set {
                this.totMntNoGrvField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntNoGrvSpecified {
            get {
                return this.totMntNoGrvFieldSpecified;
            }
            set {
                this.totMntNoGrvFieldSpecified = value;
            }
        }

        public decimal TotMntExpyAsim {
            get {
                return this.totMntExpyAsimField;
            }
            set {
                this.totMntExpyAsimField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntExpyAsimSpecified {
            get {
                return this.totMntExpyAsimFieldSpecified;
            }
            set {
                this.totMntExpyAsimFieldSpecified = value;
            }
        }

        public decimal TotMntImpPerc {
            get {
                return this.totMntImpPercField;
            }
            set {
                this.totMntImpPercField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntImpPercSpecified {
            get {
                return this.totMntImpPercFieldSpecified;
            }
            set {
                this.totMntImpPercFieldSpecified = value;
            }
        }

        public decimal TotMntIVAenSusp {
            get {
                return this.totMntIVAenSuspField;
            }
            set {
                this.totMntIVAenSuspField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntIVAenSuspSpecified {
            get {
                return this.totMntIVAenSuspFieldSpecified;
            }
            set {
                this.totMntIVAenSuspFieldSpecified = value;
            }
        }

        public decimal TotMntIVATasaMin {
            get {
                return this.totMntIVATasaMinField;
            }
            set {
                this.totMntIVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntIVATasaMinSpecified {
            get {
                return this.totMntIVATasaMinFieldSpecified;
            }
            set {
                this.totMntIVATasaMinFieldSpecified = value;
            }
        }

        public decimal TotMntIVATasaBas {
            get {
                return this.totMntIVATasaBasField;
            }
            set {
                this.totMntIVATasaBasField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntIVATasaBasSpecified {
            get {
                return this.totMntIVATasaBasFieldSpecified;
            }
            set {
                this.totMntIVATasaBasFieldSpecified = value;
            }
        }

        public decimal TotMntIVAOtra {
            get {
                return this.totMntIVAOtraField;
            }
            set {
                this.totMntIVAOtraField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntIVAOtraSpecified {
            get {
                return this.totMntIVAOtraFieldSpecified;
            }
            set {
                this.totMntIVAOtraFieldSpecified = value;
            }
        }

        public decimal MntIVATasaMin {
            get {
                return this.mntIVATasaMinField;
            }
            set {
                this.mntIVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVATasaMinSpecified {
            get {
                return this.mntIVATasaMinFieldSpecified;
            }
            set {
                this.mntIVATasaMinFieldSpecified = value;
            }
        }

        public decimal MntIVATasaBas {
            get {
                return this.mntIVATasaBasField;
            }
            set {
                this.mntIVATasaBasField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVATasaBasSpecified {
            get {
                return this.mntIVATasaBasFieldSpecified;
            }
            set {
                this.mntIVATasaBasFieldSpecified = value;
            }
        }

        public decimal MntIVAOtra {
            get {
                return this.mntIVAOtraField;
            }
            set {
                this.mntIVAOtraField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVAOtraSpecified {
            get {
                return this.mntIVAOtraFieldSpecified;
            }
            set {
                this.mntIVAOtraFieldSpecified = value;
            }
        }

        public decimal IVATasaMin {
            get {
                return this.iVATasaMinField;
            }
            set {
                this.iVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVATasaMinSpecified {
            get {
                return this.iVATasaMinFieldSpecified;
            }
            set {
                this.iVATasaMinFieldSpecified = value;
            }
        }

        public decimal IVATasaBas {
            get {
                return this.iVATasaBasField;
            }
            set {
                this.iVATasaBasField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVATasaBasSpecified {
            get {
                return this.iVATasaBasFieldSpecified;
            }
            set {
                this.iVATasaBasFieldSpecified = value;
            }
        }

        public decimal TotMntTotal {
            get {
                return this.totMntTotalField;
            }
            set {
                this.totMntTotalField = value;
            }
        }

        public decimal TotMntRetenido {
            get {
                return this.totMntRetenidoField;
            }
            set {
                this.totMntRetenidoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotMntRetenidoSpecified {
            get {
                return this.totMntRetenidoFieldSpecified;
            }
            set {
                this.totMntRetenidoFieldSpecified = value;
            }
        }

        public decimal TotValRetPerc {
            get {
                return this.totValRetPercField;
            }
            set {
                this.totValRetPercField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotValRetPercSpecified {
            get {
                return this.totValRetPercFieldSpecified;
            }
            set {
                this.totValRetPercFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ObsCFCType {

        private ObsCFCTypeMotivo motivoField;

        private ObsCFCTypeGlosa glosaField;

        private string detalleField;

        public ObsCFCTypeMotivo Motivo {
            get {
                return this.motivoField;
            }
            set {
                this.motivoField = value;
            }
        }

        public ObsCFCTypeGlosa Glosa {
            get {
                return this.glosaField;
            }
            set {
                this.glosaField = value;
            }
        }

        public string Detalle {
            get {
                return this.detalleField;
            }
            set {
                this.detalleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Receptor_Boleta {

        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string itemField;

        private ItemChoiceType7 itemElementNameField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cPField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public DocType TipoDocRecep {
            get {
                return this.tipoDocRecepField;
            }
            set {
                this.tipoDocRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified {
            get {
                return this.tipoDocRecepFieldSpecified;
            }
            set {
                this.tipoDocRecepFieldSpecified = value;
            }
        }

        public CodPaisType CodPaisRecep {
            get {
                return this.codPaisRecepField;
            }
            set {
                this.codPaisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified {
            get {
                return this.codPaisRecepFieldSpecified;
            }
            set {
                this.codPaisRecepFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DocRecep", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocRecepExt", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType7 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }

        public string RznSocRecep {
            get {
                return this.rznSocRecepField;
            }
            set {
                this.rznSocRecepField = value;
            }
        }

        public string DirRecep {
            get {
                return this.dirRecepField;
            }
            set {
                this.dirRecepField = value;
            }
        }

        public string CiudadRecep {
            get {
                return this.ciudadRecepField;
            }
            set {
                this.ciudadRecepField = value;
            }
        }

        public string DeptoRecep {
            get {
                return this.deptoRecepField;
            }
            set {
                this.deptoRecepField = value;
            }
        }

        public string PaisRecep {
            get {
                return this.paisRecepField;
            }
            set {
                this.paisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CP {
            get {
                return this.cPField;
            }
            set {
                this.cPField = value;
            }
        }

        public string InfoAdicional {
            get {
                return this.infoAdicionalField;
            }
            set {
                this.infoAdicionalField = value;
            }
        }

        public string LugarDestEnt {
            get {
                return this.lugarDestEntField;
            }
            set {
                this.lugarDestEntField = value;
            }
        }

        public string CompraID {
            get {
                return this.compraIDField;
            }
            set {
                this.compraIDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Receptor_Rem {

        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string itemField;

        private ItemChoiceType4 itemElementNameField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cPField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public DocType TipoDocRecep {
            get {
                return this.tipoDocRecepField;
            }
            set {
                this.tipoDocRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified {
            get {
                return this.tipoDocRecepFieldSpecified;
            }
            set {
                this.tipoDocRecepFieldSpecified = value;
            }
        }

        public CodPaisType CodPaisRecep {
            get {
                return this.codPaisRecepField;
            }
            set {
                this.codPaisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified {
            get {
                return this.codPaisRecepFieldSpecified;
            }
            set {
                this.codPaisRecepFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DocRecep", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocRecepExt", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType4 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }

        public string RznSocRecep {
            get {
                return this.rznSocRecepField;
            }
            set {
                this.rznSocRecepField = value;
            }
        }

        public string DirRecep {
            get {
                return this.dirRecepField;
            }
            set {
                this.dirRecepField = value;
            }
        }

        public string CiudadRecep {
            get {
                return this.ciudadRecepField;
            }
            set {
                this.ciudadRecepField = value;
            }
        }

        public string DeptoRecep {
            get {
                return this.deptoRecepField;
            }
            set {
                this.deptoRecepField = value;
            }
        }

        public string PaisRecep {
            get {
                return this.paisRecepField;
            }
            set {
                this.paisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CP {
            get {
                return this.cPField;
            }
            set {
                this.cPField = value;
            }
        }

        public string InfoAdicional {
            get {
                return this.infoAdicionalField;
            }
            set {
                this.infoAdicionalField = value;
            }
        }

        public string LugarDestEnt {
            get {
                return this.lugarDestEntField;
            }
            set {
                this.lugarDestEntField = value;
            }
        }

        public string CompraID {
            get {
                return this.compraIDField;
            }
            set {
                this.compraIDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Receptor_Rem_Exp {

        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string itemField;

        private ItemChoiceType5 itemElementNameField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cPField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public DocType TipoDocRecep {
            get {
                return this.tipoDocRecepField;
            }
            set {
                this.tipoDocRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified {
            get {
                return this.tipoDocRecepFieldSpecified;
            }
            set {
                this.tipoDocRecepFieldSpecified = value;
            }
        }

        public CodPaisType CodPaisRecep {
            get {
                return this.codPaisRecepField;
            }
            set {
                this.codPaisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified {
            get {
                return this.codPaisRecepFieldSpecified;
            }
            set {
                this.codPaisRecepFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DocRecep", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocRecepExt", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType5 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }

        public string RznSocRecep {
            get {
                return this.rznSocRecepField;
            }
            set {
                this.rznSocRecepField = value;
            }
        }

        public string DirRecep {
            get {
                return this.dirRecepField;
            }
            set {
                this.dirRecepField = value;
            }
        }

        public string CiudadRecep {
            get {
                return this.ciudadRecepField;
            }
            set {
                this.ciudadRecepField = value;
            }
        }

        public string DeptoRecep {
            get {
                return this.deptoRecepField;
            }
            set {
                this.deptoRecepField = value;
            }
        }

        public string PaisRecep {
            get {
                return this.paisRecepField;
            }
            set {
                this.paisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CP {
            get {
                return this.cPField;
            }
            set {
                this.cPField = value;
            }
        }

        public string InfoAdicional {
            get {
                return this.infoAdicionalField;
            }
            set {
                this.infoAdicionalField = value;
            }
        }

        public string LugarDestEnt {
            get {
                return this.lugarDestEntField;
            }
            set {
                this.lugarDestEntField = value;
            }
        }

        public string CompraID {
            get {
                return this.compraIDField;
            }
            set {
                this.compraIDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Receptor_Resg {

        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string itemField;

        private ItemChoiceType6 itemElementNameField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cPField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public DocType TipoDocRecep {
            get {
                return this.tipoDocRecepField;
            }
            set {
                this.tipoDocRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified {
            get {
                return this.tipoDocRecepFieldSpecified;
            }
            set {
                this.tipoDocRecepFieldSpecified = value;
            }
        }

        public CodPaisType CodPaisRecep {
            get {
                return this.codPaisRecepField;
            }
            set {
                this.codPaisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified {
            get {
                return this.codPaisRecepFieldSpecified;
            }
            set {
                this.codPaisRecepFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DocRecep", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocRecepExt", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType6 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }

        public string RznSocRecep {
            get {
                return this.rznSocRecepField;
            }
            set {
                this.rznSocRecepField = value;
            }
        }

        public string DirRecep {
            get {
                return this.dirRecepField;
            }
            set {
                this.dirRecepField = value;
            }
        }

        public string CiudadRecep {
            get {
                return this.ciudadRecepField;
            }
            set {
                this.ciudadRecepField = value;
            }
        }

        public string DeptoRecep {
            get {
                return this.deptoRecepField;
            }
            set {
                this.deptoRecepField = value;
            }
        }

        public string PaisRecep {
            get {
                return this.paisRecepField;
            }
            set {
                this.paisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CP {
            get {
                return this.cPField;
            }
            set {
                this.cPField = value;
            }
        }

        public string InfoAdicional {
            get {
                return this.infoAdicionalField;
            }
            set {
                this.infoAdicionalField = value;
            }
        }

        public string LugarDestEnt {
            get {
                return this.lugarDestEntField;
            }
            set {
                this.lugarDestEntField = value;
            }
        }

        public string CompraID {
            get {
                return this.compraIDField;
            }
            set {
                this.compraIDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class RechazoCFE_PartesType {

        private RechazoCFE_PartesTypeMotivo motivoField;

        private string glosaField;

        private string detalleField;

        public RechazoCFE_PartesTypeMotivo Motivo {
            get {
                return this.motivoField;
            }
            set {
                this.motivoField = value;
            }
        }

        public string Glosa {
            get {
                return this.glosaField;
            }
            set {
                this.glosaField = value;
            }
        }

        public string Detalle {
            get {
                return this.detalleField;
            }
            set {
                this.detalleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Bol {

        private ReporteDefTypeRsmn_BolTipoComp tipoCompField;

        private RsmnData_Bol rsmnDataField;

        public ReporteDefTypeRsmn_BolTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Bol RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Bol_Cont {

        private ReporteDefTypeRsmn_Bol_ContTipoComp tipoCompField;

        private RsmnData_Bol_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Bol_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Bol_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Bol_Cont_Nota_Credito {

        private ReporteDefTypeRsmn_Bol_Cont_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Bol_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Bol_Cont_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Bol_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Bol_Cont_Nota_Debito {

        private ReporteDefTypeRsmn_Bol_Cont_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Bol_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Bol_Cont_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Bol_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Bol_Nota_Credito {

        private ReporteDefTypeRsmn_Bol_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Bol rsmnDataField;

        public ReporteDefTypeRsmn_Bol_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Bol RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Bol_Nota_Debito {

        private ReporteDefTypeRsmn_Bol_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Bol rsmnDataField;

        public ReporteDefTypeRsmn_Bol_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Bol RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac {

        private ReporteDefTypeRsmn_FacTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_FacTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Cont {

        private ReporteDefTypeRsmn_Fac_ContTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Cont_Nota_Credito {

        private ReporteDefTypeRsmn_Fac_Cont_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Cont_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Cont_Nota_Debito {

        private ReporteDefTypeRsmn_Fac_Cont_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Cont_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_CtaAj {

        private ReporteDefTypeRsmn_Fac_CtaAjTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Fac_CtaAjTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_CtaAj_Cont {

        private ReporteDefTypeRsmn_Fac_CtaAj_ContTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_CtaAj_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_Credito {

        private ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_Debito {

        private ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Exp {

        private ReporteDefTypeRsmn_Fac_ExpTipoComp tipoCompField;

        private RsmnData_Fac_Exp rsmnDataField;

        public ReporteDefTypeRsmn_Fac_ExpTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Exp RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Exp_Cont {

        private ReporteDefTypeRsmn_Fac_Exp_ContTipoComp tipoCompField;

        private RsmnData_Fac_Exp_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Exp_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Exp_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_Credito {

        private ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Fac_Exp_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Exp_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_Debito {

        private ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Fac_Exp_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Exp_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Exp_Nota_Credito {

        private ReporteDefTypeRsmn_Fac_Exp_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Fac_Exp rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Exp_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Exp RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Exp_Nota_Debito {

        private ReporteDefTypeRsmn_Fac_Exp_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Fac_Exp rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Exp_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Exp RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Nota_Credito {

        private ReporteDefTypeRsmn_Fac_Nota_CreditoTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAj {

        private ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAjTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAjTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Nota_Debito {

        private ReporteDefTypeRsmn_Fac_Nota_DebitoTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAj {

        private ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAjTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAjTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Rem {

        private ReporteDefTypeRsmn_RemTipoComp tipoCompField;

        private RsmnData_Rem rsmnDataField;

        public ReporteDefTypeRsmn_RemTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Rem RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Rem_Cont {

        private ReporteDefTypeRsmn_Rem_ContTipoComp tipoCompField;

        private RsmnData_Rem_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Rem_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Rem_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Rem_Exp {

        private ReporteDefTypeRsmn_Rem_ExpTipoComp tipoCompField;

        private RsmnData_Rem_Exp rsmnDataField;

        public ReporteDefTypeRsmn_Rem_ExpTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Rem_Exp RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Rem_Exp_Cont {

        private ReporteDefTypeRsmn_Rem_Exp_ContTipoComp tipoCompField;

        private RsmnData_Rem_Exp_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Rem_Exp_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Rem_Exp_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Resg {

        private ReporteDefTypeRsmn_ResgTipoComp tipoCompField;

        private RsmnData_Resg rsmnDataField;

        public ReporteDefTypeRsmn_ResgTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Resg RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Resg_Cont {

        private ReporteDefTypeRsmn_Resg_ContTipoComp tipoCompField;

        private RsmnData_Resg_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Resg_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Resg_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck {

        private ReporteDefTypeRsmn_TckTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_TckTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Cont {

        private ReporteDefTypeRsmn_Tck_ContTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Tck_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Cont_Nota_Credito {

        private ReporteDefTypeRsmn_Tck_Cont_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Tck_Cont_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Cont_Nota_Debito {

        private ReporteDefTypeRsmn_Tck_Cont_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Tck_Cont_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_CtaAj {

        private ReporteDefTypeRsmn_Tck_CtaAjTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Tck_CtaAjTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_CtaAj_Cont {

        private ReporteDefTypeRsmn_Tck_CtaAj_ContTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Tck_CtaAj_ContTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_Credito {

        private ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_CreditoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_Debito {

        private ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_DebitoTipoComp tipoCompField;

        private RsmnData_Fac_Cont rsmnDataField;

        public ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData_Fac_Cont RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Nota_Credito {

        private ReporteDefTypeRsmn_Tck_Nota_CreditoTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Tck_Nota_CreditoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAj {

        private ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAjTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAjTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Nota_Debito {

        private ReporteDefTypeRsmn_Tck_Nota_DebitoTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Tck_Nota_DebitoTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAj {

        private ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAjTipoComp tipoCompField;

        private RsmnData rsmnDataField;

        public ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAjTipoComp TipoComp {
            get {
                return this.tipoCompField;
            }
            set {
                this.tipoCompField = value;
            }
        }

        public RsmnData RsmnData {
            get {
                return this.rsmnDataField;
            }
            set {
                this.rsmnDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class RsmnData {

        private Montos_FyTMnts_FyT_Item[] montosField;

        private string cantDocsUtilField;

        private string cantDocsAnuladosField;

        private string cantDocsEmiField;

        private RngDocsUtilRDU_Item[] rngDocsUtilField;

        private RngDocsAnuladosRDA_Item[] rngDocsAnuladosField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_FyT_Item", IsNullable=false)]
        public Montos_FyTMnts_FyT_Item[] Montos {
            get {
                return this.montosField;
            }
            set {
                this.montosField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantDocsUtil {
            get {
                return this.cantDocsUtilField;
            }
            set {
                this.cantDocsUtilField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantDocsAnulados {
            get {
                return this.cantDocsAnuladosField;
            }
            set {
                this.cantDocsAnuladosField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantDocsEmi {
            get {
                return this.cantDocsEmiField;
            }
            set {
                this.cantDocsEmiField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("RDU_Item", IsNullable=false)]
        public RngDocsUtilRDU_Item[] RngDocsUtil {
            get {
                return this.rngDocsUtilField;
            }
            set {
                this.rngDocsUtilField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("RDA_Item", IsNullable=false)]
        public RngDocsAnuladosRDA_Item[] RngDocsAnulados {
            get {
                return this.rngDocsAnuladosField;
            }
            set {
                this.rngDocsAnuladosField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Totales_Boleta {

        private TipMonType tpoMonedaField;

        private decimal tpoCambioField;

        private bool tpoCambioFieldSpecified;

        private decimal mntNoGrvField;

        private bool mntNoGrvFieldSpecified;

        private decimal mntExpoyAsimField;

        private bool mntExpoyAsimFieldSpecified;

        private decimal mntImpuestoPercField;

        private bool mntImpuestoPercFieldSpecified;

        private decimal mntIVaenSuspField;

        private bool mntIVaenSuspFieldSpecified;

        private decimal mntNetoIvaTasaMinField;

        private bool mntNetoIvaTasaMinFieldSpecified;

        private decimal mntNetoIVATasaBasicaField;

        private bool mntNetoIVATasaBasicaFieldSpecified;

        private decimal mntNetoIVAOtraField;

        private bool mntNetoIVAOtraFieldSpecified;

        private decimal iVATasaMinField;

        private bool iVATasaMinFieldSpecified;

        private decimal iVATasaBasicaField;

        private bool iVATasaBasicaFieldSpecified;

        private decimal mntIVATasaMinField;

        private bool mntIVATasaMinFieldSpecified;

        private decimal mntIVATasaBasicaField;

        private bool mntIVATasaBasicaFieldSpecified;

        private decimal mntIVAOtraField;

        private bool mntIVAOtraFieldSpecified;

        private decimal mntTotalField;

        private decimal mntTotRetenidoField;

        private bool mntTotRetenidoFieldSpecified;

        private string cantLinDetField;

        private Totales_BoletaRetencPercep[] retencPercepField;

        private decimal montoNFField;

        private bool montoNFFieldSpecified;

        private decimal mntPagarField;

        public TipMonType TpoMoneda {
            get {
                return this.tpoMonedaField;
            }
            set {
                this.tpoMonedaField = value;
            }
        }

        public decimal TpoCambio {
            get {
                return this.tpoCambioField;
            }
            set {
                this.tpoCambioField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoCambioSpecified {
            get {
                return this.tpoCambioFieldSpecified;
            }
            set {
                this.tpoCambioFieldSpecified = value;
            }
        }

        public decimal MntNoGrv {
            get {
                return this.mntNoGrvField;
            }
            set {
                this.mntNoGrvField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNoGrvSpecified {
            get {
                return this.mntNoGrvFieldSpecified;
            }
            set {
                this.mntNoGrvFieldSpecified = value;
            }
        }

        public decimal MntExpoyAsim {
            get {
                return this.mntExpoyAsimField;
            }
            set {
                this.mntExpoyAsimField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntExpoyAsimSpecified {
            get {
                return this.mntExpoyAsimFieldSpecified;
            }
            set {
                this.mntExpoyAsimFieldSpecified = value;
            }
        }

        public decimal MntImpuestoPerc {
            get {
                return this.mntImpuestoPercField;
            }
            set {
                this.mntImpuestoPercField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntImpuestoPercSpecified {
            get {
                return this.mntImpuestoPercFieldSpecified;
            }
            set {
                this.mntImpuestoPercFieldSpecified = value;
            }
        }

        public decimal MntIVaenSusp {
            get {
                return this.mntIVaenSuspField;
            }
            set {
                this.mntIVaenSuspField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVaenSuspSpecified {
            get {
                return this.mntIVaenSuspFieldSpecified;
            }
            set {
                this.mntIVaenSuspFieldSpecified = value;
            }
        }

        public decimal MntNetoIvaTasaMin {
            get {
                return this.mntNetoIvaTasaMinField;
            }
            set {
                this.mntNetoIvaTasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNetoIvaTasaMinSpecified {
            get {
                return this.mntNetoIvaTasaMinFieldSpecified;
            }
            set {
                this.mntNetoIvaTasaMinFieldSpecified = value;
            }
        }

        public decimal MntNetoIVATasaBasica {
            get {
                return this.mntNetoIVATasaBasicaField;
            }
            set {
                this.mntNetoIVATasaBasicaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNetoIVATasaBasicaSpecified {
            get {
                return this.mntNetoIVATasaBasicaFieldSpecified;
            }
            set {
                this.mntNetoIVATasaBasicaFieldSpecified = value;
            }
        }

        public decimal MntNetoIVAOtra {
            get {
                return this.mntNetoIVAOtraField;
            }
            set {
                this.mntNetoIVAOtraField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNetoIVAOtraSpecified {
            get {
                return this.mntNetoIVAOtraFieldSpecified;
            }
            set {
                this.mntNetoIVAOtraFieldSpecified = value;
            }
        }

        public decimal IVATasaMin {
            get {
                return this.iVATasaMinField;
            }
            set {
                this.iVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVATasaMinSpecified {
            get {
                return this.iVATasaMinFieldSpecified;
            }
            set {
                this.iVATasaMinFieldSpecified = value;
            }
        }

        public decimal IVATasaBasica {
            get {
                return this.iVATasaBasicaField;
            }
            set {
                this.iVATasaBasicaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVATasaBasicaSpecified {
            get {
                return this.iVATasaBasicaFieldSpecified;
            }
            set {
                this.iVATasaBasicaFieldSpecified = value;
            }
        }

        public decimal MntIVATasaMin {
            get {
                return this.mntIVATasaMinField;
            }
            set {
                this.mntIVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVATasaMinSpecified {
            get {
                return this.mntIVATasaMinFieldSpecified;
            }
            set {
                this.mntIVATasaMinFieldSpecified = value;
            }
        }

        public decimal MntIVATasaBasica {
            get {
                return this.mntIVATasaBasicaField;
            }
            set {
                this.mntIVATasaBasicaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVATasaBasicaSpecified {
            get {
                return this.mntIVATasaBasicaFieldSpecified;
            }
            set {
                this.mntIVATasaBasicaFieldSpecified = value;
            }
        }

        public decimal MntIVAOtra {
            get {
                return this.mntIVAOtraField;
            }
            set {
                this.mntIVAOtraField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVAOtraSpecified {
            get {
                return this.mntIVAOtraFieldSpecified;
            }
            set {
                this.mntIVAOtraFieldSpecified = value;
            }
        }

        public decimal MntTotal {
            get {
                return this.mntTotalField;
            }
            set {
                this.mntTotalField = value;
            }
        }

        public decimal MntTotRetenido {
            get {
                return this.mntTotRetenidoField;
            }
            set {
                this.mntTotRetenidoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntTotRetenidoSpecified {
            get {
                return this.mntTotRetenidoFieldSpecified;
            }
            set {
                this.mntTotRetenidoFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantLinDet {
            get {
                return this.cantLinDetField;
            }
            set {
                this.cantLinDetField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RetencPercep")]
        public Totales_BoletaRetencPercep[] RetencPercep {
            get {
                return this.retencPercepField;
            }
            set {
                this.retencPercepField = value;
            }
        }

        public decimal MontoNF {
            get {
                return this.montoNFField;
            }
            set {
                this.montoNFField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MontoNFSpecified {
            get {
                return this.montoNFFieldSpecified;
            }
            set {
                this.montoNFFieldSpecified = value;
            }
        }

        public decimal MntPagar {
            get {
                return this.mntPagarField;
            }
            set {
                this.mntPagarField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Totales_BoletaRetencPercep {

        private string codRetField;

        private decimal valRetPercField;

        public string CodRet {
            get {
                return this.codRetField;
            }
            set {
                this.codRetField = value;
            }
        }

        public decimal ValRetPerc {
            get {
                return this.valRetPercField;
            }
            set {
                this.valRetPercField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Totales_Fact_Exp {

        private TipMonType tpoMonedaField;

        private decimal tpoCambioField;

        private bool tpoCambioFieldSpecified;

        private decimal mntExpoyAsimField;

        private decimal mntTotalField;

        private string cantLinDetField;

        private decimal montoNFField;

        private bool montoNFFieldSpecified;

        private decimal mntPagarField;

        private bool mntPagarFieldSpecified;

        public TipMonType TpoMoneda {
            get {
                return this.tpoMonedaField;
            }
            set {
                this.tpoMonedaField = value;
            }
        }

        public decimal TpoCambio {
            get {
                return this.tpoCambioField;
            }
            set {
                this.tpoCambioField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoCambioSpecified {
            get {
                return this.tpoCambioFieldSpecified;
            }
            set {
                this.tpoCambioFieldSpecified = value;
            }
        }

        public decimal MntExpoyAsim {
            get {
                return this.mntExpoyAsimField;
            }
            set {
                this.mntExpoyAsimField = value;
            }
        }

        public decimal MntTotal {
            get {
                return this.mntTotalField;
            }
            set {
                this.mntTotalField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantLinDet {
            get {
                return this.cantLinDetField;
            }
            set {
                this.cantLinDetField = value;
            }
        }

        public decimal MontoNF {
            get {
                return this.montoNFField;
            }
            set {
                this.montoNFField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MontoNFSpecified {
            get {
                return this.montoNFFieldSpecified;
            }
            set {
                this.montoNFFieldSpecified = value;
            }
        }

        public decimal MntPagar {
            get {
                return this.mntPagarField;
            }
            set {
                this.mntPagarField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntPagarSpecified {
            get {
                return this.mntPagarFieldSpecified;
            }
            set {
                this.mntPagarFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Totales_Rem_Exp {

        private TipMonType tpoMonedaField;

        private decimal tpoCambioField;

        private bool tpoCambioFieldSpecified;

        private decimal mntExpoyAsimField;

        private decimal mntTotalField;

        private string cantLinDetField;

        public TipMonType TpoMoneda {
            get {
                return this.tpoMonedaField;
            }
            set {
                this.tpoMonedaField = value;
            }
        }

        public decimal TpoCambio {
            get {
                return this.tpoCambioField;
            }
            set {
                this.tpoCambioField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoCambioSpecified {
            get {
                return this.tpoCambioFieldSpecified;
            }
            set {
                this.tpoCambioFieldSpecified = value;
            }
        }

        public decimal MntExpoyAsim {
            get {
                return this.mntExpoyAsimField;
            }
            set {
                this.mntExpoyAsimField = value;
            }
        }

        public decimal MntTotal {
            get {
                return this.mntTotalField;
            }
            set {
                this.mntTotalField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantLinDet {
            get {
                return this.cantLinDetField;
            }
            set {
                this.cantLinDetField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Totales_Resg {

        private TipMonType tpoMonedaField;

        private decimal tpoCambioField;

        private bool tpoCambioFieldSpecified;

        private decimal mntTotRetenidoField;

        private decimal mntTotCredFiscField;

        private bool mntTotCredFiscFieldSpecified;

        private string cantLinDetField;

        private Totales_ResgRetencPercep[] retencPercepField;

        public TipMonType TpoMoneda {
            get {
                return this.tpoMonedaField;
            }
            set {
                this.tpoMonedaField = value;
            }
        }

        public decimal TpoCambio {
            get {
                return this.tpoCambioField;
            }
            set {
                this.tpoCambioField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoCambioSpecified {
            get {
                return this.tpoCambioFieldSpecified;
            }
            set {
                this.tpoCambioFieldSpecified = value;
            }
        }

        public decimal MntTotRetenido {
            get {
                return this.mntTotRetenidoField;
            }
            set {
                this.mntTotRetenidoField = value;
            }
        }

        public decimal MntTotCredFisc {
            get {
                return this.mntTotCredFiscField;
            }
            set {
                this.mntTotCredFiscField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntTotCredFiscSpecified {
            get {
                return this.mntTotCredFiscFieldSpecified;
            }
            set {
                this.mntTotCredFiscFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantLinDet {
            get {
                return this.cantLinDetField;
            }
            set {
                this.cantLinDetField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RetencPercep")]
        public Totales_ResgRetencPercep[] RetencPercep {
            get {
                return this.retencPercepField;
            }
            set {
                this.retencPercepField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Totales_ResgRetencPercep {

        private string codRetField;

        private decimal valRetPercField;

        public string CodRet {
            get {
                return this.codRetField;
            }
            set {
                this.codRetField = value;
            }
        }

        public decimal ValRetPerc {
            get {
                return this.valRetPercField;
            }
            set {
                this.valRetPercField = value;
            }
        }
    }
}
