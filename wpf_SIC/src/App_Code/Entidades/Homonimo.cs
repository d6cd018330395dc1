/*
 * Holds two data shapes. Homonimo is a lazily created shared set of three boolean flags that is
 * cleared with reset. Busqueda is a plain object with one row of patient search data, all stored
 * as text.
 */
using System;

namespace wpf_SIC.App_Code.Entidades
{
    class Homonimo
    {
        private static Homonimo instancia;

        public Homonimo() { }

        public Boolean selecciono { get; set; }

        public Boolean vieneDeBoton { get; set; }

        public Boolean generaNuevoPaciente { get; set; }

        public static Homonimo getInstance()
        {
            // The instance is built on the first call only, and later calls return that same
            // object until reset sets it back to null.
            if (instancia == null) return instancia = new Homonimo();
            return instancia;
        }

        public static Homonimo reset()
        {
            // Clearing the shared instance also returns every flag to false, because a new object
            // is built on the next getInstance.
            instancia = null;
            return instancia;
        }
    }

    /// <summary>
    /// Birth date, age and expediente are all kept as strings, so nothing here parses or checks
    /// their format.
    /// </summary>
    class Busqueda
    {
        public Busqueda() { }

        public String cvePaciente
        {
            get;set;
        }

        public String nombre
        {
            get; set;
        }

        public String paterno
        {
            get; set;
        }

        public String materno
        {
            get; set;
        }

        public String fecNacimiento
        {
            get; set;
        }

        public String edad
        {
            get; set;
        }

        public String expediente
        {
            get; set;
        }

        public String estatusSis
        {
            get; set;
        }
    }
}
