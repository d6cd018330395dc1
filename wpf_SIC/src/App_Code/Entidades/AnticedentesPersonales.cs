/*
 * Keeps a patient's personal-history entries as a list of padecimiento records, each holding only
 * an integer key. The list sits behind one shared static instance: getInstance creates it on the
 * first call and returns that same object afterwards, and reset drops it so the next getInstance
 * starts with an empty list.
 */
using System.Collections.Generic;

namespace wpf_SIC.App_Code.Entidades
{
    public class AntecedentesPersonales
    {

        private static AntecedentesPersonales instancia = null;

        public List<padecimiento> lAntPersonales = new List<padecimiento>();

    public AntecedentesPersonales()
    {
        }

    public List<padecimiento> LAntPersonales
    {
     get
     {
         return lAntPersonales;
     }
     set
     {
         lAntPersonales = value;
     }
    }
        
        
        public static AntecedentesPersonales getInstance()
        {
            if (instancia == null)
            {
                instancia = new AntecedentesPersonales();
                return instancia;
            }
            else
            {
                return instancia;
            }
        }


        public static AntecedentesPersonales reset()
        {
            instancia = null;
            return instancia;
        }
    }
    public class padecimiento
    {
        public int cveAntecedente
        {
            get;
            set;
        }
    }
}
