// Stand-in for eFacturacionColombia_V2.Firma, a third-party library that no registry serves:
// only the members that FacturacionDian calls, written from those callers. It signs for real.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace eFacturacionColombia_V2.Firma
{
    public enum RolFirmante
    {
        Emisor
    }

    /// <summary>
    /// Firma XML-DSig envuelta (RSA-SHA256) en la extensión UBL indicada, con un objeto firmado
    /// que lleva la fecha de firma y el rol del firmante.
    /// </summary>
    public class FirmaElectronica
    {
        private const string NamespaceExt = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";
        private const string NamespaceXades = "http://uri.etsi.org/01903/v1.3.2#";

        public RolFirmante RolFirmante { get; set; }
        public X509Certificate2 Certificado { get; set; }

        public byte[] FirmarFactura(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "Invoice", fecha, numExtension);
        public byte[] FirmarNotaCredito(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "CreditNote", fecha, numExtension);
        public byte[] FirmarNotaDebito(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "DebitNote", fecha, numExtension);
        public byte[] FirmarDocumentoSoporte(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "Invoice", fecha, numExtension);
        public byte[] FirmarNominaIndividual(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "NominaIndividual", fecha, numExtension);
        public byte[] FirmarAjusteNominaIndividual(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "NominaIndividualDeAjuste", fecha, numExtension);
        public byte[] FirmarContenedor(byte[] xml, DateTime fecha, int numExtension) => Firmar(xml, "AttachedDocument", fecha, numExtension);

        private byte[] Firmar(byte[] xml, string raizEsperada, DateTime fecha, int numExtension)
        {
            var documento = new XmlDocument() { PreserveWhitespace = true };
            documento.Load(new System.IO.MemoryStream(xml));

            if (documento.DocumentElement.LocalName != raizEsperada)
                throw new ArgumentException($"El documento es '{documento.DocumentElement.LocalName}' y se esperaba '{raizEsperada}'.");

            var extensiones = documento.GetElementsByTagName("ExtensionContent", NamespaceExt);
            if (numExtension < 1 || numExtension > extensiones.Count)
                throw new ArgumentException($"El documento no tiene la extensión UBL número {numExtension}.");

            // Objeto firmado con la fecha de firma y el rol del firmante
            var idObjeto = "xades-" + Guid.NewGuid().ToString("N");
            // This stub puts only the signing time and the claimed role into a bare ds:Object. The
            // XAdES-EPES signature that the DIAN requires instead carries them in
            // xades:QualifyingProperties, together with the signing certificate digest and the
            // signature policy identifier.
            var propiedades = new XmlDocument();
            propiedades.LoadXml(
                $"<xades:SignedSignatureProperties xmlns:xades=\"{NamespaceXades}\">" +
                $"<xades:SigningTime>{fecha:yyyy-MM-ddTHH:mm:sszzz}</xades:SigningTime>" +
                $"<xades:SignerRole><xades:ClaimedRoles><xades:ClaimedRole>{RolFirmante}</xades:ClaimedRole></xades:ClaimedRoles></xades:SignerRole>" +
                "</xades:SignedSignatureProperties>");
            var objeto = new DataObject() { Id = idObjeto, Data = propiedades.ChildNodes };

            var firma = new SignedXml(documento) { SigningKey = Certificado.GetRSAPrivateKey() };
            firma.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            firma.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            firma.AddObject(objeto);

            var referenciaDocumento = new Reference("") { DigestMethod = SignedXml.XmlDsigSHA256Url };
            referenciaDocumento.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            firma.AddReference(referenciaDocumento);

            var referenciaObjeto = new Reference("#" + idObjeto) { DigestMethod = SignedXml.XmlDsigSHA256Url };
            referenciaObjeto.AddTransform(new XmlDsigExcC14NTransform());
            firma.AddReference(referenciaObjeto);

            firma.KeyInfo = new KeyInfo();
            firma.KeyInfo.AddClause(new KeyInfoX509Data(Certificado));
            firma.ComputeSignature();

            extensiones[numExtension - 1].AppendChild(documento.ImportNode(firma.GetXml(), true));
            return Encoding.UTF8.GetBytes(documento.OuterXml);
        }
    }
}
