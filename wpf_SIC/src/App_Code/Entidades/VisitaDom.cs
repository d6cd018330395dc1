using System;

namespace wpf_SIC.App_Code.Entidades
{
    /// <summary>
    /// Home-visit record that adds visit dates, result and notes to the patient fields it inherits.
    /// </summary>
    class VisitaDom : Paciente
    {
        public VisitaDom()
        {

        }

        #region propiedades

        public int cveVisita { get; set; }

        public DateTime fecVisita { get; set; }

        public int resultadovisita { get; set; }

        public DateTime fecproxcita { get; set; }

        public string observaciones { get; set; }

        public DateTime fecCaptura { get; set; }

        public DateTime fecSincronizacion { get; set; }

        #endregion propiedades


        /// <summary>
        /// One shared instance per process; there is no locking, so two threads calling getInstance
        /// at the same moment can each create an object.
        /// </summary>
        private static VisitaDom instancia = null;

        #region "metodosEstaticos"

        /// <summary>
        /// Método que crea una única instancia de la clase VisitaDom.
        /// </summary>
        /// <returns></returns>
        public static VisitaDom getInstance()
        {
            if (instancia == null)
            {
                // The assignment also returns the new object, so the first call stores and returns
                // the same instance.
                return instancia = new VisitaDom();
            }
            return instancia;
        }

        /// <summary>
        /// Este método actualiza la instancia del objeto a null.
        /// </summary>
        /// <returns></returns>
        public static VisitaDom reset()
        {
            // Always returns null; the next getInstance call builds a new, empty VisitaDom.
            instancia = null;
            return instancia;
        }
        #endregion metodosEstaticos
    }
}
