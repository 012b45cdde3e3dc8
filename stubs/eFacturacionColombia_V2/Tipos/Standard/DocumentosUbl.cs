// Stand-in for eFacturacionColombia_V2.Tipos.Standard, a third-party library that no registry
// serves: UBL 2.1 readers holding only the elements that FacturacionDian reads; the rest is skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace eFacturacionColombia_V2.Tipos.Standard
{
    public static class Ubl
    {
        public const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        public const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        public const string Ext = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";

        /// <summary>
        /// Hora actual de Colombia (UTC-5), y fecha y hora en el formato de la DIAN.
        /// </summary>
        internal static DateTime AhoraColombia => DateTime.UtcNow.AddHours(-5);

        internal static string Fecha(DateTime fecha) => fecha.ToString("yyyy-MM-dd");

        internal static string Hora(DateTime fecha) => fecha.ToString("HH:mm:ss") + "-05:00";

        internal static T Deserializar<T>(string xml)
        {
            using (var lector = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(lector);
        }
    }

    /// <summary>
    /// Elemento básico (cbc) con su texto y los atributos que se leen.
    /// </summary>
    public class BasicComponentType
    {
        [XmlText] public string Value { get; set; }
        [XmlAttribute] public string schemeName { get; set; }
        [XmlAttribute] public string listName { get; set; }
    }

    public class TaxSchemeType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType ID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType Name { get; set; }
    }

    public class PartyTaxSchemeType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType RegistrationName { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType CompanyID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType TaxLevelCode { get; set; }
        [XmlElement(Namespace = Ubl.Cac)] public TaxSchemeType TaxScheme { get; set; }
    }

    public class PartyType
    {
        [XmlElement(Namespace = Ubl.Cac)] public List<PartyTaxSchemeType> PartyTaxScheme { get; set; }
    }

    public class CustomerPartyType
    {
        [XmlElement(Namespace = Ubl.Cac)] public PartyType Party { get; set; }
    }

    public class SupplierPartyType
    {
        [XmlElement(Namespace = Ubl.Cac)] public PartyType Party { get; set; }
    }

    /// <summary>
    /// Partes comunes de factura, nota crédito y nota débito.
    /// </summary>
    public abstract class DocumentoUblType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType ID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType UUID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType IssueDate { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType IssueTime { get; set; }
        [XmlElement(Namespace = Ubl.Cac)] public SupplierPartyType AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = Ubl.Cac)] public List<CustomerPartyType> AccountingCustomerParty { get; set; }
    }

    [XmlRoot("Invoice", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2")]
    public class InvoiceType : DocumentoUblType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType InvoiceTypeCode { get; set; }

        public static InvoiceType DeserializeXmlString(string xml) => Ubl.Deserializar<InvoiceType>(xml);
    }

    [XmlRoot("CreditNote", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2")]
    public class CreditNoteType : DocumentoUblType
    {
        public static CreditNoteType DeserializeXmlString(string xml) => Ubl.Deserializar<CreditNoteType>(xml);
    }

    [XmlRoot("DebitNote", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:DebitNote-2")]
    public class DebitNoteType : DocumentoUblType
    {
        public static DebitNoteType DeserializeXmlString(string xml) => Ubl.Deserializar<DebitNoteType>(xml);
    }

    public class ResponseType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType ResponseCode { get; set; }
    }

    public class DocumentResponseType
    {
        [XmlElement(Namespace = Ubl.Cac)] public ResponseType Response { get; set; }
    }

    [XmlRoot("ApplicationResponse", Namespace = "urn:oasis:names:specification:ubl:schema:xsd:ApplicationResponse-2")]
    public class ApplicationResponseType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType ProfileExecutionID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType IssueDate { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public BasicComponentType IssueTime { get; set; }
        [XmlElement(Namespace = Ubl.Cac)] public List<DocumentResponseType> DocumentResponse { get; set; }

        public static ApplicationResponseType DeserializeXmlString(string xml) => Ubl.Deserializar<ApplicationResponseType>(xml);
    }
}
