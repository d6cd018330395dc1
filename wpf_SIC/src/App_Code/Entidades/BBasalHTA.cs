/*
 * Holds one shared pair of systolic and diastolic values with capture, update and sync dates;
 * getInstance creates it on first use and reset drops it, so the next call builds a fresh one.
 */
using System;

namespace wpf_SIC.App_Code.Entidades
{
    class BBasalHTA : Basal
    {
        private static BBasalHTA instancia = null;
        public BBasalHTA() { }

        public int sistolica { get; set; }
        public int diastolica { get; set; }

        public DateTime fecCaptura { get; set; }

        public DateTime fecActualizacion { get; set; }

        public DateTime fecSincronizacion { get; set; }
        public static BBasalHTA getInstance()
        {
            if (instancia == null)
                return instancia = new BBasalHTA();
            return instancia;
        }

        /// <summary>
        /// Always returns null after clearing the shared instance.
        /// </summary>
        public static BBasalHTA reset()
        {
            instancia = null;
            return instancia;
        }
    }
}
