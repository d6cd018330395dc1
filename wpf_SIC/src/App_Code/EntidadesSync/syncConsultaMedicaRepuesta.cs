/*
 * Data contracts for serialization: reqConsultasConfirmar carries clues plus a list of
 * ConfirmarConsultasRecibidas entries, each with cvePaciente, cveCita, hashConsulta and an integer
 * accion.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace wpf_SIC.App_Code.EntidadesSync
{
    [DataContract]
    public class ConfirmarConsultasRecibidas
    {
        [DataMember]
        public string cvePaciente { get; set; }

        [DataMember]
        public int cveCita { get; set; }

        [DataMember]
        public string hashConsulta { get; set; }

        [DataMember]
        public int accion { get; set; }
    }

    [DataContract]
    public class reqConsultasConfirmar
    {
        [DataMember]
        public string clues { get; set; }

        /// <summary>
        /// A field rather than a property; DataMember still includes it in serialization.
        /// </summary>
        [DataMember]
        public List<ConfirmarConsultasRecibidas> AConConfirmar;
    }
}
