/*
 * Gathers as constants every name and text the reconciliation uses. The constant names often do
 * not describe their values, so select a constant by its value. Format strings take positional
 * arguments. File names print dates as yyyyMMdd, and displayed texts print them as dd/MM/yyyy. The
 * class et adds no members and only gives the same constants a shorter name.
 */
namespace BelreVex.Cfe.Common.Resources
{
    /// <summary>
    /// Labels of the reconciliation: request parameter names, appSettings keys (folders, company,
    /// report heading), file names and extensions, and the texts of the HTML report, the CSV
    /// report, the log and the mail.
    /// </summary>
    internal class etiquetas
    {
        // Request parameters.
        internal const string true_string = "true";
        /// <summary>
        /// The values are the parameter names as written. The constant names do not match them; for
        /// example, pt_sentido holds "recibidos".
        /// </summary>
        internal const string pt_sentido = "recibidos";
        internal const string pt_aceptados_dgi = "aceptadosDGI";
        internal const string pt_sleep = "sleep";
        internal const string pt_licencias = "licencias";
        internal const string pt_emisores_aceptados = "emisoresAceptados";
        internal const string pt_emisores_bloqueados = "emisoresBloqueados";
        internal const string pt_tipo_doc = "tipoDoc";
        internal const string cfe_ucfe = "ucfe";

        // appSettings keys.
        internal const string erp_rta = "Cfe.ErpFolder";
        /// <summary>
        /// These are configuration keys. rta_out reads Cfe.ResultsOkFolder and out_rta reads
        /// Cfe.ErrorFolder, despite the names.
        /// </summary>
        internal const string rta_out = "Cfe.ResultsOkFolder";
        internal const string out_rta = "Cfe.ErrorFolder";
        internal const string erp_in = "Cfe.ResultsFolder";
        /// <summary>
        /// The four Dgi keys mirror the four ERP keys above: folder, results-ok folder, error
        /// folder and results folder.
        /// </summary>
        internal const string rt_erp_rta = "Cfe.DgiFolder";
        internal const string rt_rta_erp = "Cfe.DgiResultsOkFolder";
        internal const string YY_ERP = "Cfe.DgiErrorFolder";
        internal const string dgi_in = "Cfe.DgiResultsFolder";
        internal const string ucfe_out = "Cfe.UcfeFolder";
        internal const string empresa = "Cfe.Empresa";
        internal const string errores_rt_headerb = "Cfe.ReportHeading";

        // Files.
        internal const string ext = ".txt";
        /// <summary>
        /// These are file search patterns. rt_allfilters keeps only .txt files, while rt_filter
        /// takes every file.
        /// </summary>
        internal const string rt_allfilters = "*.txt";
        internal const string rt_filter = "*";
        internal const string htmlExt = ".html";
        internal const string csvExt = ".csv";
        /// <summary>
        /// {1} and {2} print as yyyyMMdd after {0} and {3}. The text order differs from the
        /// argument order, so the value shown second must be passed as the fourth argument.
        /// </summary>
        internal const string report_name_date = "{0}{3}conciliacion_{1:yyyyMMdd}_{2:yyyyMMdd}.html";
        /// <summary>
        /// Joins its three arguments with nothing between them.
        /// </summary>
        internal const string report_name_2 = "{0}{1}{2}";
        internal const string html_rt_name = "Resultados.html";
        /// <summary>
        /// Holds the same start and end dates as the HTML name, but here as arguments 0 and 1.
        /// </summary>
        internal const string csv_rt_name = "conciliacion_{0:yyyyMMdd}_{1:yyyyMMdd}.csv";
        internal const string csv_rt_name_single = "Resultados.csv";
        internal const string tratamiento_sleep_path = "conciliacion_{0:yyyyMMdd}_{1:yyyyMMdd}.txt";
        /// <summary>
        /// license_filename is the date alone, while ext_filename puts {0} directly before the
        /// date.
        /// </summary>
        internal const string license_filename = "{0:yyyyMMdd}.txt";
        internal const string ext_filename = "{0}{1:yyyyMMdd}.txt";

        // Separators.
        internal static readonly string break1 = System.Environment.NewLine;
        /// <summary>
        /// CSV fields are split by a semicolon, while the column headings below join their parts
        /// with '|'.
        /// </summary>
        internal const string csv_break = ";";
        internal const string html_break = "<br>";
        internal const string NL = "<br>";
        internal const string msg_cde_error_sep = " - ";
        /// <summary>
        /// The leading space is part of each value, so the text can follow other text directly.
        /// </summary>
        internal const string con_guion = " DGI";
        internal const string sin_guion = " ERP";
        internal const string cant = ": ";

        // CSV report.
        internal const string RUCEMISOR = "Comprobante|";
        /// <summary>
        /// The heading prefixes differ in their first column, receiver or issuer. Each ends in '|'
        /// so the next column can follow.
        /// </summary>
        internal const string RUC_CAMPOS = "RucReceptor|Comprobante|";
        internal const string RUC_CAMPOS_ERP = "RucEmisor|Comprobante|";
        /// <summary>
        /// Each starts with '|' to close the previous column and names the pair being compared.
        /// </summary>
        internal const string rt_out_erp_ucfe = "|ERP-UCFE";
        internal const string rt_in_ucfe_erp = "|UCFE-DGI";

        // HTML report.
        internal const string errores_rt_header = "<h3>Conciliación del {0:dd/MM/yyyy} al {1:dd/MM/yyyy}</h3>";
        internal const string doc_title_break = "<br>";
        internal const string errores_rt_header_title = "CFE del ERP contra UCFE";
        internal const string sent_title_break = "<br>";
        internal const string errores_uy_header_title = "CFE recibidos de DGI contra UCFE";
        /// <summary>
        /// Singular and plural have separate texts, and only the plural takes the count as {0}.
        /// </summary>
        internal const string errores_rt_cant_single = "<br>Se procesó un archivo.";
        internal const string errores_rt_cant = "<br>Se procesaron {0} archivos.";
        internal const string rt_diferencias_header = "No hay archivos para conciliar en {0}";
        internal const string doc_for = "<br>Archivo: ";
        /// <summary>
        /// {0} is the file's CFE count and {1} is UCFE's count. The text stops after "origen " with
        /// nothing filled in.
        /// </summary>
        internal const string doc_cant = "<br>CFE en el archivo: {0}, en UCFE: {1}, origen ";
        internal const string doc_reg_diff_found = "<br>Diferencias encontradas";
        internal const string doc_not_reg_diff_found = "<br>Sin diferencias ";
        /// <summary>
        /// These phrases name which pair of sources was compared.
        /// </summary>
        internal const string msg_rt_diff_dgi_not_found = "entre DGI y UCFE";
        internal const string msg_rt_diff_erp_not_found = "entre ERP y UCFE";
        /// <summary>
        /// Ends with "no en ", so the other source's name goes after it.
        /// </summary>
        internal const string subtitle_eq = "<br>CFE que solo están en UCFE, no en ";
        internal const string subtitle_unicamente = "<br>CFE que solo están en el archivo:<br>";
        internal const string missing_emisores_days = "<br>Días con CFE emitidos y sin archivo:";

        // Log.
        internal const string rt_result = "{0} archivos en {1}";
        internal const string rt_single_result = "Ningún archivo en {0}";
        internal const string rt_filename = "Archivo: ";
        internal const string rt_header = "Archivo leído.";
        internal const string cfeDGIlist_cant = "CFE en UCFE: ";
        internal const string entradaDatos_cant = "CFE del archivo";
        internal const string iniciandoComparacion = "Iniciando la comparación.";
        internal const string rt_upload_errors = "Coincidencias con ";
        /// <summary>
        /// erp_result_cant and erp_result_only hold the same ": {0}" suffix.
        /// </summary>
        internal const string erp_result_cant = ": {0}";
        internal const string rt_upload_only = "Coincidencias en UCFE con ";
        internal const string erp_result_only = ": {0}";
        internal const string ordenando_elementos = "Ordenando los comprobantes.";
        internal const string rt_header_error_file = "Error en el archivo ";
        internal const string msg_rt_header_error_end = ". ";
        internal const string query_result = "Líneas exportadas por UCFE: ";
        internal const string print_edit_eq_ = "Error en la conciliación.";
        internal const string intentando_enviar_mail = "Enviando el reporte por mail.";

        // Mail.
        internal const string only_diff = "con diferencias";
        internal const string full_proc = "sin diferencias";
        internal const string doc_col_diff = "Se encontraron diferencias.";
        internal const string doc_col_full_proc = "No se encontraron diferencias.";
        /// <summary>
        /// {4} and {3} come before the dates {0} and {1} and the outcome {2}, so the arguments are
        /// passed out of text order.
        /// </summary>
        internal const string mail_subj_send = "Conciliación {4}{3} del {0:dd/MM/yyyy} al {1:dd/MM/yyyy}: {2}";
        internal const string mail_subj_send_specific2 = "Conciliación {2}{1}: {0}";
        internal const string mail_subj_send_specific = "Conciliación {1}{0}: sin archivos";
        internal const string mail_subj_send_some_files = "Conciliación {3}{2} del {0:dd/MM/yyyy} al {1:dd/MM/yyyy}: sin archivos";
        /// <summary>
        /// {0} is when the reconciliation ran and {1} is the outcome text.
        /// </summary>
        internal const string mail_mess_send = "Conciliación realizada el {0}. {1}";
        internal const string mail_mess_send_some_files = "Conciliación del {0}: no se encontraron archivos.";
        /// <summary>
        /// {0} is the point in time the file list refers to.
        /// </summary>
        internal const string license_mail_subj = "Archivos de conciliación al {0}";
        internal const string license_mail_mess = "Archivos: ";
    }

    /// <summary>
    /// The same labels under their short name.
    /// </summary>
    internal class et : etiquetas
    {
    }
}
