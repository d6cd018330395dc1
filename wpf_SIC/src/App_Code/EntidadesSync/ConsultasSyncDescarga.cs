namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A downloaded consultation: the ConsultasSync fields plus the three detail lists that
    /// InfComplemCita uploads. The lists are DataMember so they are read from the JSON.
    /// </summary>
    [DataContract]
    public class ConsultasSyncDescarga : ConsultasSync
    {
        [DataMember]
        public List<trataFarmaDescarga> ATratFar;

        [DataMember]
        public List<trataNoFarmaDescarga> ATratNoFar;

        [DataMember]
        public List<complicacioneSyncDescarga> AComplic;
    }

    public class trataFarmaDescarga : trataFarma
    {
    }

    public class trataNoFarmaDescarga : trataNoFarma
    {
    }

    public class complicacioneSyncDescarga : complicacioneSync
    {
    }

    /// <summary>
    /// Envelope for a list of downloaded consultations. The JSON key is the field name AConsulta.
    /// </summary>
    public class ReqConsultasDescarga
    {
        public List<ConsultasSyncDescarga> AConsulta;
    }
}
