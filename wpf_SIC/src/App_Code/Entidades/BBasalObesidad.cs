/*
 * Holds baseline measurements peso, imc and cc, plus capture, update and sync dates, on top of
 * Basal. One static instance is created lazily by getInstance and shared until reset discards it.
 */
using System;

namespace wpf_SIC.App_Code.Entidades
{
    class BBasalObesidad : Basal
    {
        private static BBasalObesidad instancia;

        public BBasalObesidad()
        {
        }

        public double peso { get; set; }
        public double imc { get; set; }
        public double cc { get; set; }
        public DateTime fecCaptura { get; set; }
        public DateTime fecActualizacion { get; set; }
        public DateTime fecSincronizacion { get; set; }

        public static BBasalObesidad getInstance()
        {
            if (instancia == null)
                return instancia = new BBasalObesidad();

            return instancia;
        }

        /// <summary>
        /// Always returns null, so callers must call getInstance afterwards to get a new record
        /// with default values.
        /// </summary>
        public static BBasalObesidad reset()
        {
            instancia = null;
            return instancia;
        }
    }
}
