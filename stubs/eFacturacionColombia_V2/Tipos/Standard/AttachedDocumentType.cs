// Stand-in for eFacturacionColombia_V2.Tipos.Standard.AttachedDocumentType, a third-party library
// that no registry serves: the container that GeneradorContenedor builds.
using System.Xml;
using System.Xml.Linq;

namespace eFacturacionColombia_V2.Tipos.Standard
{
    public class AttachedDocumentType
    {
        private readonly XDocument _documento;

        internal AttachedDocumentType(XDocument documento)
        {
            _documento = documento;
        }

        public XmlDocument SerializeXmlDocument()
        {
            var xml = new XmlDocument() { PreserveWhitespace = true };
            using (var lector = _documento.CreateReader())
                xml.Load(lector);
            return xml;
        }
    }
}
