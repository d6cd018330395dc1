/*
 * Serializable request shapes: reqPacientesConfirmar carries a clues string and a list of
 * ConfirmarPacientesRecibidos entries, each pairing a cvePaciente string with an integer accion.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace wpf_SIC.App_Code.EntidadesSync
{
    [DataContract]
    public class ConfirmarPacientesRecibidos
    {
        public ConfirmarPacientesRecibidos()
        { 
        }
        [DataMember]
        public string cvePaciente { get; set; }
        [DataMember]
        public int accion { get; set; }
    }
    [DataContract]
    public class reqPacientesConfirmar
    {
        [DataMember]
        public List<ConfirmarPacientesRecibidos> APacConfirmar;
        [DataMember]
        public string clues { get; set; }
        public reqPacientesConfirmar()
        {
        }
    }
}
