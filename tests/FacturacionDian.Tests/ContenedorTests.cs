/*
 * Builds DIAN containers with the generar_contenedor command from a document and a generated
 * ApplicationResponse, then reads fields back from the container XML. Each test calls Generar,
 * checks the first result line for EXITO or ERROR, and then queries the container with Valor,
 * which loads the same path Generar passes as the output file.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace FacturacionDian.Tests
{
    public class ContenedorTests
    {
        private readonly Consola consola = new Consola();
        private readonly string resultado;
        private readonly string contenedor;

        public ContenedorTests()
        {
            resultado = consola.Ruta("resultado.txt");
            contenedor = consola.Ruta("contenedor.xml");
        }

        /// <summary>
        /// Only ProfileExecutionID varies; the ResponseCode is fixed at 02, which the first test
        /// expects to come back as the container's ValidationResultCode.
        /// </summary>
        private string Respuesta(string ambiente) => consola.Escribir("respuesta.xml",
            "<ApplicationResponse xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:ApplicationResponse-2\" " +
            "xmlns:cac=\"urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2\" " +
            "xmlns:cbc=\"urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2\">" +
            $"<cbc:ProfileExecutionID>{ambiente}</cbc:ProfileExecutionID><cbc:IssueDate>2026-12-01</cbc:IssueDate><cbc:IssueTime>10:20:00-05:00</cbc:IssueTime>" +
            "<cac:DocumentResponse><cac:Response><cbc:ResponseCode>02</cbc:ResponseCode></cac:Response></cac:DocumentResponse></ApplicationResponse>");

        /// <summary>
        /// The same resultado path is passed to Ejecutar and as the command's last argument, and
        /// the container path comes just before it.
        /// </summary>
        private string[] Generar(string tipo, string documento, string respuesta) =>
            consola.Ejecutar("generarContenedor", resultado, "generar_contenedor", tipo, documento, respuesta, contenedor, resultado);

        private string Valor(string elemento)
        {
            var documento = new XmlDocument();
            documento.Load(contenedor);
            // local-name() matches the element whatever its namespace prefix, and [1] takes the
            // first match in document order; a missing element makes SelectSingleNode return null
            // and InnerText throw.
            return documento.SelectSingleNode($"(//*[local-name()='{elemento}'])[1]").InnerText;
        }

        [Fact]
        public void ContenedorDeFacturaSeFirma()
        {
            var firmado = consola.Firmar("factura", consola.Factura);

            Assert.Equal("EXITO", Generar("factura", firmado, Respuesta("1"))[0]);
            Assert.Equal("1", Valor("ProfileExecutionID"));
            Assert.StartsWith("5a1f0e7c", Valor("UUID"));
            Assert.Equal("900326502", Valor("CompanyID"));
            Assert.Equal("02", Valor("ValidationResultCode"));
            // The whole text of the signed invoice ends up as the Description value.
            Assert.Equal(File.ReadAllText(firmado), Valor("Description"));
            Consola.FirmaVerificada(consola.Firmar("contenedor", contenedor));
        }

        [Fact]
        public void ContenedorDeNotaCredito()
        {
            var nota = consola.Escribir("nota.xml", File.ReadAllText(consola.Factura).Replace("Invoice", "CreditNote"));

            Assert.Equal("EXITO", Generar("nota_credito", consola.Firmar("nota_credito", nota), Respuesta("1"))[0]);
            Assert.Equal("91", Valor("DocumentTypeCode"));
        }

        [Fact]
        public void TipoInesperadoYAmbienteDePruebas()
        {
            var error = Generar("recibo", consola.Factura, Respuesta("1"));
            Assert.Equal("ERROR", error[0]);
            Assert.Contains("Tipo de documento inesperado", error[1]);

            // The unsigned factura is accepted here, and the container's environment follows the
            // response's ProfileExecutionID, 2 instead of 1.
            Assert.Equal("EXITO", Generar("factura", consola.Factura, Respuesta("2"))[0]);
            Assert.Equal("2", Valor("ProfileExecutionID"));
        }
    }
}
