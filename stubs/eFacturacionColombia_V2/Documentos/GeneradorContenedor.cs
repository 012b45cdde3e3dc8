// Stand-in for eFacturacionColombia_V2.Documentos, a third-party library that no registry serves:
// the AttachedDocument generator with only the members that FacturacionDian calls.
using System;
using System.IO;
using System.Xml.Linq;
using eFacturacionColombia_V2.Tipos;
using eFacturacionColombia_V2.Tipos.Standard;

namespace eFacturacionColombia_V2.Documentos
{
    public class ReferenciaDocumento
    {
        public string Numero { get; set; }
        public string Cufe { get; set; }
        public AlgoritmoSeguridadUUID AlgoritmoCufe { get; set; }
        public DateTime Fecha { get; set; }
        public TipoDocumento TipoDocumento { get; set; }
    }

    public class Emisor
    {
        public string Nit { get; set; }
        public string Nombre { get; set; }
        public RegimenFiscal RegimenFiscal { get; set; }
        public ResponsabilidadFiscal ResponsabilidadFiscal { get; set; }
        public ResponsabilidadTributaria ResponsabilidadTributaria { get; set; }
    }

    public class Adquiriente
    {
        public TipoIdentificacion TipoIdentificacion { get; set; }
        public string Identificacion { get; set; }
        public RegimenFiscal RegimenFiscal { get; set; }
        public ResponsabilidadFiscal ResponsabilidadFiscal { get; set; }
        public ResponsabilidadTributaria ResponsabilidadTributaria { get; set; }
    }

    /// <summary>
    /// Construye el contenedor (AttachedDocument) de un documento electrónico y su respuesta de la DIAN.
    /// </summary>
    public class GeneradorContenedor
    {
        private static readonly XNamespace cbc = Ubl.Cbc, cac = Ubl.Cac, ext = Ubl.Ext;

        private readonly AmbienteDestino _ambiente;
        private Emisor _emisor;
        private Adquiriente _adquiriente;
        private string _documento;
        private ReferenciaDocumento _referencia;
        private string _respuesta;
        private string _codigoRespuesta;
        private DateTime _fechaRecibido;

        public GeneradorContenedor(AmbienteDestino ambiente)
        {
            _ambiente = ambiente;
        }

        public GeneradorContenedor ConEmisor(Emisor emisor) { _emisor = emisor; return this; }

        public GeneradorContenedor ConAdquiriente(Adquiriente adquiriente) { _adquiriente = adquiriente; return this; }

        public GeneradorContenedor ConDocumento(byte[] documento, ReferenciaDocumento referencia)
        {
            _documento = Texto(documento);
            _referencia = referencia;
            return this;
        }

        public GeneradorContenedor ConRespuesta(byte[] respuesta, string codigoRespuesta, DateTime fechaRecibido)
        {
            _respuesta = Texto(respuesta);
            _codigoRespuesta = codigoRespuesta;
            _fechaRecibido = fechaRecibido;
            return this;
        }

        public AttachedDocumentType Obtener()
        {
            var ahora = Ubl.AhoraColombia;
            var raiz = new XElement(XName.Get("AttachedDocument", "urn:oasis:names:specification:ubl:schema:xsd:AttachedDocument-2"),
                new XAttribute(XNamespace.Xmlns + "cac", cac),
                new XAttribute(XNamespace.Xmlns + "cbc", cbc),
                new XAttribute(XNamespace.Xmlns + "ext", ext),
                new XElement(ext + "UBLExtensions", new XElement(ext + "UBLExtension", new XElement(ext + "ExtensionContent"))),
                new XElement(cbc + "UBLVersionID", "UBL 2.1"),
                new XElement(cbc + "CustomizationID", "Documentos adjuntos"),
                new XElement(cbc + "ProfileExecutionID", _ambiente.Codigo),
                new XElement(cbc + "ID", _referencia.Numero),
                new XElement(cbc + "IssueDate", Ubl.Fecha(ahora)),
                new XElement(cbc + "IssueTime", Ubl.Hora(ahora)),
                new XElement(cbc + "DocumentType", "Contenedor de Factura Electrónica"),
                new XElement(cbc + "ParentDocumentID", _referencia.Numero),
                new XElement(cac + "SenderParty", Parte(_emisor.Nombre, _emisor.Nit, null,
                    _emisor.RegimenFiscal, _emisor.ResponsabilidadFiscal, _emisor.ResponsabilidadTributaria)),
                new XElement(cac + "ReceiverParty", Parte(null, _adquiriente.Identificacion, _adquiriente.TipoIdentificacion,
                    _adquiriente.RegimenFiscal, _adquiriente.ResponsabilidadFiscal, _adquiriente.ResponsabilidadTributaria)),
                Adjunto(_documento),
                new XElement(cac + "ParentDocumentLineReference",
                    new XElement(cbc + "LineID", 1),
                    new XElement(cac + "DocumentReference",
                        new XElement(cbc + "ID", _referencia.Numero),
                        new XElement(cbc + "UUID", new XAttribute("schemeName", _referencia.AlgoritmoCufe.Codigo), _referencia.Cufe),
                        new XElement(cbc + "IssueDate", Ubl.Fecha(_referencia.Fecha)),
                        new XElement(cbc + "IssueTime", Ubl.Hora(_referencia.Fecha)),
                        new XElement(cbc + "DocumentTypeCode", _referencia.TipoDocumento.Codigo),
                        Adjunto(_respuesta),
                        new XElement(cac + "ResultOfVerification",
                            new XElement(cbc + "ValidatorID", "Unidad Especial Dirección de Impuestos y Aduanas Nacionales"),
                            new XElement(cbc + "ValidationResultCode", _codigoRespuesta),
                            new XElement(cbc + "ValidationDate", Ubl.Fecha(_fechaRecibido)),
                            new XElement(cbc + "ValidationTime", Ubl.Hora(_fechaRecibido))))));
            return new AttachedDocumentType(new XDocument(raiz));
        }

        private static XElement Parte(string nombre, string identificacion, TipoIdentificacion tipo,
            RegimenFiscal regimen, ResponsabilidadFiscal responsabilidad, ResponsabilidadTributaria tributaria)
        {
            return new XElement(cac + "PartyTaxScheme",
                nombre == null ? null : new XElement(cbc + "RegistrationName", nombre),
                new XElement(cbc + "CompanyID", tipo == null ? null : new XAttribute("schemeName", tipo.Codigo), identificacion),
                new XElement(cbc + "TaxLevelCode", new XAttribute("listName", regimen.Codigo), responsabilidad.Codigo),
                new XElement(cac + "TaxScheme",
                    new XElement(cbc + "ID", tributaria.Codigo),
                    new XElement(cbc + "Name", tributaria.Nombre)));
        }

        private static XElement Adjunto(string xml)
        {
            return new XElement(cac + "Attachment",
                new XElement(cac + "ExternalReference",
                    new XElement(cbc + "MimeCode", "text/xml"),
                    new XElement(cbc + "EncodingCode", "UTF-8"),
                    new XElement(cbc + "Description", new XCData(xml))));
        }

        private static string Texto(byte[] xml) => new StreamReader(new MemoryStream(xml)).ReadToEnd();
    }
}
