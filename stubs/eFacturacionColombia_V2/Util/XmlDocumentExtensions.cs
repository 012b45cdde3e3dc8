// Stand-in for eFacturacionColombia_V2.Util, a third-party library that no registry serves:
// only the member that FacturacionDian calls.
using System.IO;
using System.Text;
using System.Xml;

namespace eFacturacionColombia_V2.Util
{
    public static class XmlDocumentExtensions
    {
        /// <summary>
        /// Texto del documento con declaración UTF-8, con sangría sólo si se pide formato.
        /// </summary>
        public static string ToXmlString(this XmlDocument documento, bool formatted)
        {
            var utf8 = new UTF8Encoding(false);
            using (var salida = new MemoryStream())
            {
                using (var escritor = XmlWriter.Create(salida, new XmlWriterSettings() { Indent = formatted, Encoding = utf8 }))
                    documento.Save(escritor);
                return utf8.GetString(salida.ToArray());
            }
        }
    }
}
