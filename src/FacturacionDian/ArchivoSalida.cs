/*
 * Buffers text lines in memory, then writes them to the file at Ruta or to the console; callers
 * fill Contenido first, then call Guardar or Imprimir.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace FacturacionDian
{
    class ArchivoSalida
    {
        #region Propiedades

        private List<string> _contenido = new List<string>();
        /// <summary>
        /// Returns the list itself, so callers add lines to it directly.
        /// </summary>
        public List<string> Contenido { get { return _contenido; } }

        public string Ruta { get; private set; }

        #endregion

        #region Constructores

        public ArchivoSalida(string ruta)
        {
            Ruta = ruta;
        }

        #endregion


        #region Métodos

        public bool Guardar()
        {
            try
            {
                // Overwrites any existing file; every exception becomes a false result.
                File.WriteAllLines(Ruta, Contenido);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Imprimir()
        {
            foreach (var linea in Contenido)
            {
                Console.WriteLine(linea);
            }
        }

        #endregion
    }
}
