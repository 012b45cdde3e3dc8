using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using eFacturacionColombia_V2.Firma;
using eFacturacionColombia_V2.ServiciosWeb;
using eFacturacionColombia_V2.ServiciosWeb.DianServices;
using eFacturacionColombia_V2.Tipos;
using eFacturacionColombia_V2.Tipos.Standard;
using eFacturacionColombia_V2.Documentos;
using eFacturacionColombia_V2.Util;

namespace FacturacionDian
{
    /// <summary>
    /// Every operation builds a new ClienteServicioDian and reloads the certificate from disk on
    /// each call, so nothing is cached between calls.
    /// </summary>
    static class ProcesosHelper
    {
        /// <summary>
        /// Firmar el XML con un certificado.
        /// </summary>
        /// <param name="rutaCertificado">Ruta del certificado</param>
        /// <param name="claveCertificado">Clave del certificado</param>
        /// <param name="tipoDocumento">Tipo de documento: factura, nota_credito, nota_debito, documento_soporte, nomina_individual, ajuste_nomina o contenedor</param>
        /// <param name="numExtension">Número de extension a aplicar (2 - default para facturación y documento soporte, 1 - default para nómina)</param>
        /// <param name="rutaXml">Ruta del documento</param>
        /// <returns>Documento XML firmado</returns>
        public static byte[] Firmar(string rutaCertificado, string claveCertificado, string tipoDocumento, int? numExtension, string rutaXml)
        {
            // Validamos que el documento a firmar, sea de un tipo de documento válido
            if (tipoDocumento != "factura" 
                && tipoDocumento != "nota_credito" 
                && tipoDocumento != "nota_debito" 
                && tipoDocumento != "documento_soporte"
                && tipoDocumento != "nomina_individual"
                && tipoDocumento != "ajuste_nomina" 
                && tipoDocumento != "contenedor")
            {
                // The type is checked before the certificate and XML are read, so an unsupported
                // type fails without touching either file.
                throw new ArgumentException("Tipo de documento no soportado.");
            }

            // Instanciamos la firma electrónica
            FirmaElectronica firma = new FirmaElectronica()
            {
                RolFirmante = RolFirmante.Emisor,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };

            // Leemos el XML
            var xmlBytes = File.ReadAllBytes(rutaXml);

            // Leemos la fecha de firma
            var fechaFirma = DateTime.Now;

            // Firmamos el documento
            byte[] xmlFirmado = null;
            // Invoices, credit notes, debit notes and support documents default to extension 2.
            // Payroll documents and containers default to extension 1. An explicit numExtension
            // overrides both defaults.
            switch (tipoDocumento)
            {
                case "factura":
                    xmlFirmado = firma.FirmarFactura(xmlBytes, fechaFirma, numExtension ?? 2);
                    break;
                case "nota_credito":
                    xmlFirmado = firma.FirmarNotaCredito(xmlBytes, fechaFirma, numExtension ?? 2);
                    break;
                case "nota_debito":
                    xmlFirmado = firma.FirmarNotaDebito(xmlBytes, fechaFirma, numExtension ?? 2);
                    break;
                case "documento_soporte":
                    xmlFirmado = firma.FirmarDocumentoSoporte(xmlBytes, fechaFirma, numExtension ?? 2);
                    break;
                case "nomina_individual":
                    xmlFirmado = firma.FirmarNominaIndividual(xmlBytes, fechaFirma, numExtension ?? 1);
                    break;
                case "ajuste_nomina":
                    xmlFirmado = firma.FirmarAjusteNominaIndividual(xmlBytes, fechaFirma, numExtension ?? 1);
                    break;
                case "contenedor":
                    xmlFirmado = firma.FirmarContenedor(xmlBytes, fechaFirma, numExtension ?? 1);
                    break;
            }

            // Entregamos respuesta
            return xmlFirmado;
        }

        /// <summary>
        /// Envía un documento a set de pruebas de la DIAN.
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <param name="rutaXmlFirmado">Ruta del documento firmado.</param>
        /// <param name="idSetPruebas">Identificador del set de pruebas</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static UploadDocumentResponse EmitirSetPruebas(string rutaCertificado, string claveCertificado, string rutaXmlFirmado, string idSetPruebas)
        {
            // The test set uses the test environment and sends a list holding exactly one
            // document, the signed XML read from disk.
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRUEBAS,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };
            byte[] xml = File.ReadAllBytes(rutaXmlFirmado);
            List<byte[]> documentos = new List<byte[]>();
            documentos.Add(xml);
            return cliente.EnviarSetPruebas(documentos, idSetPruebas);
        }

        /// <summary>
        /// Envía un documento a habilitación de la DIAN.
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <param name="rutaXmlFirmado">Ruta del documento firmado.</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static DianResponse EmitirHabilitacion(string rutaCertificado, string claveCertificado, string rutaXmlFirmado)
        {
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRUEBAS,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };
            byte[] xml = File.ReadAllBytes(rutaXmlFirmado);
            return cliente.EnviarDocumento(xml);
        }

        /// <summary>
        /// Envía un documento a producción de la DIAN.
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <param name="rutaXmlFirmado">Ruta del documento firmado.</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static DianResponse EmitirProduccion(string rutaCertificado, string claveCertificado, string rutaXmlFirmado)
        {
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRODUCCION,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };
            byte[] xml = File.ReadAllBytes(rutaXmlFirmado);
            return cliente.EnviarDocumento(xml);
        }

        /// <summary>
        /// Consulta el estado de un documento en la DIAN (habilitación).
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <param name="uuid">uuid a consultar.</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static DianResponse ConsultarHabilitacion(string rutaCertificado, string claveCertificado, string uuid)
        {
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRUEBAS,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };

            var response = cliente.ConsultarDocumento(uuid);

            // On a not-found status the lookup is retried with ConsultarDocumentos and its first
            // entry is used. If that call throws or returns no entries, the exception is discarded
            // and the first response is returned unchanged.
            if (response.StatusCode == RespuestaDian.XML_NO_ENCONTRADO || response.StatusCode == RespuestaDian.NSU_NO_ENCONTRADO || response.StatusCode == RespuestaDian.XML_NO_ENCONTRADO)
            {
                try
                {
                    response = cliente.ConsultarDocumentos(uuid)[0];
                } catch { }
            }

            return response;
        }

        /// <summary>
        /// Consulta el estado de un documento en la DIAN (producción).
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <param name="uuid">uuid a consultar.</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static DianResponse ConsultarProduccion(string rutaCertificado, string claveCertificado, string uuid)
        {
            // The production lookup has no fallback query. A not-found status is returned as is.
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRODUCCION,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };

            return cliente.ConsultarDocumento(uuid);
        }


        /// <summary>
        /// Consulta el rango de numeraciones autorizados por la DIAN.
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <param name="nit">NIT a consultar.</param>
        /// <param name="identificadorSoftware">ID del software de facturación electrónica aprovisionado por la DIAN.</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static NumberRangeResponseList ConsultarRangos(string rutaCertificado, string claveCertificado, string nit, string identificadorSoftware)
        {
            // The numbering-range query always goes to the production environment. The third
            // argument is passed as null.
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRODUCCION,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };

            return cliente.ObtenerRangosNumeracion(nit, identificadorSoftware, null);
        }

        /// <summary>
        /// Genera un documento Attached Document.
        /// </summary>
        /// <param name="tipoDocumento">Tipo de documento: factura, nota_credito o nota_debito.</param>
        /// <param name="rutaDocumentoXml">Ruta del documento firmado digitalmente.</param>
        /// <param name="rutaApplicationResponse">Ruta del Application Response recibido de la DIAN.</param>
        /// <returns>Documento Attached Document sin formato</returns>
        public static string GenerarAttachedDocument(string tipoDocumento, string rutaDocumentoXml, string rutaApplicationResponse)
        {
            // Leemos los documentos
            var documentoBytes = File.ReadAllBytes(rutaDocumentoXml);
            var applicationBytes = File.ReadAllBytes(rutaApplicationResponse);

            // Deserializamos el ApplicationResponse
            var applicationResponse = ApplicationResponseType.DeserializeXmlString(Encoding.UTF8.GetString(applicationBytes));

            // The container environment follows the ApplicationResponse, not any caller parameter.
            // Any ProfileExecutionID other than the production code is treated as the test
            // environment.
            AmbienteDestino ambiente = applicationResponse.ProfileExecutionID.Value == AmbienteDestino.PRODUCCION.Codigo
                ? AmbienteDestino.PRODUCCION 
                : AmbienteDestino.PRUEBAS;

            // Instanciamos las variables necesarias
            ReferenciaDocumento referenciaDocumento = null;
            Emisor emisor = null;
            Adquiriente adquiriente = null;

            // Incializamos el generador del Attached Document
            GeneradorContenedor contenedorAD = new GeneradorContenedor(ambiente);

            // Only factura, nota_credito and nota_debito are accepted here. Any other type throws
            // before the container is filled.
            switch (tipoDocumento)
            {
                case "factura":
                    // The issue date and time are read from the XML. IssueTime is cut at the first
                    // '-', which drops the UTC offset before parsing. For example,
                    // "10:15:00-05:00" becomes "10:15:00". DateTime.Parse then reads the result
                    // under the current culture, with no zone attached.
                    InvoiceType factura = InvoiceType.DeserializeXmlString(Encoding.UTF8.GetString(documentoBytes));

                    // For invoices the document type code is copied from InvoiceTypeCode. For
                    // notes, a fixed TipoDocumento constant is used instead.
                    referenciaDocumento = new ReferenciaDocumento()
                    {
                        Numero = factura.ID.Value,
                        Cufe = factura.UUID.Value,
                        AlgoritmoCufe = new AlgoritmoSeguridadUUID()
                        {
                            Codigo = factura.UUID.schemeName
                        },
                        Fecha = DateTime.Parse(factura.IssueDate.Value.ToString() + " " + factura.IssueTime.Value.Split(new string[] { "-" }, StringSplitOptions.None)[0]),
                        TipoDocumento = new TipoDocumento()
                        {
                            Codigo = factura.InvoiceTypeCode.Value
                        }
                    };

                    // Generamos la información del emisor
                    // NOTA: Por defecto se toma el Tax Level Code y Tax Scheme como la lista para el régimen y la responsabilidad fiscal respectivamente.
                    emisor = new Emisor()
                    {
                        Nit = factura.AccountingSupplierParty.Party.PartyTaxScheme[0].CompanyID.Value,
                        Nombre = factura.AccountingSupplierParty.Party.PartyTaxScheme[0].RegistrationName.Value,
                        // Generación con código constante extraído de PartyTaxScheme
                        RegimenFiscal = new RegimenFiscal()
                        {
                            Codigo = factura.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxLevelCode.listName
                        },
                        ResponsabilidadFiscal = new ResponsabilidadFiscal()
                        {
                            Codigo = factura.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxLevelCode.Value
                        },
                        ResponsabilidadTributaria = new ResponsabilidadTributaria()
                        {
                            Codigo = factura.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxScheme.ID.Value,
                            Nombre = factura.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxScheme.Name.Value
                        }
                    };

                    // Generamos la información del adquiriente
                    // NOTA: Por defecto se toma el Tax Level Code y Tax Scheme como la lista para el régimen y la responsabilidad fiscal respectivamente.
                    adquiriente = new Adquiriente()
                    {
                        TipoIdentificacion = new TipoIdentificacion()
                        {
                            Codigo = factura.AccountingCustomerParty[0].Party.PartyTaxScheme[0].CompanyID.schemeName
                        },
                        Identificacion = factura.AccountingCustomerParty[0].Party.PartyTaxScheme[0].CompanyID.Value,
                        RegimenFiscal = new RegimenFiscal()
                        {
                            Codigo = factura.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxLevelCode.listName
                        },
                        ResponsabilidadFiscal = new ResponsabilidadFiscal()
                        {
                            Codigo = factura.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxLevelCode.Value
                        },
                        ResponsabilidadTributaria = new ResponsabilidadTributaria()
                        {
                            Codigo = factura.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxScheme.ID.Value,
                            Nombre = factura.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxScheme.Name.Value
                        }
                    };

                    break;

                case "nota_credito":

                    // The issuer and acquirer fields are taken only from the first PartyTaxScheme
                    // entry, and the acquirer only from the first AccountingCustomerParty. A
                    // missing entry or element throws a NullReferenceException or an index
                    // exception.
                    CreditNoteType notaCredito = CreditNoteType.DeserializeXmlString(Encoding.UTF8.GetString(documentoBytes));

                    referenciaDocumento = new ReferenciaDocumento()
                    {
                        Numero = notaCredito.ID.Value,
                        Cufe = notaCredito.UUID.Value,
                        AlgoritmoCufe = new AlgoritmoSeguridadUUID()
                        {
                            Codigo = notaCredito.UUID.schemeName
                        },
                        Fecha = DateTime.Parse(notaCredito.IssueDate.Value.ToString() + " " + notaCredito.IssueTime.Value.Split(new string[] { "-" }, StringSplitOptions.None)[0]),
                        TipoDocumento = TipoDocumento.NOTA_CREDITO
                    };

                    // Generamos la información del emisor
                    // NOTA: Por defecto se toma el Tax Level Code y Tax Scheme como la lista para el régimen y la responsabilidad fiscal respectivamente.
                    emisor = new Emisor()
                    {
                        Nit = notaCredito.AccountingSupplierParty.Party.PartyTaxScheme[0].CompanyID.Value,
                        Nombre = notaCredito.AccountingSupplierParty.Party.PartyTaxScheme[0].RegistrationName.Value,
                        // Generación con código constante extraído de PartyTaxScheme
                        RegimenFiscal = new RegimenFiscal()
                        {
                            Codigo = notaCredito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxLevelCode.listName
                        },
                        ResponsabilidadFiscal = new ResponsabilidadFiscal()
                        {
                            Codigo = notaCredito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxLevelCode.Value
                        },
                        ResponsabilidadTributaria = new ResponsabilidadTributaria()
                        {
                            Codigo = notaCredito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxScheme.ID.Value,
                            Nombre = notaCredito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxScheme.Name.Value
                        }
                    };

                    // Generamos la información del adquiriente
                    // NOTA: Por defecto se toma el Tax Level Code y Tax Scheme como la lista para el régimen y la responsabilidad fiscal respectivamente.
                    adquiriente = new Adquiriente()
                    {
                        TipoIdentificacion = new TipoIdentificacion()
                        {
                            Codigo = notaCredito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].CompanyID.schemeName
                        },
                        Identificacion = notaCredito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].CompanyID.Value,
                        RegimenFiscal = new RegimenFiscal()
                        {
                            Codigo = notaCredito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxLevelCode.listName
                        },
                        ResponsabilidadFiscal = new ResponsabilidadFiscal()
                        {
                            Codigo = notaCredito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxLevelCode.Value
                        },
                        ResponsabilidadTributaria = new ResponsabilidadTributaria()
                        {
                            Codigo = notaCredito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxScheme.ID.Value,
                            Nombre = notaCredito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxScheme.Name.Value
                        }
                    };
                    break;

                case "nota_debito":

                    DebitNoteType notaDebito = DebitNoteType.DeserializeXmlString(Encoding.UTF8.GetString(documentoBytes));

                    referenciaDocumento = new ReferenciaDocumento()
                    {
                        Numero = notaDebito.ID.Value,
                        Cufe = notaDebito.UUID.Value,
                        AlgoritmoCufe = new AlgoritmoSeguridadUUID()
                        {
                            Codigo = notaDebito.UUID.schemeName
                        },
                        Fecha = DateTime.Parse(notaDebito.IssueDate.Value.ToString() + " " + notaDebito.IssueTime.Value.Split(new string[] { "-" }, StringSplitOptions.None)[0]),
                        TipoDocumento = TipoDocumento.NOTA_DEBITO
                    };

                    // Generamos la información del emisor
                    // NOTA: Por defecto se toma el Tax Level Code y Tax Scheme como la lista para el régimen y la responsabilidad fiscal respectivamente.
                    emisor = new Emisor()
                    {
                        Nit = notaDebito.AccountingSupplierParty.Party.PartyTaxScheme[0].CompanyID.Value,
                        Nombre = notaDebito.AccountingSupplierParty.Party.PartyTaxScheme[0].RegistrationName.Value,
                        // Generación con código constante extraído de PartyTaxScheme
                        RegimenFiscal = new RegimenFiscal()
                        {
                            Codigo = notaDebito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxLevelCode.listName
                        },
                        ResponsabilidadFiscal = new ResponsabilidadFiscal()
                        {
                            Codigo = notaDebito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxLevelCode.Value
                        },
                        ResponsabilidadTributaria = new ResponsabilidadTributaria()
                        {
                            Codigo = notaDebito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxScheme.ID.Value,
                            Nombre = notaDebito.AccountingSupplierParty.Party.PartyTaxScheme[0].TaxScheme.Name.Value
                        }
                    };

                    // Generamos la información del adquiriente
                    // NOTA: Por defecto se toma el Tax Level Code y Tax Scheme como la lista para el régimen y la responsabilidad fiscal respectivamente.
                    adquiriente = new Adquiriente()
                    {
                        TipoIdentificacion = new TipoIdentificacion()
                        {
                            Codigo = notaDebito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].CompanyID.schemeName
                        },
                        Identificacion = notaDebito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].CompanyID.Value,
                        RegimenFiscal = new RegimenFiscal()
                        {
                            Codigo = notaDebito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxLevelCode.listName
                        },
                        ResponsabilidadFiscal = new ResponsabilidadFiscal()
                        {
                            Codigo = notaDebito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxLevelCode.Value
                        },
                        ResponsabilidadTributaria = new ResponsabilidadTributaria()
                        {
                            Codigo = notaDebito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxScheme.ID.Value,
                            Nombre = notaDebito.AccountingCustomerParty[0].Party.PartyTaxScheme[0].TaxScheme.Name.Value
                        }
                    };
                    break;


                default:
                    throw new Exception("Tipo de documento inesperado: " + tipoDocumento);
            }

            // The issuer, acquirer, document and response are all added to the generator before
            // Obtener builds the container.
            contenedorAD.ConEmisor(emisor);

            contenedorAD.ConAdquiriente(adquiriente);

            contenedorAD.ConDocumento(documentoBytes, referenciaDocumento);

            // Adicionamos el response code y la fecha de registro desde el AppResponse
            var responseCode = applicationResponse.DocumentResponse[0].Response.ResponseCode.Value;
            // Like the document date, the receipt date drops the offset after '-' in IssueTime.
            // The response code comes only from the first DocumentResponse.
            var fechaRecibido = DateTime.Parse(applicationResponse.IssueDate.Value.ToString() + " " + applicationResponse.IssueTime.Value.Split(new string[] { "-" }, StringSplitOptions.None)[0]);

            // The raw ApplicationResponse bytes are embedded as read from disk, not the
            // deserialized object.
            contenedorAD.ConRespuesta(applicationBytes, responseCode, fechaRecibido);

            // Construimos el Attached Document
            var attachedDocument = contenedorAD.Obtener();

            // Retornamos el XML del Attached Document
            var xmlAttachedDocument = attachedDocument.SerializeXmlDocument();
            // The second argument is passed as false, which matches the summary's description of
            // output without formatting.
            return XmlDocumentExtensions.ToXmlString(xmlAttachedDocument, false);
        }

        /// <summary>
        /// Descarga emails de la DIAN.
        /// </summary>
        /// <param name="rutaCertificado">Ruta del archivo del certificado de seguridad.</param>
        /// <param name="claveCertificado">Clave para consumir el certificado de seguridad.</param>
        /// <returns>Respuesta de la DIAN</returns>
        public static ExchangeEmailResponse DescargarEmails(string rutaCertificado, string claveCertificado)
        {
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRODUCCION,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };

            // The emails are fetched through the underlying service client in production, not
            // through a ClienteServicioDian helper method.
            var clienteServicio = cliente.ObtenerClienteServicio();
            return clienteServicio.GetExchangeEmails();
        }


        /// <summary>
        /// Payroll uses EnviarNomina rather than EnviarDocumento. This variant targets the test
        /// environment.
        /// </summary>
        public static DianResponse EnviarNominaHabilitacion(string rutaCertificado, string claveCertificado, string rutaXmlFirmado)
        {
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRUEBAS,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };
            byte[] xml = File.ReadAllBytes(rutaXmlFirmado);

            return cliente.EnviarNomina(xml);
        }


        public static DianResponse EnviarNominaProduccion(string rutaCertificado, string claveCertificado, string rutaXmlFirmado)
        {
            ClienteServicioDian cliente = new ClienteServicioDian()
            {
                Ambiente = AmbienteServicio.PRODUCCION,
                Certificado = getCertificate(rutaCertificado, claveCertificado)
            };
            byte[] xml = File.ReadAllBytes(rutaXmlFirmado);

            return cliente.EnviarNomina(xml);
        }


        /// <summary>
        /// The path and password go straight to X509Certificate2. A wrong password or an unreadable
        /// file throws a CryptographicException, which this method does not catch.
        /// </summary>
        private static X509Certificate2 getCertificate(string ruta, string clave)
        {
            return new X509Certificate2(ruta, clave);
        }
    }
}
