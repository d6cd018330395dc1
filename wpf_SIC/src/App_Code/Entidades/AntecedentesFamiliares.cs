/*
 * Keeps one lazily created, shared list of family-member and condition key pairs, reached through
 * getInstance. Calling reset drops that shared object, so the next getInstance call builds a new
 * one with an empty list.
 */
using System.Collections.Generic;
using wpf_SIC.App_Code.Entidades;
using System.Windows.Controls;

namespace wpf_SIC.App_Code.Entidades
{
    public class AntecedentesFamiliares
    {
        private static AntecedentesFamiliares instancia;
        /// <summary>
        /// The field is public and the property returns the same reference, so edits through either
        /// one change the same shared list.
        /// </summary>
        public List<familiaresXpadecimiento> lAntFamiliares = new List<familiaresXpadecimiento>();

        public List<familiaresXpadecimiento> LAntFamiliares
        {
            get { return lAntFamiliares; }
            set { lAntFamiliares = value; }
        }

        public static AntecedentesFamiliares getInstance()
        {
            if (instancia == null) return instancia = new AntecedentesFamiliares();
            return instancia;
        }

        public static AntecedentesFamiliares reset()
        {
            // Returns null rather than a new instance, so callers must call getInstance again
            // before using the data.
            instancia = null;
            return instancia;
        }

    }

    public class familiaresXpadecimiento
    {
        public int cveAntecedente { get; set; }
        public int cveFamiliar { get; set; }
    }
}
