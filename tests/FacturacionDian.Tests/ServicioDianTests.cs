/*
 * Runs the DIAN service commands (emission, queries, payroll submission, range and email
 * downloads) against a local folder named by an environment variable. Each test signs or writes
 * its input through consola, runs a command via Ejecutar and checks the first result line for
 * EXITO or ERROR; some also read the second line as a returned key or message.
 */
using System;
using System.IO;
using Xunit;

namespace FacturacionDian.Tests
{
    /// <summary>
    /// The DIAN stand-in's folder is a process-wide variable, so every test that sets it stays in
    /// this one class.
    /// </summary>
    public class ServicioDianTests
    {
        /// <summary>
        /// The CUFE the emitted sample invoice is expected to carry: the response must contain it,
        /// and habilitacion queries use it as the track id.
        /// </summary>
        private const string Cufe = "5a1f0e7c3b9d2e4f6a8b0c1d3e5f7a9b1c3d5e7f9a1b3c5d7e9f1a3b5c7d9e1f3a5b7c9d1e3f5a7b9c1d3e5f7a9b1c";
        private readonly Consola consola = new Consola();
        private readonly string resultado;

        public ServicioDianTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test and points
            // the variable at that instance's dian path.
            Environment.SetEnvironmentVariable("DIAN_STANDIN_DIR", consola.Ruta("dian"));
            resultado = consola.Ruta("resultado.txt");
        }

        /// <summary>
        /// The method name serves as both Ejecutar's first argument and the command name.
        /// </summary>
        private string[] Consultar(string metodo, string trackId) =>
            consola.Ejecutar(metodo, resultado, metodo, consola.Certificado, Consola.Clave, trackId, resultado);

        [Fact]
        public void EmitirHabilitacionYConsultarPorAmbiente()
        {
            var firmado = consola.Firmar("factura", consola.Factura);
            var respuesta = consola.Ruta("respuesta.xml");

            Assert.Equal("EXITO", consola.Ejecutar("emitirHabilitacion", resultado, "emitir_habilitacion", consola.Certificado, Consola.Clave, firmado, respuesta, resultado)[0]);
            Assert.Contains(Cufe, File.ReadAllText(respuesta));
            Assert.Equal("EXITO", Consultar("consultarHabilitacion", Cufe)[0]);
            // The same CUFE is found in habilitacion but not in production, so queries are kept
            // apart by environment.
            Assert.Equal("ERROR", Consultar("consultarProduccion", Cufe)[0]);
        }

        [Fact]
        public void SetDePruebasSeConsultaPorSuZipKey()
        {
            var firmado = consola.Firmar("factura", consola.Factura);

            var emision = consola.Ejecutar("emitirSetPruebas", resultado, "emitir_set_pruebas", consola.Certificado, Consola.Clave, "set-1", firmado, resultado);

            Assert.Equal("EXITO", emision[0]);
            // The second result line of emitir_set_pruebas is a key that consultarHabilitacion
            // accepts as a track id.
            Assert.Equal("EXITO", Consultar("consultarHabilitacion", emision[1])[0]);
        }

        [Fact]
        public void EnviarNominaHabilitacion()
        {
            // A minimal payroll document with one empty extension slot and a CUNE attribute.
            var nomina = consola.Escribir("nomina.xml",
                "<NominaIndividual xmlns=\"dian:gov:co:facturaelectronica:NominaIndividual\" xmlns:ext=\"urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2\">" +
                "<ext:UBLExtensions><ext:UBLExtension><ext:ExtensionContent/></ext:UBLExtension></ext:UBLExtensions>" +
                "<InformacionGeneral CUNE=\"cune-prueba\"/></NominaIndividual>");
            var firmado = consola.Firmar("nomina_individual", nomina);

            Assert.Equal("EXITO", consola.Ejecutar("enviarNominaHabilitacion", resultado, "enviar_nomina_habilitacion", consola.Certificado, Consola.Clave, firmado, consola.Ruta("respuesta.xml"), resultado)[0]);
        }

        [Fact]
        public void ConsultarRangosDelNitYSoftware()
        {
            Directory.CreateDirectory(consola.Ruta("dian/PRODUCCION"));
            File.WriteAllLines(consola.Ruta("dian/PRODUCCION/rangos.txt"), new[] {
                "900326502;software-1;18760000001;2026-01-01;SETP;990000000;995000000;clave-1;2026-01-01;2027-12-31",
                "800156213;software-1;18760000002;2026-01-01;FE;1;1000;clave-2;2026-01-01;2027-12-31" });

            var rangos = consola.Ejecutar("consultarRangos", resultado, "consultar_rangos", consola.Certificado, Consola.Clave, "900326502", "software-1", resultado);

            // Only the row whose first two fields match NIT 900326502 and software-1 is returned,
            // without those two fields and with the rest joined by a semicolon and space; the
            // 800156213 row is left out.
            Assert.Equal(new[] { "EXITO", "18760000001; 2026-01-01; SETP; 990000000; 995000000; clave-1; 2026-01-01; 2027-12-31" }, rangos);
        }

        [Fact]
        public void DescargarEmails()
        {
            Directory.CreateDirectory(consola.Ruta("dian/PRODUCCION"));
            File.WriteAllText(consola.Ruta("dian/PRODUCCION/emails.csv"), "NIT;Email\n900326502;facturas@ejemplo.co\n");
            var csv = consola.Ruta("emails.csv");

            Assert.Equal("EXITO", consola.Ejecutar("descargarEmails", resultado, "descargar_emails", consola.Certificado, Consola.Clave, csv, resultado)[0]);
            // The downloaded CSV must be a byte-for-byte copy of the one in the PRODUCCION folder.
            Assert.Equal(File.ReadAllBytes(consola.Ruta("dian/PRODUCCION/emails.csv")), File.ReadAllBytes(csv));
        }

        [Fact]
        public void DocumentoSinFirmaAlteradoODeOtraFamiliaDaError()
        {
            var firmado = consola.Firmar("factura", consola.Factura);
            var alterado = consola.Escribir("alterado.xml", File.ReadAllText(firmado).Replace("100.00", "900.00"));
            string[] Emitir(string metodo, string comando, string xml) =>
                consola.Ejecutar(metodo, resultado, comando, consola.Certificado, Consola.Clave, xml, consola.Ruta("respuesta.xml"), resultado);

            foreach (var xml in new[] { consola.Factura, alterado })
            {
                var emision = Emitir("emitirHabilitacion", "emitir_habilitacion", xml);
                Assert.Equal("ERROR", emision[0]);
                // Both the unsigned invoice and the signed one with 100.00 changed to 900.00 fail
                // with a message starting (99).
                Assert.StartsWith("(99)", emision[1]);
            }
            // An intact signed invoice is still refused by the payroll command.
            Assert.Equal("ERROR", Emitir("enviarNominaHabilitacion", "enviar_nomina_habilitacion", firmado)[0]);
        }
    }
}
