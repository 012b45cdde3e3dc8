// Stand-in for eFacturacionColombia_V2.ServiciosWeb, a third-party library that no registry serves.
// The DIAN's web service can't be reached here: ClienteServicioDian does the service's work on a
// folder of this machine, the one that DIAN_STANDIN_DIR names (default "dian"), one subfolder per
// Ambiente. Only the members that FacturacionDian calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;
using eFacturacionColombia_V2.ServiciosWeb.DianServices;
using eFacturacionColombia_V2.Tipos.Standard;

namespace eFacturacionColombia_V2.ServiciosWeb
{
    public enum AmbienteServicio
    {
        PRUEBAS,
        PRODUCCION
    }

    public static class RespuestaDian
    {
        public const string PROCESADO_CORRECTAMENTE = "00";
        public const string PROCESANDO_VALIDACIONES = "98";
        public const string NSU_NO_ENCONTRADO = "66";
        public const string XML_NO_ENCONTRADO = "90";
        public const string ACCION_COMPLETADA = "100";
    }

    public class ClienteServicioDian
    {
        private static readonly string[] RaicesUbl = { "Invoice", "CreditNote", "DebitNote" };
        private static readonly string[] RaicesNomina = { "NominaIndividual", "NominaIndividualDeAjuste" };

        public AmbienteServicio Ambiente { get; set; }
        public X509Certificate2 Certificado { get; set; }

        private string Carpeta => Path.Combine(Environment.GetEnvironmentVariable("DIAN_STANDIN_DIR") ?? "dian", Ambiente.ToString());

        public DianResponse EnviarDocumento(byte[] xml) => Recibir(xml, RaicesUbl);

        public DianResponse EnviarNomina(byte[] xml) => Recibir(xml, RaicesNomina);

        public UploadDocumentResponse EnviarSetPruebas(List<byte[]> documentos, string idSetPruebas)
        {
            var zipKey = Guid.NewGuid().ToString();
            var aceptados = new List<string>();
            var rechazados = new List<XmlParamsResponseTrackId>();
            foreach (var xml in documentos)
            {
                // This stub validates and stores each document at once. The DIAN's test-set
                // service works asynchronously, and its results are fetched later with the ZipKey.
                var errores = Validar(xml, RaicesUbl, out var documento, out var id);
                if (errores.Count == 0)
                {
                    Guardar(xml, id);
                    aceptados.Add(id);
                }
                else
                {
                    rechazados.Add(new XmlParamsResponseTrackId()
                    {
                        DocumentKey = id,
                        SenderCode = documento?.SelectSingleNode("//*[local-name()='AccountingSupplierParty']//*[local-name()='CompanyID']")?.InnerText,
                        ProcessedMessage = string.Join(" ", errores)
                    });
                }
            }
            Directory.CreateDirectory(Carpeta);
            File.WriteAllLines(Path.Combine(Carpeta, zipKey + ".set.txt"), aceptados);
            return new UploadDocumentResponse() { ZipKey = zipKey, ErrorMessageList = rechazados.ToArray() };
        }

        public DianResponse ConsultarDocumento(string trackId)
        {
            var ruta = Path.Combine(Carpeta, trackId + ".respuesta.xml");
            if (!File.Exists(ruta))
                return new DianResponse() { StatusCode = RespuestaDian.XML_NO_ENCONTRADO, StatusDescription = "TrackId no encontrado." };
            return Procesado(File.ReadAllBytes(ruta));
        }

        public DianResponse[] ConsultarDocumentos(string zipKey)
        {
            var ruta = Path.Combine(Carpeta, zipKey + ".set.txt");
            if (!File.Exists(ruta)) return new DianResponse[0];
            return File.ReadAllLines(ruta).Select(ConsultarDocumento).ToArray();
        }

        /// <summary>
        /// nitProveedor is ignored here, and the ranges come from rangos.txt. The DIAN's
        /// numbering-range query sends that value to the service along with the NIT and the
        /// software id.
        /// </summary>
        public NumberRangeResponseList ObtenerRangosNumeracion(string nit, string idSoftware, string nitProveedor)
        {
            var ruta = Path.Combine(Carpeta, "rangos.txt");
            var rangos = (File.Exists(ruta) ? File.ReadAllLines(ruta) : new string[0])
                .Select(linea => linea.Split(';').Select(campo => campo.Trim()).ToArray())
                .Where(campos => campos.Length == 10 && campos[0] == nit && campos[1] == idSoftware)
                .Select(campos => new NumberRangeResponse()
                {
                    ResolutionNumber = campos[2],
                    ResolutionDate = campos[3],
                    Prefix = campos[4],
                    FromNumber = campos[5],
                    ToNumber = campos[6],
                    TechnicalKey = campos[7],
                    ValidDateFrom = campos[8],
                    ValidDateTo = campos[9]
                }).ToArray();
            if (rangos.Length == 0)
                return new NumberRangeResponseList() { OperationCode = "301", OperationDescription = "No se encontraron rangos de numeración para el NIT y el software consultados." };
            return new NumberRangeResponseList() { OperationCode = RespuestaDian.ACCION_COMPLETADA, OperationDescription = "Acción completada OK.", ResponseList = rangos };
        }

        public DianServicesClient ObtenerClienteServicio() => new DianServicesClient(Carpeta);

        private DianResponse Recibir(byte[] xml, string[] raices)
        {
            var errores = Validar(xml, raices, out _, out var id);
            if (errores.Count > 0)
                return new DianResponse() { StatusCode = "99", StatusDescription = "Validación contiene errores en campos mandatorios.", ErrorMessage = errores.ToArray() };
            return Procesado(Guardar(xml, id));
        }

        private static DianResponse Procesado(byte[] respuesta)
        {
            return new DianResponse() { StatusCode = RespuestaDian.PROCESADO_CORRECTAMENTE, StatusDescription = "Procesado Correctamente.", XmlBase64Bytes = respuesta };
        }

        /// <summary>
        /// Revisa el tipo, el identificador (CUFE o CUNE) y la firma del documento.
        /// </summary>
        private static List<string> Validar(byte[] xml, string[] raices, out XmlDocument documento, out string id)
        {
            // Only three things are checked here: the root name, the presence of a CUFE or CUNE,
            // and the signature against the key in its own KeyInfo. The DIAN also recomputes the
            // CUFE or CUNE and applies its full set of validation rules.
            var errores = new List<string>();
            documento = new XmlDocument() { PreserveWhitespace = true };
            id = null;
            try
            {
                documento.Load(new MemoryStream(xml));
            }
            catch (XmlException ex)
            {
                documento = null;
                errores.Add("El documento no es un XML válido: " + ex.Message);
                return errores;
            }

            var raiz = documento.DocumentElement;
            if (!raices.Contains(raiz.LocalName))
                errores.Add($"El documento '{raiz.LocalName}' no se recibe en este servicio.");

            id = raiz.SelectSingleNode("*[local-name()='UUID'] | *[local-name()='InformacionGeneral']/@CUNE")?.InnerText;
            if (string.IsNullOrWhiteSpace(id))
                errores.Add("El documento no tiene CUFE o CUNE.");

            var firmas = documento.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (firmas.Count == 0)
            {
                errores.Add("El documento no está firmado.");
                return errores;
            }
            try
            {
                var firma = new SignedXml(documento);
                firma.LoadXml((XmlElement)firmas[0]);
                if (!firma.CheckSignature())
                    errores.Add("La firma del documento no es válida.");
            }
            catch (Exception ex)
            {
                errores.Add("La firma del documento no es válida: " + ex.Message);
            }
            return errores;
        }

        /// <summary>
        /// Guarda el documento aceptado y su ApplicationResponse bajo su identificador.
        /// </summary>
        private byte[] Guardar(byte[] xml, string id)
        {
            XNamespace cbc = Ubl.Cbc, cac = Ubl.Cac;
            var ahora = Ubl.AhoraColombia;
            // The ApplicationResponse built here is unsigned and always reports acceptance with
            // code 02, while the DIAN's own ApplicationResponse is signed by the DIAN.
            var respuesta = new XElement(XName.Get("ApplicationResponse", "urn:oasis:names:specification:ubl:schema:xsd:ApplicationResponse-2"),
                new XAttribute(XNamespace.Xmlns + "cac", cac),
                new XAttribute(XNamespace.Xmlns + "cbc", cbc),
                new XElement(cbc + "UBLVersionID", "UBL 2.1"),
                new XElement(cbc + "ProfileExecutionID", Ambiente == AmbienteServicio.PRODUCCION ? "1" : "2"),
                new XElement(cbc + "ID", Guid.NewGuid().ToString("N")),
                new XElement(cbc + "IssueDate", Ubl.Fecha(ahora)),
                new XElement(cbc + "IssueTime", Ubl.Hora(ahora)),
                new XElement(cac + "DocumentResponse",
                    new XElement(cac + "Response",
                        new XElement(cbc + "ResponseCode", "02"),
                        new XElement(cbc + "Description", "Documento validado por la DIAN")),
                    new XElement(cac + "DocumentReference",
                        new XElement(cbc + "UUID", id))));
            var bytes = System.Text.Encoding.UTF8.GetBytes(respuesta.ToString(SaveOptions.DisableFormatting));

            Directory.CreateDirectory(Carpeta);
            File.WriteAllBytes(Path.Combine(Carpeta, id + ".xml"), xml);
            File.WriteAllBytes(Path.Combine(Carpeta, id + ".respuesta.xml"), bytes);
            return bytes;
        }
    }
}
