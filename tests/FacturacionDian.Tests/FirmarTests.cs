/*
 * Checks the firmar command: where the signature lands in an invoice, that an unknown or
 * mismatched document type fails without writing output, and that a key with extra leading digits
 * fails the license check.
 */
using System.IO;
using Xunit;

namespace FacturacionDian.Tests
{
    public class FirmarTests
    {
        private readonly Consola consola = new Consola();

        [Fact]
        public void FirmarFacturaEnLaSegundaExtension()
        {
            var firma = Consola.FirmaVerificada(consola.Firmar("factura", consola.Factura));

            var extensiones = firma.OwnerDocument.GetElementsByTagName("UBLExtension", "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2");
            // The signature's grandparent must be the second UBLExtension (index 1), not the
            // first.
            Assert.Same(extensiones[1], firma.ParentNode.ParentNode);
        }

        [Theory]
        [InlineData("recibo")]
        [InlineData("nota_credito")]
        public void TipoDesconocidoOQueNoEsElDelDocumentoDaError(string tipo)
        {
            var firmado = consola.Ruta("firmado.xml");
            var resultado = consola.Ejecutar("firmar", consola.Ruta("resultado.txt"),
                "firmar", consola.Certificado, Consola.Clave, tipo, consola.Factura, firmado, consola.Ruta("resultado.txt"));

            Assert.Equal("ERROR", resultado[0]);
            // nota_credito fails because the file is an invoice, and no signed file may be left
            // behind.
            Assert.False(File.Exists(firmado));
        }

        [Fact]
        public void ClienteNoCatalogadoNoPasaLaLicencia()
        {
            var resultado = consola.Ejecutar("Main", consola.Ruta("resultado.txt"),
                "firmar", consola.Certificado, "999123456789" + Consola.Clave, "factura", consola.Factura, consola.Ruta("firmado.xml"), consola.Ruta("resultado.txt"));

            Assert.Equal("ERROR", resultado[0]);
            // Assert.Contains on the array needs one result line equal to *NoCatalogada*, not
            // merely containing it.
            Assert.Contains("*NoCatalogada*", resultado);
        }
    }
}
