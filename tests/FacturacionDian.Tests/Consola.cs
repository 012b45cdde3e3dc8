/*
 * Gives each test its own scratch folder and a fresh self-signed signing certificate, then runs
 * the console program's private static command methods through reflection. Each command writes its
 * outcome to a result file, and Ejecutar reads that file back as lines. Firmar builds on Ejecutar
 * to produce a signed copy of a document. FirmaVerificada checks the XML signature in such a copy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Xunit;

namespace FacturacionDian.Tests
{
    /// <summary>
    /// Runs the program's own command methods, behind the customer catalogue: args[2] is already
    /// the payload that Main would hand on.
    /// </summary>
    public class Consola
    {
        public const string Clave = "clave-prueba";
        /// <summary>
        /// Assembly.Load throws if the program's assembly cannot be found. GetType returns null for
        /// a missing type, which only fails later, inside Ejecutar.
        /// </summary>
        private static readonly Type Programa = Assembly.Load("FacturacionDIANConsole").GetType("FacturacionDian.Program");

        public string Carpeta { get; } = Directory.CreateTempSubdirectory("facturacion-").FullName;
        public string Certificado { get; }
        public string Factura { get; } = Path.Combine(AppContext.BaseDirectory, "factura.xml");

        public Consola()
        {
            using (var rsa = RSA.Create(2048))
            {
                var solicitud = new CertificateRequest("CN=Emisor de Pruebas", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                // Validity starts a day in the past, so the certificate is already valid when the
                // tests run. The PKCS#12 export keeps the private key under Clave, and the firmar
                // command needs both.
                using (var certificado = solicitud.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
                    File.WriteAllBytes(Certificado = Ruta("certificado.p12"), certificado.Export(X509ContentType.Pkcs12, Clave));
            }
        }

        public string Ruta(string nombre) => Path.Combine(Carpeta, nombre);

        /// <summary>
        /// Calls the command's method with these args; returns the result file's lines.
        /// </summary>
        public string[] Ejecutar(string metodo, string resultado, params string[] args)
        {
            // Any exception thrown by the command comes out wrapped in TargetInvocationException.
            // A misspelt method name makes GetMethod return null, and the call then throws
            // NullReferenceException.
            Programa.GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            return File.ReadAllLines(resultado);
        }

        public string Firmar(string tipo, string xml)
        {
            var firmado = Ruta(tipo + ".firmado.xml");
            // The result path goes twice: once as the file Ejecutar reads, and once as the
            // command's last argument, where the command writes its outcome.
            Assert.Equal("EXITO", Ejecutar("firmar", Ruta("firma.txt"), "firmar", Certificado, Clave, tipo, xml, firmado, Ruta("firma.txt"))[0]);
            return firmado;
        }

        public string Escribir(string nombre, string texto)
        {
            File.WriteAllText(Ruta(nombre), texto);
            return Ruta(nombre);
        }

        public static XmlElement FirmaVerificada(string ruta)
        {
            var documento = new XmlDocument() { PreserveWhitespace = true };
            documento.Load(ruta);
            // Only the first ds:Signature is checked. If there is none, the indexer gives null and
            // LoadXml throws.
            var firma = (XmlElement)documento.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            var verificador = new SignedXml(documento);
            verificador.LoadXml(firma);
            Assert.True(verificador.CheckSignature());
            return firma;
        }
    }
}
