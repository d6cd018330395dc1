/*
 * One reply item naming a patient and a cita by cvePaciente and cveCita, with an integer accion
 * code; all three are always serialized.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Runtime.Serialization;

    [DataContract]
    public class entInfCompCita
    {
        public entInfCompCita()
        {
        }

        [DataMember]
        public string cvePaciente { get; set; }

        [DataMember]
        public int cveCita { get; set; }

        [DataMember]
        public int accion { get; set; }
    }
}
