using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Información general sobre un ensamblado se controla mediante el siguiente
// conjunto de atributos. Cambie estos atributos para modificar la información
// asociada con un ensamblado.
[assembly: AssemblyTitle("FacturacionDIANConsole")]
[assembly: AssemblyDescription("draneRel SAS - Consola y Biblioteca FNE DIAN")]
[assembly: AssemblyConfiguration("Producción")]
[assembly: AssemblyCompany("draneRel SAS")]
[assembly: AssemblyProduct("FacturacionDIANConsole")]
[assembly: AssemblyCopyright("Copyright ©  2021")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Si establece ComVisible en false, los tipos de este ensamblado no estarán visibles
// para los componentes COM. Si necesita obtener acceso a un tipo en este ensamblado desde
// COM, establezca el atributo ComVisible en true en este tipo.
[assembly: ComVisible(false)]

// El siguiente GUID sirve como identificador de la biblioteca de tipos si este proyecto se expone a COM.
[assembly: Guid("af4e378e-77fa-4ccd-9388-27385d44f60f")]

// La información de versión de un ensamblado consta de los cuatro valores siguientes:
//
//      Versión principal
//      Versión secundaria
//      Número de compilación
//      Revisión
//
[assembly: AssemblyVersion("3.2021.11.25")]
[assembly: AssemblyFileVersion("3.2021.11.25")]
