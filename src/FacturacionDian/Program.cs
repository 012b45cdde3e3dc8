/*
 * Command-line entry point that takes a method name in args[0] and a combined value in args[2]. It
 * strips a two-character prefix, a length digit and an identifier from that value, then dispatches
 * to one handler per method. The remainder replaces args[2] only when the prefix and identifier
 * form one of the listed pairs; otherwise args[2] becomes the literal "NoCatalogada". Each handler
 * reads its own positions from the shared args array, calls the matching ProcesosHelper operation
 * and collects lines in an ArchivoSalida: first "EXITO", "PENDIENTE" or "ERROR", then details.
 * Argument-count errors are thrown before any ArchivoSalida exists, while failures inside a
 * handler's try become ERROR lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using eFacturacionColombia_V2;
using eFacturacionColombia_V2.ServiciosWeb;

namespace FacturacionDian
{
    /// <summary>
    /// Holds only static members, with no shared fields; state passes between Main and the handlers
    /// solely through the args array that Main rewrites.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Main does not read args[1] itself, but it rewrites args[2] before dispatch, so every
        /// handler sees the decoded value and never the raw prefixed one.
        /// </summary>
        static void Main(string[] args)

        {


            // A null array or fewer than three entries stops here, before any prefix decoding or
            // dispatch, and no result file is produced.
            if (args == null || args.Count() < 3) throw new ArgumentException("No se han recibido los parámetros necesarios.");

            var metodo = args[0];
            var contenido = args[2];


                // The first two characters are the prefix that is matched against the table below;
                // a value shorter than two characters makes Substring throw
                // ArgumentOutOfRangeException here.
                string subNit = contenido.Substring(0, 2);
                string nitRecibido = "";
                string resto = "";


                // The third character gives the identifier's length: 5 to 9 map to themselves and
                // 0 means 10. The remainder starts right after, at 3 plus that length. For
                // example, "019123456789clave" yields prefix "01", identifier "123456789" and
                // remainder "clave".
                if (contenido.Substring(2, 1) == "5")
                {

                    // Each branch needs at least 3 plus the length in characters, or Substring
                    // throws; Trim removes padding, so a shorter identifier written into the full
                    // width still compares equal.
                    nitRecibido = contenido.Substring(3, 5).Trim();
                    resto = contenido.Substring(8, contenido.Length - 8).Trim();
                }

                else if (contenido.Substring(2, 1) == "6")
                {

                    nitRecibido = contenido.Substring(3, 6).Trim();
                    resto = contenido.Substring(9, contenido.Length - 9).Trim();

                }

                else if (contenido.Substring(2, 1) == "7")
                {

                    nitRecibido = contenido.Substring(3, 7).Trim();
                    resto = contenido.Substring(10, contenido.Length - 10).Trim();
                }

                else if (contenido.Substring(2, 1) == "8")
                {

                    nitRecibido = contenido.Substring(3, 8).Trim();
                    resto = contenido.Substring(11, contenido.Length - 11).Trim();

                }

                else if (contenido.Substring(2, 1) == "0")
                {

                    // The digit 0 stands for a ten-character identifier, so the remainder starts
                    // at offset 13.
                    nitRecibido = contenido.Substring(3, 10).Trim();
                    resto = contenido.Substring(13, contenido.Length - 13).Trim();

                }

                else if (contenido.Substring(2, 1) == "9") {

                    nitRecibido = contenido.Substring(3, 9).Trim();
                    resto = contenido.Substring(12, contenido.Length - 12).Trim();


                }

                else {
                    // Any other third character, including 1 to 4 or a letter, leaves the
                    // identifier empty; no table entry pairs with an empty identifier, so such
                    // input always ends as "NoCatalogada".
                    nitRecibido = "";
                    resto = contenido.Substring(0, contenido.Length).Trim();

                }

           

            
            if (contenido == null) throw new ArgumentException("No se han recibido los parámetros necesarios.[2]");

            // The prefix and the identifier must match as a pair. One prefix appears with two
            // identifiers, and one identifier appears under two prefixes, so neither can be
            // checked alone. Both operands of & are always evaluated, which is harmless here
            // because the comparisons have no side effects.
            if (subNit == "01" & nitRecibido == "900326502") contenido = resto;
            else if (subNit == "02" & nitRecibido == "900566164") contenido = resto;
            else if (subNit == "03" & nitRecibido == "901300336") contenido = resto;
            else if (subNit == "03" & nitRecibido == "860020246") contenido = resto;
            else if (subNit == "11" & nitRecibido == "900097646") contenido = resto;
            else if (subNit == "12" & nitRecibido == "800156213") contenido = resto;
            else if (subNit == "13" & nitRecibido == "800204388") contenido = resto;
            else if (subNit == "14" & nitRecibido == "860518131") contenido = resto;
            else if (subNit == "15" & nitRecibido == "830031163") contenido = resto;
            else if (subNit == "16" & nitRecibido == "830069897") contenido = resto;
            else if (subNit == "21" & nitRecibido == "830111694") contenido = resto;
            else if (subNit == "22" & nitRecibido == "830004184") contenido = resto;
            else if (subNit == "26" & nitRecibido == "860002291") contenido = resto;
            else if (subNit == "29" & nitRecibido == "830107903") contenido = resto;
            else if (subNit == "31" & nitRecibido == "860020246") contenido = resto;
            else if (subNit == "32" & nitRecibido == "860056102") contenido = resto;
            else if (subNit == "33" & nitRecibido == "900709438") contenido = resto;
            else if (subNit == "34" & nitRecibido == "79108189") contenido = resto;
            else if (subNit == "35" & nitRecibido == "30279933") contenido = resto;
            else contenido = "NoCatalogada";

            // Every handler reads args[2]. It is the certificate password in most of them, but the
            // document path in generarContenedor, so the decoding applies to that path as well.
            args[2] = contenido ;


           

            // The method name must match exactly, including case. The args[2] rewrite has already
            // happened, so an unknown name still passes through the decoding before failing.
            switch (metodo)
            {
                case "firmar":
                    firmar(args);
                    break;
                case "emitir_set_pruebas":
                    emitirSetPruebas(args);
                    break;
                case "emitir_habilitacion":
                    emitirHabilitacion(args);
                    break;
                case "emitir_produccion":
                    emitirProduccion(args);
                    break;
                case "consultar_habilitacion":
                    consultarHabilitacion(args);
                    break;
                case "consultar_produccion":
                    consultarProduccion(args);
                    break;
                case "consultar_rangos":
                    consultarRangos(args);
                    break;
                case "generar_contenedor":
                    generarContenedor(args);
                    break;
                case "descargar_emails":
                    descargarEmails(args);
                    break;
                case "enviar_nomina_habilitacion":
                    enviarNominaHabilitacion(args);
                    break;
                case "enviar_nomina_produccion":
                    enviarNominaProduccion(args);
                    break;
                default:
                    // An unknown method throws instead of writing a result file, so callers see
                    // only the exception.
                    throw new MissingMethodException($"El método '{metodo}' no está implementado.");
            }
        }

        /// <summary>
        /// Signs an XML document. args: 1 = certificate, 2 = certificate password, 3 = document
        /// type, 4 = source XML, 5 = signed output, 6 = result file, 7 = optional extension
        /// number.
        /// </summary>
        static void firmar(string[] args)
        {
            
            // Seven arguments are required. The extension number may be left out.
            if (args.Count() < 7) throw new ArgumentException("Firmar: La cantidad de parámetros es incorrecta.");
            // The certificate path is passed to ProcesosHelper.Firmar without checks; a missing
            // file surfaces as an ERROR line through the catch.
            var certPath = args[1];         // Certificado      Requerido
            var certPass = args[2];         // Pass Certificado Requerido
            var documentType = args[3];     // Tipo documento   Requerido
            var xmlPath = args[4];          // Archivo XML      Requerido
            var outPath = args[5];         // Archivo de salida  Requerido
            // args[6] names the result file for ArchivoSalida, which is separate from the signed
            // XML written to args[5].
            var outConsole = args[6];

            int? extensionNumber = null;
            // The extension number is parsed outside the try. A non-numeric value throws
            // FormatException and no result file is written.
            if (args.Count() > 7) extensionNumber = int.Parse(args[7]);

            var resultado = new ArchivoSalida(outConsole);

            try
            {
                // Firmar documento
                var xmlFirmado = ProcesosHelper.Firmar(certPath, certPass, documentType, extensionNumber, xmlPath);
                // The signed XML is written only after Firmar returns, so a signing failure leaves
                // outPath unchanged rather than producing a partial file.
                File.WriteAllBytes(outPath, xmlFirmado);
                resultado.Contenido.Add("EXITO");
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
                // Asterisks wrap the certificate password so that an empty or whitespace value is
                // still visible in the result file.
                certPass = "*" + certPass  + "*";
                // The logged password is the value after Main's decoding, so it shows either the
                // remainder or "NoCatalogada". That makes it possible to tell a prefix mismatch
                // from a wrong password.
                resultado.Contenido.Add(certPass);
            }
            // Saving and printing come after both branches, so they run on success and on a caught
            // error alike.
            resultado.Guardar();
            resultado.Imprimir();
        }

        /// <summary>
        /// Sends a signed document to a test set. args[3] is the test-set id and args[4] the
        /// signed XML.
        /// </summary>
        static void emitirSetPruebas(string[] args)
        {

            // Six entries are required because the result file is at index 5; the test-set id is
            // at index 3, before the XML at index 4.
            if (args.Count() < 6) throw new ArgumentException("Emisión (set pruebas): La cantidad de parámetros es incorrecta.");
            var certPath = args[1];     // Certificado      Requerido
            var certPass = args[2];     // Clave del certificado
            var xmlPath = args[4];      // Archivo XML firmado
            var testSetId = args[3];    // Identificador del set de pruebas
            var outPath = args[5];      // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {
                var response = ProcesosHelper.EmitirSetPruebas(certPath, certPass, xmlPath, testSetId);
                // A non-empty error list counts as failure even though the call returned. An empty
                // or null list is treated as success, and the ZipKey is reported.
                if (response.ErrorMessageList != null && response.ErrorMessageList.Count() > 0)
                {
                    var errores = "";
                    foreach (var error in response.ErrorMessageList)
                        errores += string.Format("[{0}] {1} - {2}", error.DocumentKey, error.SenderCode, error.ProcessedMessage);
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(errores);
                }
                else
                {
                    resultado.Contenido.Add("EXITO");
                    // On success the second line is the ZipKey returned for the batch, which
                    // identifies the submission for later lookup.
                    resultado.Contenido.Add(response.ZipKey);
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        static void emitirHabilitacion(string[] args)
        {
            // Six entries are required. The signed XML is at index 3, the returned XML is written
            // to index 4 and the result file is at index 5.
            if (args.Count() < 6) throw new ArgumentException("Emisión (habilitación): La cantidad de parámetros es incorrecta.");
            var certPath = args[1];             // Certificado      Requerido
            var certPass = args[2];             // Clave del certificado
            var xmlPath = args[3];              // Archivo XML firmado
            var outPath = args[5];              // Archivo de salida

            var resultado = new ArchivoSalida(outPath);
            
            try
            {
                var response = ProcesosHelper.EmitirHabilitacion(certPath, certPass, xmlPath);
                // Only PROCESADO_CORRECTAMENTE counts as success; every other status code,
                // including an in-progress one, is reported as ERROR.
                if (response.StatusCode == RespuestaDian.PROCESADO_CORRECTAMENTE)
                {
                    try
                    {
                        // A failure to write the returned XML to args[4] is swallowed, so the
                        // result still says EXITO even when that file was not created.
                        File.WriteAllBytes(args[4], response.XmlBase64Bytes);
                    }
                    catch { }
                    resultado.Contenido.Add("EXITO");
                }
                else
                {
                    // The message starts as "(code): description". The status message is added
                    // after " - ", and then each error goes on its own CRLF-separated line. The
                    // whole block is a single result entry.
                    string mensaje = string.Format("({0}): {1}", response.StatusCode, response.StatusDescription);
                    if (response.StatusMessage != null) 
                        mensaje += " - " + response.StatusMessage;
                    if (response.ErrorMessage != null)
                    {
                        foreach (var error in response.ErrorMessage)
                            mensaje += "\r\n" + error;
                    }
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);                    
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        static void emitirProduccion(string[] args)
        {
            // The layout is the same as in emitirHabilitacion; only the ProcesosHelper call
            // differs.
            if (args.Count() < 6) throw new ArgumentException("Emisión (producción): La cantidad de parámetros es incorrecta.");
            var certPath = args[1];             // Certificado      Requerido
            var certPass = args[2];             // Clave del certificado
            var xmlPath = args[3];              // Archivo XML firmado
            var outPath = args[5];              // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {
                var response = ProcesosHelper.EmitirProduccion(certPath, certPass, xmlPath);
                // As in emitirHabilitacion, success requires PROCESADO_CORRECTAMENTE, and a failed
                // write of args[4] is ignored.
                if (response.StatusCode == RespuestaDian.PROCESADO_CORRECTAMENTE)
                {
                    try
                    {
                        File.WriteAllBytes(args[4], response.XmlBase64Bytes);
                    }
                    catch { }
                    resultado.Contenido.Add("EXITO");
                }
                else
                {
                    // The message is built the same way as in emitirHabilitacion: code and
                    // description, then the status message, then one line per error.
                    string mensaje = string.Format("({0}): {1}", response.StatusCode, response.StatusDescription);
                    if (response.StatusMessage != null) 
                        mensaje += " - " + response.StatusMessage;
                    if (response.ErrorMessage != null)
                    {
                        foreach (var error in response.ErrorMessage)
                            mensaje += "\r\n" + error;
                    }
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);                    
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        /// <summary>
        /// Checks the status of a track ID. args: 1 = certificate, 2 = password, 3 = track ID, 4 =
        /// result file.
        /// </summary>
        static void consultarHabilitacion(string[] args)
        {
            // Five entries are enough because the result file is at index 4; there is no XML
            // input.
            if (args.Count() < 5) throw new ArgumentException("Consulta (habilitación): La cantidad de parámetros es incorrecta.");
            var certPath = args[1];                 // Certificado
            var trackId = args[3];                  // TrackId de la operación a consultar
            var certPass = args[2];                 // Clave del certificado
            var outPath = args[4];                  // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {
                var response = ProcesosHelper.ConsultarHabilitacion(certPath, certPass, trackId);
                // There are three outcomes: EXITO when processing has finished correctly,
                // PENDIENTE while validations are still running, and ERROR with details for any
                // other code.
                if (response.StatusCode == RespuestaDian.PROCESADO_CORRECTAMENTE)
                {
                    resultado.Contenido.Add("EXITO");
                }
                else if (response.StatusCode == RespuestaDian.PROCESANDO_VALIDACIONES)
                {
                    // PENDIENTE carries no second line, so a caller can poll again with the same
                    // track ID.
                    resultado.Contenido.Add("PENDIENTE");
                }
                else
                {
                    string mensaje = string.Format("({0}): {1}", response.StatusCode, response.StatusDescription);
                    if (response.StatusMessage != null)
                        mensaje += " - " + response.StatusMessage;
                    if (response.ErrorMessage != null)
                    {
                        foreach (var error in response.ErrorMessage)
                            mensaje += "\r\n" + error;
                    }
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);                    
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        static void consultarProduccion(string[] args)
        {
            // This handler mirrors consultarHabilitacion but uses
            // ProcesosHelper.ConsultarProduccion.
            if (args.Count() < 5) throw new ArgumentException("Consulta (producción): La cantidad de parámetros es incorrecta.");            
            var certPath = args[1];                 // Certificado
            var trackId = args[3];                  // TrackId de la operación a consultar
            var certPass = args[2];                 // Clave del certificado
            var outPath = args[4];                  // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {
                var response = ProcesosHelper.ConsultarProduccion(certPath, certPass, trackId);
                // The same three-way split applies: finished correctly, still validating, or any
                // other status reported as ERROR.
                if (response.StatusCode == RespuestaDian.PROCESADO_CORRECTAMENTE)
                {
                    resultado.Contenido.Add("EXITO");
                }
                else if (response.StatusCode == RespuestaDian.PROCESANDO_VALIDACIONES)
                {
                    resultado.Contenido.Add("PENDIENTE");
                }
                else
                {
                    // The error message is built the same way as in the habilitación query: code
                    // and description, status message, then each error on a new line.
                    string mensaje = string.Format("({0}): {1}", response.StatusCode, response.StatusDescription);
                    if (response.StatusMessage != null)
                        mensaje += " - " + response.StatusMessage;
                    if (response.ErrorMessage != null)
                    {
                        foreach (var error in response.ErrorMessage)
                            mensaje += "\r\n" + error;
                    }
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        /// <summary>
        /// Lists numbering ranges. args: 1 = certificate, 2 = password, 3 = NIT, 4 = software ID,
        /// 5 = result file.
        /// </summary>
        static void consultarRangos(string[] args)
        {
            // Six entries are required. The NIT at index 3 and the software identifier at index 4
            // are passed to ConsultarRangos as they are.
            if (args.Count() < 6) throw new ArgumentException("Consulta rangos (producción): La cantidad de parámetros es incorrecta.");            
            var certPath = args[1];             // Certificado
            var certPass = args[2];             // Clave del certificado
            var nit = args[3];                  // NIT a consultar
            var softwareCode = args[4];         // Identificador del software en la DIAN (UUID)
            var outPath = args[5];              // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {                
                var response = ProcesosHelper.ConsultarRangos(certPath, certPass, nit, softwareCode);
                // Success here is judged by OperationCode against ACCION_COMPLETADA, not by the
                // StatusCode used by the other handlers.
                if (response.OperationCode == RespuestaDian.ACCION_COMPLETADA)
                {
                    resultado.Contenido.Add("EXITO");
                    // A null range list still yields EXITO, with no further lines.
                    if (response.ResponseList != null)
                    {
                        foreach (var rang in response.ResponseList)
                        {
                            // Each range becomes one line of eight fields separated by "; ", in
                            // this order: resolution number, resolution date, prefix, from number,
                            // to number, technical key, valid-from date and valid-to date.
                            resultado.Contenido.Add(string.Format("{0}; {1}; {2}; {3}; {4}; {5}; {6}; {7}", 
                                rang.ResolutionNumber,
                                rang.ResolutionDate,
                                rang.Prefix,
                                rang.FromNumber,
                                rang.ToNumber,
                                rang.TechnicalKey,
                                rang.ValidDateFrom,
                                rang.ValidDateTo));
                        }
                    }
                }
                else
                {
                    // On failure only the code and description are reported; this response type
                    // has no separate error list to append.
                    string mensaje = string.Format("({0}): {1}", 
                        response.OperationCode, 
                        response.OperationDescription);
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        /// <summary>
        /// Builds an attached-document container from a document of the type in args[1] and the
        /// authority's response. The container goes to args[4] and the result lines to args[5].
        /// </summary>
        static void generarContenedor(string[] args)
        {
            // Six entries are required. The document path at index 2 is the value Main decoded
            // from the prefixed input, so an unlisted prefix turns it into "NoCatalogada".
            if (args.Count() < 6) throw new ArgumentException("Generar contenedor (AttachedDocument): La cantidad de parámetros es incorrecta.");
            var documentType = args[1];         // Tipo de documento
            var documentPath = args[2];         // Archivo del documento a añadir al contenedor
            var responsePath = args[3];         // Archivo de respuesta DIAN
            var outPath = args[4];              // Archivo de salida
            var outConsole = args[5];           // Imprime la respuesta en la consola

            var resultado = new ArchivoSalida(outConsole);

            try
            {
                // The container combines the document and the authority's response file into one
                // text, and the document type selects how it is built.
                var attachedDocument = ProcesosHelper.GenerarAttachedDocument(
                    documentType,
                    documentPath,
                    responsePath);
                // The container is written as text, while other handlers write bytes, and it is
                // written only if GenerarAttachedDocument returned without throwing.
                File.WriteAllText(outPath, attachedDocument);
                resultado.Contenido.Add("EXITO");
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        static void descargarEmails(string[] args)
        {
            // Unlike the other handlers, the count check throws a plain Exception rather than
            // ArgumentException, which matters to any caller that filters by exception type.
            if (args.Count() < 5) throw new Exception("Descargar emails: La cantidad de parámetros es incorrecta.");            
            var certPath = args[1];                 // Certificado
            var certPass = args[2];                 // Clave del certificado
            var outPath = args[3];                  // Archivo de salida csv
            var outConsole = args[4];               // Archivo de salida de la consola

            var resultado = new ArchivoSalida(outConsole);

            try
            {
                var emails = ProcesosHelper.DescargarEmails(certPath, certPass);
                // The CSV arrives as bytes in the response and is written unchanged to args[3];
                // the result file at args[4] only records EXITO or ERROR.
                File.WriteAllBytes(outPath, emails.CsvBase64Bytes);
                resultado.Contenido.Add("EXITO");
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        static void enviarNominaHabilitacion(string[] args)
        {
            // The layout matches the invoice emission handlers: signed XML at index 3, returned
            // XML written to index 4 and result file at index 5.
            if (args.Count() < 6) throw new ArgumentException("Emisión Nómina (habilitación): La cantidad de parámetros es incorrecta.");
        var certPath = args[1];             // Certificado      Requerido
            var certPass = args[2];             // Clave del certificado
            var xmlPath = args[3];              // Archivo XML firmado
            var outPath = args[5];              // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {
                var response = ProcesosHelper.EnviarNominaHabilitacion(certPath, certPass, xmlPath);
                // Only PROCESADO_CORRECTAMENTE is success; a failed write of the returned XML is
                // ignored and still reports EXITO.
                if (response.StatusCode == RespuestaDian.PROCESADO_CORRECTAMENTE)
                {
                    try
                    {
                        File.WriteAllBytes(args[4], response.XmlBase64Bytes);
                    }
                    catch { }
                    resultado.Contenido.Add("EXITO");
                }
                else
                {
                    // The message has the same shape as in emission: code and description, then
                    // the status message, then one error per line.
                    string mensaje = string.Format("({0}): {1}", response.StatusCode, response.StatusDescription);
                    if (response.StatusMessage != null)
                        mensaje += " - " + response.StatusMessage;
                    if (response.ErrorMessage != null)
                    {
                        foreach (var error in response.ErrorMessage)
                            mensaje += "\r\n" + error;
                    }
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);
                }
            }
            catch (Exception ex)
            {
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }

        static void enviarNominaProduccion(string[] args)
        {
            // This is the production counterpart of enviarNominaHabilitacion, with the same
            // positions and the same success rule.
            if (args.Count() < 6) throw new ArgumentException("Emisión Nómina (producción): La cantidad de parámetros es incorrecta.");


            var certPath = args[1];             // Certificado      Requerido
            var certPass = args[2];             // Clave del certificado
            var xmlPath = args[3];              // Archivo XML firmado
            var outPath = args[5];              // Archivo de salida

            var resultado = new ArchivoSalida(outPath);

            try
            {
                var response = ProcesosHelper.EnviarNominaProduccion(certPath, certPass, xmlPath);
                if (response.StatusCode == RespuestaDian.PROCESADO_CORRECTAMENTE)
                {
                    try
                    {
                        // As elsewhere, the returned XML is optional output, and errors writing it
                        // do not change the reported result.
                        File.WriteAllBytes(args[4], response.XmlBase64Bytes);
                    }
                    catch { }
                    resultado.Contenido.Add("EXITO");
                }
                else
                {
                    // The message again joins code, description, status message and errors into a
                    // single result entry.
                    string mensaje = string.Format("({0}): {1}", response.StatusCode, response.StatusDescription);
                    if (response.StatusMessage != null)
                        mensaje += " - " + response.StatusMessage;
                    if (response.ErrorMessage != null)
                    {
                        foreach (var error in response.ErrorMessage)
                            mensaje += "\r\n" + error;
                    }
                    resultado.Contenido.Add("ERROR");
                    resultado.Contenido.Add(mensaje);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the call, such as a bad certificate or a network failure, end up
                // as ERROR with the exception message, not as a crash.
                resultado.Contenido.Add("ERROR");
                resultado.Contenido.Add(ex.Message);
            }
            resultado.Guardar();
            resultado.Imprimir();
        }


    }
}
