/*
 * Extends Basal with capture, update and sync timestamps, kept as one lazily created shared
 * instance: getInstance builds it on first call and reset clears it so the next call starts fresh.
 */
namespace wpf_SIC.App_Code.Entidades
{
    using System;

    internal class BBasalSM : Basal
    {
        private static BBasalSM instancia;

        public BBasalSM() { }

        public DateTime fecCaptura { get; set; }
        public DateTime fecActualizacion { get; set; }
        public DateTime fecSincronizacion { get; set; }

        public new static BBasalSM getInstance()
        {

            if (instancia == null)
            {
                return instancia = new BBasalSM();
            }
            return instancia;
        }

        public new static BBasalSM reset()
        {
            instancia = null;
            return instancia;
        }
    }
}
