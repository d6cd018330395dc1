/*
 * Holds the progress of a synchronization run: its key and date, plus totals, sent counts and
 * counts still to download for patients, consultations and visits. getInstance lazily creates one
 * shared static instance, and reset drops it.
 */
using System;

namespace wpf_SIC.App_Code.EntidadesSync
{
    class Sincronizando
    {
        private static Sincronizando syn;

        public Sincronizando()
        {
        }

        public string cveSincronizacion { get; set; }
        public DateTime fecSincronizacion { get; set; }
        public int pacientesTotales { get; set; }
        public int pacientesEnviados { get; set; }
        public int pacientesDescargar { get; set; }
        public int consultasTotales { get; set; }
        public int consultasEnviadas { get; set; }
        public int consultasDescargar { get; set; }
        public int visitasTotales { get; set; }
        public int visitasEnviadas { get; set; }
        public int visitasDescargar { get; set; }

        public static Sincronizando getInstance()
        {
            if (syn == null)
                return syn = new Sincronizando();

            return syn;
        }

        /// <summary>
        /// Always returns null, so the next getInstance call starts with all counters at zero, a
        /// null key and a default date.
        /// </summary>
        public static Sincronizando reset()
        {
            syn = null;
            return syn;
        }
    }
}
