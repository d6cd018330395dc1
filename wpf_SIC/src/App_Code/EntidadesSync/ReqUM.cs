/*
 * Shapes the JSON exchanged when syncing medical units. ReqUM wraps a list of clues/accion pairs
 * that procesaMetodoRegistraUM sends and reads back. ReqUnidadesMedicas and ResunidadesMedicas
 * carry a date string and the full unit records.
 */
using System.Collections.Generic;

namespace wpf_SIC.App_Code.EntidadesSync
{
    public class ReqUM
    {
        public List<syncUM> AUnidadMed;
        public ReqUM()
        {

        }
    }
    public class syncUM
    {

        public syncUM()
        {
            this.clues = string.Empty;
        }

        public string clues;
        /// <summary>
        /// In replies, a value equal to VariablesGlobales.datoSatisfactorio marks the unit as
        /// accepted; values of zero or less are ignored by procesaMetodoRegistraUM.
        /// </summary>
        public int accion;
    }
    public class ReqUnidadesMedicas
    {
        public ReqUnidadesMedicas()
        {
            this.fecha = string.Empty;
        }
        public string fecha;
    }
    public class entUnidadMedicaReq
    {
        public int cveInstitucion { get; set; }
        public int cveEntidad { get; set; }
        public int cveJurisdiccion { get; set; }
        public int cveMunicipio { get; set; }
        public int cveLocalidad { get; set; }
        public int cveUnidadMedica { get; set; }
        public string clues { get; set; }
        public string descripcion { get; set; }
        public int accion { get; set; }
        public string fecha { get; set; }

    }
    public class ResunidadesMedicas
    {
        public ResunidadesMedicas()
        {
            this.fecha = string.Empty;
        }
        public string fecha;
        public List<entUnidadMedicaReq> AUnidadesMedicas;
    }
}
