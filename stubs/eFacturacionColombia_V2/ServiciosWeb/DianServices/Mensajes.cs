// Stand-in for eFacturacionColombia_V2.ServiciosWeb.DianServices, a third-party library that no
// registry serves: the DIAN web service's messages, with only the members that FacturacionDian reads.
using System.IO;

namespace eFacturacionColombia_V2.ServiciosWeb.DianServices
{
    public class DianResponse
    {
        public string StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string StatusMessage { get; set; }
        public string[] ErrorMessage { get; set; }
        public byte[] XmlBase64Bytes { get; set; }
    }

    public class XmlParamsResponseTrackId
    {
        public string DocumentKey { get; set; }
        public string SenderCode { get; set; }
        public string ProcessedMessage { get; set; }
    }

    public class UploadDocumentResponse
    {
        public XmlParamsResponseTrackId[] ErrorMessageList { get; set; }
        public string ZipKey { get; set; }
    }

    public class NumberRangeResponse
    {
        public string ResolutionNumber { get; set; }
        public string ResolutionDate { get; set; }
        public string Prefix { get; set; }
        public string FromNumber { get; set; }
        public string ToNumber { get; set; }
        public string TechnicalKey { get; set; }
        public string ValidDateFrom { get; set; }
        public string ValidDateTo { get; set; }
    }

    public class NumberRangeResponseList
    {
        public string OperationCode { get; set; }
        public string OperationDescription { get; set; }
        public NumberRangeResponse[] ResponseList { get; set; }
    }

    public class ExchangeEmailResponse
    {
        public byte[] CsvBase64Bytes { get; set; }
    }

    /// <summary>
    /// Cliente del servicio de la DIAN; aquí lee la carpeta del ambiente de este equipo.
    /// </summary>
    public class DianServicesClient
    {
        private readonly string _carpeta;

        public DianServicesClient(string carpeta)
        {
            _carpeta = carpeta;
        }

        public ExchangeEmailResponse GetExchangeEmails()
        {
            return new ExchangeEmailResponse() { CsvBase64Bytes = File.ReadAllBytes(Path.Combine(_carpeta, "emails.csv")) };
        }
    }
}
