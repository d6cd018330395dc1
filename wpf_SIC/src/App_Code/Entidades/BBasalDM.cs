/*
 * Keeps extra DM values (type, glucemia, hbA1c, foot and eye review flags) and capture, update and
 * sync timestamps in one shared instance. getInstance creates it lazily and reset clears it, so
 * every caller sees the same object until a reset.
 */
using System;
using Newtonsoft.Json;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.ClasesAplicacion;

namespace wpf_SIC.App_Code.Entidades
{
    class BBasalDM : Basal
    {
        private static BBasalDM instancia = null;

        //Propiedades exclusivas DM
        public int tipoDM { get; set; }
        public double glucemia { get; set; }
        public double hbA1c { get; set; }
        public int revPies { get; set; }
        public int fondoOjo { get; set; }

        //Datos para bitácora
        public DateTime fecCaptura { get; set; }
        public DateTime fecActualizacion { get; set; }
        public DateTime fecSincronizacion { get; set; }

        public static BBasalDM getInstance()
        {
            if (instancia == null)
            {
                return instancia = new BBasalDM();
            }
            return instancia;
        }

        /// <summary>
        /// Returns null every time; the next getInstance call then builds a new object whose values
        /// are all defaults.
        /// </summary>
        public static BBasalDM reset()
        {
            instancia = null;
            return instancia;
        }
    }
}
