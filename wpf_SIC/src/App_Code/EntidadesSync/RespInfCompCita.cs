/*
 * Carries the reply list of entInfCompCita items; under [DataContract], only the [DataMember]
 * field is serialized.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Collections.Generic;
	using System.Runtime.Serialization;

    [DataContract]
    public class RespInfCompCita
    {
        [DataMember]
        public List<entInfCompCita> AInfComplCita;

        public RespInfCompCita()
        {
        }
    }
}
