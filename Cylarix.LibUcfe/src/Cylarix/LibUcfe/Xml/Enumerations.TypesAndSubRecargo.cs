using System;
using System.Collections.Specialized;
using LiquidTechnologies.Runtime.Net40;

namespace Cylarix.LibUcfe.Xml
{
	public partial class Enumerations
	{
		public enum CAEDataType_CAEEspecial
		{
			n1 ,
			n2 ,// - Numeración agotada
			n3 ,// - Contingencia
			n4
		};
		
		/// <summary>
		/// The code sits in the name with an n prefix because an identifier cannot start with a
		/// digit. The underlying values are positional, so n101 is 0 and n282 is 41. Casting the
		/// schema number, as in (CFEType)101, gives an undefined value, not n101.
		/// </summary>
		public enum CFEType
		{
			n101 ,// Cfe101Type
			n102 ,// Cfe102Type
			n103 ,// Cfe103Type
			n111 ,// Cfe111Type
			n112 ,// Cfe112Type
			n113 ,// Cfe113Type
			n121 ,// Cfe121Type
			n122 ,// Cfe122Type
			n123 ,// Cfe123Type
			n124 ,// Cfe124Type
			n131 ,// Cfe131Type
			n132 ,// Cfe132Type
			n133 ,// Cfe133Type
			n141 ,// Cfe141Type
			n142 ,// Cfe142Type
			n143 ,// Cfe143Type
			n151 ,// Cfe151Type
			n152 ,// Cfe152Type
			n153 ,// Cfe153Type
			n181 ,// Cfe181Type
			n182 ,// Cfe182Type
			n201 ,// Cfe201Type
			n202 ,// Cfe202Type
			n203 ,// Cfe203Type
			n211 ,// Cfe211Type
			n212 ,// Cfe212Type
			n213 ,// Cfe213Type
			n221 ,// Cfe221Type
			n222 ,// Cfe222Type
			n223 ,// Cfe223Type
			n224 ,// Cfe224Type
			n231 ,// Cfe231Type
			n232 ,// Cfe232Type
			n233 ,// Cfe233Type
			n241 ,// Cfe241Type
			n242 ,// Cfe242Type
			n243 ,// Cfe243Type
			n251 ,// Cfe251Type
			n252 ,// Cfe252Type
			n253 ,// Cfe253Type
			n281 ,// Cfe281Type
			n282// Cfe282Type
		};

		public enum CodPaisType
		{
			AD ,// Andorra
			AE ,// Emiratos Árabes Unidos
			AF ,// Afganistán
			AG ,// Antigua y Barbuda
			AI ,// Anguila
			AL ,// Albania
			AM ,// Armenia
			AN ,// Antillas Menores
			AO ,// Angola
			AQ ,// Antártida
			AR ,// Argentina
			/// <summary>
			/// A trailing underscore is added because this code, like do_, in_, is_ and to_ below,
			/// is a C# keyword. The member name therefore differs from the code text, and
			/// ToString() of the member does not give the schema value.
			/// </summary>
			as_ ,// Samoa
			AT ,// Austria
			AU ,// Australia
			AW ,// Aruba
			AX ,// Islas Åland
			AZ ,// Azerbayán
			BA ,// Bosnia y Hercegovina
			BB ,// Barbados
			BD ,// Bangladesh
			BE ,// Bélgica
			BF ,// Burkina Faso
			BG ,// Bulgaria
			BH ,// Bahrein
			BI ,// Burundi
			BJ ,// Benin
			BL ,// Saint-Barthélemy
			BM ,// Bermudas
			BN ,// Brunéi
			BO ,// Bolivia
			BQ ,// Bonaire, Saint-Eustatius y Saba
			BR ,// Brasil
			BS ,// Bahamas
			BT ,// Bhután
			BU ,// Burma
			BV ,// Isla Bouvet
			BW ,// Botswana
			BY ,// Bielorrusia
			BZ ,// Belice
			CA ,// Canadá
			CC ,// Islas Coco
			CD ,// República Democrática del Congo
			CF ,// República Centro Africana
			CG ,// Repúyblica de Congo
			CH ,// Suiza
			CI ,// Costa de Marfil
			CK ,// Istas Cook
			CL ,// Chile
			CM ,// Camerún
			CN ,// República Popular de China
			CO ,// Colombia
			CR ,// Costa Rica
			CS ,// Checoslovaquia (Antigua)
			CU ,// Cuba
			CV ,// Cabo Verde
			CW ,// Curasao
			CX ,// Isla de Navidad
			CY ,// Chipre
			CZ ,// República Checa
			DE ,// Alemania
			DJ ,// Djibouti
			DK ,// Dinamarca
			DM ,// Dominica
			do_ ,// República Dominicana
			DZ ,// Argelia
			EA ,// Ceuta Y Melilla
			EC ,// Ecuador
			EE ,// Estonia
			EG ,// Egipto
			EH ,// Sahara occidental
			ER ,// Eritrea
			ES ,// España
			ET ,// Etiopía
			FI ,// Finlandia
			FJ ,// Fiji
			FK ,// Islas Falkland (Malvinas)
			FM ,// Micronesia
			FO ,// Istas Faroe (Faeroe)
			FR ,// Francia
			GA ,// Gabón
			GB ,// Reino Unido
			GD ,// Granada
			GE ,// Georgia
			GF ,// Guyana francesa
			GG ,// Guernesey
			GH ,// Ghana
			GI ,// Gibraltar
			GL ,// Groenlandia
			GM ,// Gambia
			GN ,// Guinea
			GP ,// Guadalupe
			GQ ,// Guinea ecuatorial
			GR ,// Grecia
			GS ,// Istas Georgia del Sur y Sandwich del Sur
			GT ,// Guatemala
			GU ,// Guam
			GW ,// Guinea Bissau
			GY ,// Guyana
			HK ,// Hong Kong
			HM ,// Heard y Mcdonald
			HN ,// Honduras
			HR ,// Croacia
			HT ,// Haití
			HU ,// Hungría
			ID ,// Indonesia
			IE ,// Irlanda
			IL ,// Israel
			IM ,// Isla de Man
			in_ ,// India
			IO ,// Istas del Océano Indico
			IQ ,// Iraq
			IR ,// Irán
			is_ ,// Islandia
			IT ,// Italia
			JE ,// Jersey
			JM ,// Jaiaca
			JO ,// Jordania
			JP ,// Japón
			KA ,// Kanaka Maoli
			KE ,// Kenia
			KG ,// Kirguistán
			KH ,// Camboya
			KI ,// República de Kiribati
			KM ,// Comores
			KN ,// Saint Kitts y Nevis
			KP ,// Corea del Norte
			KR ,// Corea del Sur
			KW ,// Kuwait
			KY ,// Istas Cayman
			KZ ,// Kazajstán
			LA ,// Laos
			LB ,// Líbano
			LC ,// Santa Lucía
			LI ,// Liechtenstein
			LK ,// Sri Lanka
			LR ,// Liberia
			LS ,// Lesotho
			LT ,// Lituania
			LU ,// Luxemburgo
			LV ,// Letonia
			LY ,// Libia
			MA ,// Marruecos
			MC ,// Mónaco
			MD ,// Moldova
			ME ,// Montenegro
			MF ,// Saint Martin (Saint Martin)
			MG ,// Madagascar
			MH ,// Islas Marshall
			MK ,// Macedonia
			ML ,// Malí
			MM ,// Myanmar
			MN ,// Mongolia
			MO ,// Macao
			MP ,// Islas Marianas del Norte
			MQ ,// Martinica (Martinique)
			MR ,// Mauritania
			MS ,// Montserrat
			MT ,// Malta
			MU ,// Mauricio
			MV ,// Maldivas
			MW ,// Malaui
			MX ,// México
			MY ,// Malasia
			MZ ,// Mozambique
			NA ,// Namibia
			NC ,// Nueva Caledonia
			NE ,// Niyer
			NF ,// Isla Norfolk
			NG ,// Nigeria
			NI ,// Nicaragua
			NL ,// Países Bajos (Holanda)
			NO ,// Noruega
			NP ,// Nepal
			NR ,// Nauru
			NU ,// Niue
			NZ ,// Nueva Zelanda (Aotearoa)
			OM ,// Omán
			PA ,// Panamá
			PE ,// Perú
			PF ,// Polinesia francesa
			PG ,// Papúa Nueva Guinea
			PH ,// Filipinas
			PK ,// Pakistán
			PL ,// Polonia
			PM ,// Saint-Pierre y Miquelon
			PN ,// Istas Pitcairn
			PR ,// Puerto Rico
			PS ,// Palestina
			PT ,// Portugal
			PW ,// Palau (Belau, Belu)
			PY ,// Paraguay
			QA ,// Qatar
			RE ,// Reunión
			RO ,// Rumania
			RS ,// Serbia
			RU ,// Rusia
			RW ,// Ruanda
			SA ,// Arabía Saudí
			SB ,// Istas Salomón
			SC ,// Seychelles
			SD ,// Sudán
			SE ,// Suecia
			SG ,// Singapur
			SH ,// Saint Helena
			SI ,// Eslovenia
			SJ ,// Svalbard y Jan Mayen
			SK ,// Eslovaquia
			SL ,// Sierra Leona
			SM ,// San Marino
			SN ,// Senegal
			SO ,// Somalia
			SR ,// Suriname
			SS ,// Sudán del Sur
			ST ,// Sao Tome y Principe
			SU ,// URSS
			SV ,// El Salvador
			SX ,// Sint Maarten
			SY ,// Siria
			SZ ,// Swazilandia
			TC ,// Islas Turks y Caicos
			TD ,// Chad
			TF ,// Territorios franceses en el Océano Indico
			TG ,// Togo
			TH ,// Thailandia
			TJ ,// Tayikistán
			TK ,// Tokelau
			TL ,// Timor Oriental
			TM ,// Turkmenistán
			TN ,// Túnez
			to_ ,// Tonga
			TP ,// Vietnam del Sur
			TR ,// Turquía
			TT ,// Trinidad y Tobago
			TV ,// Tuvalu
			TW ,// Taiwan
			TZ ,// Tanzania
			UA ,// Ucrania
			UE ,// Unión Europea
			UG ,// Uganda
			UM ,// Islas menores alejadas de EE.UU.
			US ,// Estados Unidos de América (EEUU)
			UY ,// Uruguay
			UZ ,// Uzbekistán
			VA ,// Ciudad del Vaticano
			VC ,// San Vicente y Las Granadinas
			VE ,// Venezuela
			VG ,// Islas Vírgenes Británicas
			VI ,// Islas Vírgenes (USA)
			VN ,// Vietnam
			VU ,// Vanuatu
			WF ,// Wallis y Futuna
			WS ,// Samoa
			YD ,// Yemen
			YE ,// Yemen
			YT ,// Mayotte
			YU ,// Yugoslavia
			ZA ,// Sudáfrica
			ZM ,// Zambia
			ZR ,// Zaire
			ZW ,// Zimbabwe
			/// <summary>
			/// This is the only member with a numeric code, and it is named with the n prefix. It
			/// is last, so its underlying value is the member count minus one, not 99.
			/// </summary>
			n99 // Desconocido
		};
		public enum DRG_Item_IndFactDR
		{
			/// <summary>
			/// The codes skip 5, 8 and 9, so the underlying values are dense from 0 to 13 and
			/// diverge further from the codes after n4.
			/// </summary>
			n1 ,//1.- Producto A tasa Básica de IVA: En opciones de compra y venta, prima del día correspondiente al futuro y 			en futuros el valor de la cotización al cierre del día vigente a la expiración del término (fecha de 			ejercicio) debidamente multiplicado por el valor de la unidad de negociación
			n2 ,//2.- Producto B	tasa mínima de IVA: En opciones de compra y venta, prima del día correspondiente al futuro y en 			futuros el		valor de la cotización al cierre del día vigente a la expiración del término (fecha de ejercicio) 			debidamente multiplicado por el valor de la unidad de negociación
			n3 ,//3.- Producto C tasa I.V.A del 22%: En opciones de compra y venta, prima del día correspondiente al futuro y en 			futuros el valor de la cotización al cierre del día vigente a la expiración del término (fecha de 			ejercicio) debidamente multiplicado por el valor de la unidad de negociación
			n4 ,//4.- Producto exportado	0 %: En opciones de compra y venta, prima del día correspondiente al futuro y en futuros el valor de la cotización al cierre del día vigente a la expiración del término (fecha de ejercicio) debidamente multiplicado por el valor de la unidad de negociación
			n6 ,//6.- Exportación y/o enajenaciones a Zonas Francas
			n7 ,//7.- Exportación de servicios gravados
			n10 ,//10.- Producto no facturable (servicios necesitados por el emisor de la factura electrónica y vinculados con esta. 			Se descuentan del total de la factura electrónica)
			n11 ,//11.- Producto no facturable negativo (impuestos u otros tributos y recargos facturados por el emisor a su cliente 			como adelantado a terceros cuando no constituye una compra o venta Se descuentan del total de la 			factura electrónica)
			n12 ,//12.- Producto exento o no gravado de IVA (Se informan aquellos productos cuya artículos cuya venta no esté 			incluida en el campo de aplicación del Impuesto al Valor Agregado)
			n13 ,//13.- Producto propio del emisor no facturable
			n14 ,//14.- Producto a consignación no facturable
			n15 ,//15.- Producto o servicio facturado en la otra moneda
			n16 ,//16.- Ítem vendido por un no contribuyente
			n17// 17.- Producto de un proveedor RUC cuyo domicilio está ubicado en zona franca o en Estados asociados a Uruguay
		};
		
		public enum DRG_Item_TpoMovDR
		{
			D ,//- Disminución
			R// - Reducción
		};

		/// <summary>
		/// Like the other n-prefixed enums, n1 is 0 and n7 is 6. The digit in the name is the
		/// document code, not the numeric value.
		/// </summary>
		public enum DocType
		{
			n1 ,// eB - 1
			n2 ,// eB - 2
			n3 ,// eB - 3 (No se utilizará a partir del 7/07/2014)
			n4 ,// e- Boleta de venta total o parcialmente exenta electrónica (Control de Stock y COT) - 4
			n5 ,// eTck - 5 || Cfe101Type
			n6 ,// eB NC - 6
			n7// eB ND - 7
		};

		/// <summary>
		/// The identification type code is the digit in the name. The underlying values run from 0
		/// to 6, one below each code.
		/// </summary>
		public enum DocTypemasNIE
		{
			n1 ,// Documento de identidad extranjero
			n2 ,// Documento Único de Identidad
			n3 ,// Documento de identidad para extranjeros (a emitir)
			n4 ,// RUC
			n5 ,// Otro
			n6 ,// Pasaporte
			n7// Número de identificación propio del no contribuyente para operaciones no frecuentes
		};

		public enum EstadoACKCFEType
		{
			AE ,// Aceptado según formato
			BE ,// No corresponde el tipo de CFE con el nombre del schema XML recibido
			CE ,// El nombre del schema XML recibido no corresponde con el contenido
			FE// El tipo de e-Doc XML recibido no es válido
		};

		/// <summary>
		/// The member names are the literal codes and have no keyword clash, so the name and the
		/// schema text are the same.
		/// </summary>
		public enum EstadoACKRepType
		{
			AR ,// "AR"
			BA ,// "BA"
			BR// "BR"
		};

		public enum EstadoACKSobreType
		{
			/// <summary>
			/// The underscore avoids the C# keyword. The schema value is the upper-case code shown
			/// in this comment, not the member name.
			/// </summary>
			as_ ,// AS - Aceptado según formato
			BA ,// BA - No corresponde cantidad de CFE con los CFE enviados en el sobre XML
			BS// BS - El nombre del sobre XML recibido no corresponde con la capicúa del RUT del Emisor
		};

		public enum FormaDePagoType
		{
			n1 ,// Pago contado - 1
			n2// Pago crédito - 2
		};

		public enum IdDoc_Boleta_FmaPago
		{
			n1 ,// - Pago contado
			n2// - Pago crédito
		};

		public enum IdDoc_Boleta_MntBruto
		{
			n1 ,// Totales Brutos del CFE
			n2 ,// Totales Netos del CFE
			n3// Todos los precios Unitarios en monto Líquido
		};

		public enum IdDoc_Boleta_TipoCFE
		{
			n151 ,// e-Boleta
			n152 ,// e-Boleta
			n153 ,// e-Boleta de venta de pasajes (Uso local)
			n251 ,// e-Boleta NC
			n252 ,// e-Boleta NC
			n253// e-Boleta de venta de pasajes NC (Uso local)
		};

		public enum IdDoc_Fact_Exp_FmaPago
		{
			n1 ,// - Pago contado
			n2// - Pago crédito
		};

		public enum IdDoc_Fact_Exp_MntBruto
		{
			n1 ,// Todos los precios unitarios no incluyen IVA
			n2 ,// Todos los precios unitarios incluyen IVA
			n3// Todos los precios Unitarios en monto Líquido
		};

		public enum IdDoc_Fact_Exp_TipoCFE
		{
			n121 ,// e-Factura de Exportación
			n122 ,// e-Factura de Exportación
			n123 ,// e-Factura de Exportación del sector turístico pasajes
			n221 ,// e-NC de e-Factura de Exportación
			n222 ,// e-ND de e-Factura de Exportación
			n223// e-ND de e-Factura de Exportación del sector turístico pasajes
		};

		public enum IdDoc_Fact_FmaPago
		{
			n1 ,// - Pago contado
			n2// - Pago crédito
		};

		public enum IdDoc_Fact_MntBruto
		{
			n1 ,// Totales Brutos del CFE
			n2 ,// Totales Netos del CFE
			n3// Todos los precios Unitarios en monto Líquido
		};

		public enum IdDoc_Fact_TipoCFE
		{
			n111 ,// e-Factura
			n112 ,// e-Factura
			n113 ,// e-Factura del sector turístico pasajes
			n141 ,// e-Factura de Compra
			n142 ,// e-Factura de Compra
			n143 ,// e-Factura de Compra del sector turístico pasajes
			n211 ,// e-NC de e-Factura
			n212 ,// e-ND de e-Factura
			n213 ,// e-ND de e-Factura del sector turístico pasajes
			n241 ,// e-NC de e-Factura de Compra
			n242 ,// e-ND de e-Factura de Compra
			n243// e-ND de e-Factura de Compra del sector turístico pasajes
		};

		public enum IdDoc_Rem_Exp_TipoCFE
		{
			n124 ,// e - Guía de Remisión – Remitente (e - Remito de exportación no cliente / Despacho de exportación)
			n224 // e - Guía de Remisión – Transportista / Empleados
		};

		public enum IdDoc_Rem_TipoCFE
		{
			n181 ,// e - Guía de Remisión (Remito de Contado / Otras operaciones que no implican venta)
			n281// e - Guía de Transporte (Remito con traslado)
		};

		public enum IdDoc_Resg_TipoCFE
		{
			n182 ,// e-Resguardo
			n282// e-Resguardo

		};

		public enum IdDoc_Tck_FmaPago
		{
			n1 ,// - Pago contado
			n2// - Pago crédito
		};

		public enum IdDoc_Tck_MntBruto
		{
			n1 ,// Totales Brutos del CFE
			n2 ,// Totales Netos del CFE
			n3// Todos los precios Unitarios en monto Líquido
		};

		public enum IdDoc_Tck_TipoCFE
		{
			n101 ,// e-Ticket
			n102 ,// e-Ticket
			n103 ,// e-Ticket de venta de pasajes (Uso local)
			n131 ,// e-Ticket NC
			n132 ,// e-Ticket NC
			n133 ,// e-Ticket de venta de pasajes NC (Uso local)
			n201 ,
			n202 ,
			n203 ,
			n231 ,
			n232 ,
			n233
		};

		public enum IndCobPropiaType
		{
			n1 // 1 - Emisor
		};

		public enum IndCompraMEReventaType
		{
			n1 ,// "1"
			n2// - En rev
		};

		public enum IndIVAalDiaType
		{
			n1 ,// 1 - Agente de Recaudación de IVA
			n2 ,// 2 - Agente Percepción IVA
			n3// 3 - Retenido
		};

		/// <summary>
		/// Here the underlying values happen to match the codes: n0 is 0 and n1 is 1. Most
		/// n-prefixed enums in this class start at n1, which has value 0, so the same cast does not
		/// work for them.
		/// </summary>
		public enum IndMontoBrutoType
		{
			n0 ,// Montos SIN IVA incluido
			n1// Montos CON IVA incluido
		};

		public enum IndPagCta3rosType
		{
			n1 // 1 - Emisor
		};

		public enum IndPropiedadType
		{
			n1 // 1 - Indicador de Propiedad. Emisor
		};

		public enum IndicadorAgResp
		{
			R //- Responsable
		};

		public enum Item_Det_Boleta_IndAgenteResp
		{
			R ,//- Responsable
			A// - Agente
		};

		/// <summary>
		/// These codes start at 5, but n5 has underlying value 0. Each item enum here has its own
		/// numbering even where the same code appears in another one.
		/// </summary>
		public enum Item_Det_Boleta_IndFact
		{
			n5 ,// 5 - Venta de Productos comprados a quiebra u otras situaciones
			n6 ,// 6 - Producto exportado
			n7 ,// 7- Producto exentos
			n12 ,// 12 - Producto exento o no gravado de IVA
			n13 ,// 13 - Producto propio del emisor no facturable
			n14 ,// 14 - Producto a consignación no facturable
			n15 ,// 15 - Producto o servicio facturado en la otra moneda (cobro en efectivo)
			n17// 17 - Producto de un proveedor RUC cuyo domicilio está ubicado en zona franca o en Estados asociados a Uruguay
		};

		public enum Item_Det_Fact_Exp_IndFact
		{
			n5 ,// 5 - Venta de Productos comprados a quiebra u otras situaciones
			n6 ,// 6 - Producto exportado
			n7 ,// 7- Producto exentos
			n10// 10 - Producto no facturable (servicios necesitados por el emisor de la factura electrónica y vinculados con esta)
		};

		public enum Item_Det_Fact_IndAgenteResp
		{
			R ,//- Responsable
			A// - Agente
		};

		public enum Item_Det_Fact_IndFact
		{
			n1 ,// - Producto A tasa Básica de IVA
			n2 ,// - Producto B tasa mínima de IVA
			n3 ,// - Producto C tasa I.V.A del 22%
			n4 ,// - Producto exportado 0 %
			n5 ,// - Venta de Productos comprados a quiebra u otras situaciones
			n6 ,// - Producto exportado
			n7 ,// - Producto exentos
			n10 ,// - Producto no facturable
			n11 ,// - Producto no facturable negativo
			n12 ,// - Producto exento o no gravado de IVA
			n16 ,// - Ítem vendido por un no contribuyente
			n13// - 13, the indicator 012 IntegracionMercadoLibreTask gives the lines of a Literal E company; last, so the values above keep theirs
		};

		/// <summary>
		/// n8 is 1 here but 0 in Item_Rem_IndFact, so the same code cannot be assumed to share a
		/// value across these enums.
		/// </summary>
		public enum Item_Rem_Exp_IndFact
		{
			n5 ,// 5 - Venta de Productos comprados a quiebra u otras situaciones
			n8// 8 - Ítem con precio a cero
		};

		public enum Item_Rem_IndFact
		{
			n8 // 8 - Ítem con precio a cero
		};

		public enum Item_Resg_IndFact
		{
			n9// 9 - Exportación de servicios gravados
		};

		public enum ModVentaType
		{
			n1 ,// Venta a término - 1
			n2 ,// Ley 17616 - 2
			n3 ,// Autofacturacion - 3
			n4 ,// "4"
			n80 ,// Remesas de exportación - 80
			n90 ,// Exportación con despacho - 90
			n91 ,// Exportación con anticipo - 91 (Obsoleto a partir del 26/07/2017)
			n99// Otros - 99
		};

		public enum ReferenciaA_IndGlobal
		{
			n1 // 1 - Referencia Global
		};

		public enum SecProfType
		{
			n1 ,// 1 - REGISTRO MARCA TEMPORAL
			n2// 2 - ANULACION DE MARCA TEMPORAL
		};

		public enum SubDescRecType
		{
			n1 ,// 1 - Descuento/Recargo en moneda nacional, no dividir entre 1000, colocar la coma.
			n2// 2 - IvaTasaMin, no dividir entre 1000,00, colocar la coma
		};

		public enum SubDescuentoA_DescTipo
		{
			n1 ,// Descuento en moneda nacional, no dividir entre 1000, colocar la coma
			n2// Descuento en 2 decimales, no dividir entre 1000, colocar la coma
		};

		public enum SubDescuentoB_DescTipo
		{
			n1 ,// Descuento en moneda nacional, no dividir entre 1000, colocar la coma
			n2// Descuento en 2 decimales, no dividir entre 1000, colocar la coma
		};

		public enum SubDescuento_DescTipo
		{
			n1 ,// 1 - Descuento en moneda nacional, no dividir entre 1000, colocar la coma.
			n2// 2 - Descuento en 2 decimales, no dividir entre 1000, colocar la coma.
		};

		public enum SubRecargoA_RecargoTipo
		{
			n1 ,// Recargo en moneda nacional, no dividir entre 1000, colocar la coma.
			n2// Recargo en 2 decimales, no dividir entre 1000, colocar la coma
		};

		public enum SubRecargoB_RecargoTipo
		{
			n1 ,// Recargo en moneda nacional, no dividir entre 1000, colocar la coma
			n2// Recargo en 2 decimales, no dividir entre 1000, colocar la coma
		};

		public enum SubRecargo_RecargoTipo
		{
			n1 ,// 1 - Recargo en moneda nacional, no dividir entre 1000, colocar la coma.
			n2// 2 - Recargo en 2 decimales, no dividir entre 1000, colocar la coma.
		};

		/// <summary>
		/// An identifier cannot contain a period, so the decimal point in the rate is spelled out
		/// in the name. n10FullStop000 stands for the schema text of the 10 percent rate.
		/// </summary>
		public enum TasaIVAType
		{
			/// <summary>
			/// Insertion order here defines the underlying values 0 and 1. The percentage in the
			/// name is not numeric data.
			/// </summary>
			n10FullStop000 ,// 10.000 %
			n22FullStop000 // 22.000 %

		};

		/// <summary>
		/// The ISO letter code is the member name, and the comments give a separate running code.
		/// Neither equals the underlying value.
		/// </summary>
		public enum TipMonType
		{
			AED ,//1 - Dirham Emiratos Arabes Unidos
			AFN ,// 2 - Afgani Afganistán
			ALL ,// 3 - Lek Albania
			AMD ,// 4 - Dram Armenia
			ANG ,// 5	Florín Antillas Holandesas
			AOA ,// 6	Kwanza Angola
			ARS ,// 7 - Pesos Argentinos
			AUD ,// 8 - Dólar Australiano
			AWG ,// 9 - Florin Arubano
			AZM ,// 10 - Man Azerbaiján
			BAM ,// 11	Dinar Bosnia
			BBD ,// 12 - Dólar Barbados
			BDT ,// 13	Taka Bangladesh
			BGN ,// 14	Leva Bulgaria
			BHD ,// 15	Dinar Bahrein
			BIF ,// 16	Franco Burundi
			BMD ,// 17	Dólar Bermuda
			BND ,// 18	Dólar de Brunei
			BOB ,// 19	Peso Bolivia
			BOV ,// 20	Mvdol Bolivia (UNIDAD DE FOMENTO)
			BRL ,// 21 - Real Brasil
			BSD ,// 22 - Dolar Bahamas
			BTN ,// 23	Ngultrum Butao
			BWP ,// 24	Pula Botswana
			BYR ,// 25	Ruble Bielorussia
			BZD ,// 26 - Dólar Belice
			CAD ,// 27 - Dólar Canadiense
			CDF ,// 28 - Franco Congoles
			CHF ,// 29 - Franco Suizo
			CLF ,// 30 - Unidades de Fomento
			CLP ,// 31 - Pesos Chilenos
			CNY ,// 32 - Yuan (Renmimbi único)
			COP ,// 33 - Pesos Colombianos
			COU ,// 34 - Unidad de Entidades Ahorro y crédito Colombia
			CRC ,// 35	Colon CR
			CSD ,// 36	Dinar Serbio
			CUP ,// 37	Peso Cubano
			CUC ,// 38 Peso Cubano convertible
			CVE ,// 39	Escudo C.Verde
			CYP ,// 40 - Chipre Libra
			CZK ,// 41	Koruna República Checa
			DJF ,// 42	Franco Djibouti
			DKK ,// 43 - Corona Danesa
			DOP ,// 44 - Dólar Dominicano
			DZD ,// 45	Dinar Argelino
			EEK ,// 46	Kroon Estonia
			EGP ,// 47	Libra Egipcia
			ERN ,// 48	Naqfa Eritrea
			ETB ,// 49	Birr Etiopía
			EUR ,// 50	Euro
			FJD ,// 51	Dolar Fiji
			FKP ,// 52	Libra Malvinas
			GBP ,// 53 - Libra Esterlina
			GEL ,// 54	Lar Georgia
			GHS ,// 55	Cedi Ghana
			GIP ,// 56	Libra Gibraltar
			GMD ,// 57	Dalasi Gambia
			GNF ,// 58	Franco Guinea
			GTQ ,// 59 - Quetzal Guatemala
			GYD ,// 60	Dólar Guyana
			HKD ,// 61 - Dolar Hong Kong
			HNL ,// 62	Lempira Honduras
			HRK ,// 63	Kuna Croacia
			HTG ,// 64	Gourde Haitiano
			HUF ,// 65	Forint Hungría
			IDR ,// 66	Rupiah Indonesia
			ILS ,// 67	Shekel Israel
			INR ,// 68 - Rupia India
			IQD ,// 69	Dinar Irak
			IRR ,// 70	Rial Irán
			ISK ,// 71	Corona Islandia
			JMD ,// 72 - Jamaica Dólar
			JOD ,// 73 - Jordan Dinar
			JPY ,// 74 - Yen Japonés
			KES ,// 75	Chelin Kenia
			KGS ,// 76	Som Kirguistan
			KHR ,// 77	Riel Camboya
			KMF ,// 78	Franco Comoros
			KPW ,// 79	Won Corea del Norte
			KRW ,// 80 - Won Corea del Sur
			KWD ,// 81	Dinar Kuwait
			KYD ,// 82 - Cayman Islands Dólar
			KZT ,// 83	Tenge Kazastan
			LAK ,// 84	Kip Laos
			LBP ,// 85	Libra Libanesa
			LKR ,// 86	Rupia Sri Lanka
			LRD ,// 87	Dólar Liberia
			LSL ,// 88	Loti Lesotho
			LTL ,// 89	Litas Lituania
			LVL ,// 90	Lats Latvia
			LYD ,// 91	Dinar Libia
			MAD ,// 92	Dirham Marruecos
			MDL ,// 93	Leu Moldova
			MGA ,// 94	Malagasy Ariary
			MKD ,// 95	Denar Macedonia
			MMK ,// 96	Kyat Myanmar
			MNT ,// 97	Tugrik Mongolia
			MOP ,// 98	Pataca Macao
			MRO ,// 99	Ouguiya Mauritania
			MTL ,// 100	Malta Lira
			MUR ,// 101	Rupia Mauricio
			MVR ,// 102	Rufiyaa Maldivas
			MWK ,// 103	Kwacha Malawi
			MXN ,// 104 - Pesos Mexicanos
			MXV ,// 105 - Mexican Unidad de Inversión (UDI)
			MYR ,// 106 - Ringgit (Malayan Peso) Malaysian
			MZN ,// 107	Metical Mozambique
			NAD ,// 108	Dólar Namibia
			NGN ,// 109	Un Naira
			NIO ,// 110	Córdoba Oro Nicaragua
			NOK ,// 111 - Corona Noruega
			NPR ,// 112	Rupia Nepal
			NZD ,// 113 - New Zealand Dólar
			OMR ,// 114	Rial Omani
			PAB ,// 115 - Panama Balboa
			PEN ,// 116 - Nuevo Sol Peru
			PGK ,// 117	Kina Papua Nueva Guinea
			PHP ,// 118 - Peso Filipino
			PKR ,// 119	Rupia Pakistan
			PLN ,// 120	Zloty Polaco
			PYG ,// 121	Guarani Paraguay
			QAR ,// 122	Rial Qatari
			RON ,// 123	Leu Rumania
			RUB ,// 124	Rublo Ruso
			RWF ,// 125	Franco Ruanda
			SAR ,// 126	Rial Arabia Saudita
			SBD ,// 127	Dólar Islas Salomon
			SCR ,// 128	Rupia Seychelles
			SDG ,// 129	Sudanese Pound
			SEK ,// 130	Corona Sueca
			SGD ,// 131	Dólar Singapur
			SHP ,// 132	Libra Isla Santa Helena
			SKK ,// 133	Koruna Eslovaquia
			SLL ,// 134	Leone Sierra Leona
			SOS ,// 135	Somalia Chelin
			SRD ,// 136	Dólar Surinam
			STD ,// 137	Dobra Sao Tome Principe
			SYP ,// 138	Libra Siria
			SZL ,// 139	Emalangeni Swazilandia
			THB ,// 140 -  Thai BAHT
			TJS ,// 141	Somoni Tayikistán
			TMT ,// 142	Turkmenistan Manat
			TND ,// 143	Dinar Tunez
			TOP ,// 144	Pa'anga Tonga
			TRY ,// 145	Lira Nueva Turquía
			TTD ,// 146	Dólar Trinidad Tobago
			TWD ,// 147	Nuevo Dólar Taiwán
			TZS ,// 148	Shilling Tanzanía
			UAH ,// 149	Hryvnia Ucrania
			UGX ,// 150	Shilling Uganda
			USD ,// 151 - Dólar de Estados Unidos
			/// <summary>
			/// The explicit 153 breaks the running count. AED through USD are numbered 0 to 150 in
			/// declaration order, so the numbers in these comments are not the underlying values.
			/// UYU is 153 and UZS is 154. Inserting or moving a member above this line renumbers
			/// everything before it and silently changes any stored or cast integer.
			/// </summary>
			UYU = 153,// 152	Pesos Uruguayos
			UZS ,// 153	Uzbekistan Som
			VEF ,// 154	Bolivar Venezuela
			VND ,// 155	Dong Vietnam
			VUV ,// 156	Vatu Vanuatu
			WST ,// 157	Tala Samoa Occidental
			XAF ,// 158	Franco CFA BEAC
			XAG ,// 159	Onza Plata
			XAU ,// 160	Onza Oro
			XBA ,// 161	Centésimos de Oro Fino tolerancia internacional
			XBB ,// 162	Centésimos de Oro Fino tolerancia España
			XBC ,// 163	Centésimos de Oro Fino tolerancia inglesa
			XBD ,// 164	Centésimos de Oro Fino tolerancia francesa
			XCD ,// 165	Dólar del Caribe Oriental
			XDR ,// 166	Derechos especiales de giro
			XFO ,// 167	Franco Oro
			XFU ,// 168	Francos UIC franceses
			XOF ,// 169	Franco CFA BCEAO
			XPD ,// 170	Onza Paladio
			XPF ,// 171	Franco CFP
			XPT ,// 172	Onza Platino
			XTS ,// 173	Codigo de moneda para la prueba (TEST)
			/// <summary>
			/// This is a second explicit restart. YER is 176, ZAR is 177, and the members after it
			/// keep counting up to ZMW at 193. Members added at the end continue from there, so
			/// integers persisted from this enum stay stable only if new members go after ZMW.
			/// </summary>
			YER = 176,// 174 - Yemen Rial
			ZAR ,// 175 - South Africa Rand
			ZMK ,// 176	Kwacha Zambia
			ZWL ,// 177 Dólar Zimbabue
			UYI ,// 178 - Peso Uruguayo en Unidades Indexadas
			UYR ,// 179 - Peso Uruguayo en Unidades Reajustables
			AZN ,// 180	Azerbaijan Manat
			BYN,// 181
			CHE,// 182
			CHW,// 183
			MRU,//184
			RSD,//185 - A partir del 19/09/2023
			SSP,// 186 - De uso corriente en Republica del sur de Sudan - A partir del 08/10/2024
			STN,// 187 - De uso corriente en Sao Tome y Principe - A partir del 10/03/25
			VES,// 188 - De uso corriente en Venezuela - A partir del 10/03/25
			XSU,// 189 - De uso corriente en Cuba - A partir del 14/11/2025
			XUA,//190 - De uso corriente en ADB - A partir del 14/11/2025
			ZMW// 191 - De uso corriente en Zambia - A partir del 14/11/2025
		};

		public enum TipoDRType
		{
			n1 ,// 1-Disminucion
			n2// 2-Reduccion
		};
		
		public enum TipoTrasladoType
		{
			n1 ,// Es constitutivo de hecho generador
			n2// Venta futura en proceso
		};

		public enum ViaTranspType
		{
			n1 ,// TERRESTRE
			n2 ,// MARÍTIMO
			n3 ,// FLUVIAL
			n8 ,// POSTAL
			n9 // AÉREO
		};
		
		/// <summary>
		/// Parses the XML text of a discount type. Surrounding and repeated whitespace is collapsed
		/// first, so " 2 " still maps to n2.
		/// </summary>
		public static SubDescuentoB_DescTipo SubDescuentoB_DescTipoFromString(string enumValue)
		{
			String newEnumValue = WhitespaceUtils.Collapse(enumValue);

			// The comparison is exact and ordinal after collapsing. "01" or "1.0" do not match and
			// fall through to the exception.
			if ( /*anySimpleType_L15 */ newEnumValue == "1") /* lexical value is 1*/
			{
				return SubDescuentoB_DescTipo.n1;
			}
			else if ( /*anySimpleType_L15 */ newEnumValue == "2") /* lexical value is 2*/
			{
				return SubDescuentoB_DescTipo.n2;
			}
			else
			{
				// The message quotes the input as received, before collapsing, so the reported
				// text can differ from what was compared.
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue + "' is not in the list of acceptable values");
			}
		}
		
			/// <summary>
		/// Returns a <see cref="StringCollection"/> of the XML Schema names 
		/// of the enum values.
		/// </summary>
		/// <returns>A <see cref="StringCollection"/></returns>
		public static StringCollection SubDescuentoB_DescTipoNames()
		{
			StringCollection arrayList = new StringCollection();
			Type enumType = typeof(SubDescuentoB_DescTipo);
			foreach (SubDescuentoB_DescTipo value in Enum.GetValues(enumType))
			{
				// Every member passes through the text conversion. A member added to the enum
				// without a matching conversion case makes this method throw instead of returning
				// a partial list.
				arrayList.Add(SubDescuentoB_DescTipoToString(value));
			}

			return arrayList;
		}
		
		/// <summary>
		/// Writes a surcharge type as its XML text. Only the two declared members have text; any
		/// other value, for example (SubRecargo_RecargoTipo)5, reaches the throw below.
		/// </summary>
		public static string SubRecargo_RecargoTipoToString(SubRecargo_RecargoTipo enumValue)
		{
			switch(enumValue)
			{
				case SubRecargo_RecargoTipo.n1:
					return "1";
				case SubRecargo_RecargoTipo.n2:
					return "2";
			}
			// This line is reached only for values outside the switch cases. The message uses the
			// enum's own ToString(), so an undefined value shows as its number, such as '5'.
			throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue.ToString() + "' is not in the list of acceptable values");
		}

		/// <summary>
		/// The inverse of SubRecargo_RecargoTipoToString. A round trip from n1 to "1" and back to
		/// n1 holds for both members.
		/// </summary>
		public static SubRecargo_RecargoTipo SubRecargo_RecargoTipoFromString(string enumValue)
		{
			String newEnumValue = WhitespaceUtils.Collapse(enumValue);

			// The text is compared after whitespace collapse and is case-sensitive. Only "1" and
			// "2" are accepted.
			if ( /*anySimpleType_L15 */ newEnumValue == "1") /* lexical value is 1*/
			{
				return SubRecargo_RecargoTipo.n1;
			}
			else if ( /*anySimpleType_L15 */ newEnumValue == "2") /* lexical value is 2*/
			{
				return SubRecargo_RecargoTipo.n2;
			}
			else
			{
				// Any other text, including an empty string, ends here with
				// LtInvalidValueException rather than a default member.
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue + "' is not in the list of acceptable values");
			}
		}
		
			/// <summary>
		/// Returns a <see cref="StringCollection"/> of the XML Schema names 
		/// of the enum values.
		/// </summary>
		/// <returns>A <see cref="StringCollection"/></returns>
		public static StringCollection SubRecargo_RecargoTipoNames()
		{
			StringCollection arrayList = new StringCollection();
			Type enumType = typeof(SubRecargo_RecargoTipo);
			foreach (SubRecargo_RecargoTipo value in Enum.GetValues(enumType))
			{
				arrayList.Add(SubRecargo_RecargoTipoToString(value));
			}

			return arrayList;
		}
		
		/// <summary>
		/// Same mapping as SubRecargo_RecargoTipoToString, but for the A variant. The two enums are
		/// distinct types, so their values cannot be passed across without a cast.
		/// </summary>
		public static string SubRecargoA_RecargoTipoToString(SubRecargoA_RecargoTipo enumValue)
		{
			switch(enumValue)
			{
				case SubRecargoA_RecargoTipo.n1:
					return "1";
				case SubRecargoA_RecargoTipo.n2:
					return "2";
			}
			throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue.ToString() + "' is not in the list of acceptable values");
		}

		/// <summary>
		/// Accepts the same two texts as the other surcharge parsers after whitespace collapse, and
		/// throws for anything else.
		/// </summary>
		public static SubRecargoA_RecargoTipo SubRecargoA_RecargoTipoFromString(string enumValue)
		{
			String newEnumValue = WhitespaceUtils.Collapse(enumValue);

			if ( /*anySimpleType_L15 */ newEnumValue == "1") /* lexical value is 1*/
			{
				return SubRecargoA_RecargoTipo.n1;
			}
			else if ( /*anySimpleType_L15 */ newEnumValue == "2") /* lexical value is 2*/
			{
				return SubRecargoA_RecargoTipo.n2;
			}
			else
			{
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue + "' is not in the list of acceptable values");
			}
		}
		
			/// <summary>
		/// Returns a <see cref="StringCollection"/> of the XML Schema names 
		/// of the enum values.
		/// </summary>
		/// <returns>A <see cref="StringCollection"/></returns>
		public static StringCollection SubRecargoA_RecargoTipoNames()
		{
			StringCollection arrayList = new StringCollection();
			Type enumType = typeof(SubRecargoA_RecargoTipo);
			foreach (SubRecargoA_RecargoTipo value in Enum.GetValues(enumType))
			{
				arrayList.Add(SubRecargoA_RecargoTipoToString(value));
			}

			return arrayList;
		}
		
		/// <summary>
		/// This is the B variant of the surcharge type. The text codes are identical to the A
		/// variant and the plain variant, but the enum types are separate.
		/// </summary>
		public static string SubRecargoB_RecargoTipoToString(SubRecargoB_RecargoTipo enumValue)
		{
			switch(enumValue)
			{
				case SubRecargoB_RecargoTipo.n1:
					return "1";
				case SubRecargoB_RecargoTipo.n2:
					return "2";
			}
			throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue.ToString() + "' is not in the list of acceptable values");
		}

		/// <summary>
		/// Parses the B variant. Whitespace is collapsed before the exact match, and unknown text
		/// throws with the original input in the message.
		/// </summary>
		public static SubRecargoB_RecargoTipo SubRecargoB_RecargoTipoFromString(string enumValue)
		{
			String newEnumValue = WhitespaceUtils.Collapse(enumValue);

			if ( /*anySimpleType_L15 */ newEnumValue == "1") /* lexical value is 1*/
			{
				return SubRecargoB_RecargoTipo.n1;
			}
			else if ( /*anySimpleType_L15 */ newEnumValue == "2") /* lexical value is 2*/
			{
				return SubRecargoB_RecargoTipo.n2;
			}
			else
			{
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Lexical value '" + enumValue + "' is not in the list of acceptable values");
			}
		}
		
			/// <summary>
		/// Returns a <see cref="StringCollection"/> of the XML Schema names 
		/// of the enum values.
		/// </summary>
		/// <returns>A <see cref="StringCollection"/></returns>
		public static StringCollection SubRecargoB_RecargoTipoNames()
		{
			StringCollection arrayList = new StringCollection();
			Type enumType = typeof(SubRecargoB_RecargoTipo);
			foreach (SubRecargoB_RecargoTipo value in Enum.GetValues(enumType))
			{
				arrayList.Add(SubRecargoB_RecargoTipoToString(value));
			}

			return arrayList;
		}
	}
}
