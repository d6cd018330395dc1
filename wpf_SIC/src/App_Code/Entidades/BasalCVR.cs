/*
 * Holds baseline dyslipidemia data for a patient. Basal carries the intake date, diagnosis and
 * evolution years, and integer codes for detection and treatment. BBasalDislipidemia adds the four
 * lipid values plus capture, update and sync timestamps. BBasalDislipidemia is kept as one static
 * instance that getInstance creates lazily and reset discards, so every caller between resets
 * edits the same object.
 */
using System;
using wpf_SIC.App_Code.Cifrado;


namespace wpf_SIC.App_Code.Entidades
{
    class Basal
    {
        public Basal(){

        }
        public DateTime fecIngreso
        {
            get;

            set;

        }
        public int anioDx
        {
            get;

            set;

        }
        public int aniosEvol
        {
            get;

            set;

        }
        public int tipoDeteccion
        {
            get;

            set;

        }
        public int trataFarma
        {
            get;

            set;

        }
        public int trataNoFarma
        {
            get;

            set;

        }

    }
    
    class BBasalDislipidemia : Basal
    {

        /// <summary>
        /// Shared by all callers; it is null until the first getInstance call and null again after
        /// reset.
        /// </summary>
        private static BBasalDislipidemia instancia = null;

        public int colesterolTotal
        {
            get;

            set;

        }
        public int colesterolLDL
        {
            get;

            set;

        }
        public int colesterolHDL
        {
            get;

            set;

        }
        public int trigliceridos
        {
            get;

            set;

        }
        public DateTime fecCaptura
        {
            get;

            set;

        }
        public DateTime fecActualizacion
        {
            get;

            set;

        }
        public DateTime fecSincronizacion
        {
            get;

            set;

        }

        public static BBasalDislipidemia getInstance()
        {
            if (instancia == null)
            {
                instancia = new BBasalDislipidemia();
                return instancia;
            }
            else
            {
                return instancia;
            }
        }

        public static BBasalDislipidemia reset()
        {
            // The next getInstance call builds a fresh object, with ints at zero and dates at
            // DateTime.MinValue.
            instancia = null;
            return instancia;
        }
    }
}
