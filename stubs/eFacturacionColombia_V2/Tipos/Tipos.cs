// Stand-in for eFacturacionColombia_V2.Tipos, a third-party library that no registry serves:
// only the code lists that FacturacionDian uses, written from its callers.
namespace eFacturacionColombia_V2.Tipos
{
    /// <summary>
    /// Valor de una lista de códigos de la DIAN.
    /// </summary>
    public class TipoCodigo
    {
        public string Codigo { get; set; }
    }

    public class AmbienteDestino : TipoCodigo
    {
        public static readonly AmbienteDestino PRODUCCION = new AmbienteDestino() { Codigo = "1" };
        public static readonly AmbienteDestino PRUEBAS = new AmbienteDestino() { Codigo = "2" };
    }

    public class TipoDocumento : TipoCodigo
    {
        public static readonly TipoDocumento NOTA_CREDITO = new TipoDocumento() { Codigo = "91" };
        public static readonly TipoDocumento NOTA_DEBITO = new TipoDocumento() { Codigo = "92" };
    }

    public class AlgoritmoSeguridadUUID : TipoCodigo { }

    public class RegimenFiscal : TipoCodigo { }

    public class ResponsabilidadFiscal : TipoCodigo { }

    public class TipoIdentificacion : TipoCodigo { }

    public class ResponsabilidadTributaria : TipoCodigo
    {
        public string Nombre { get; set; }
    }
}
