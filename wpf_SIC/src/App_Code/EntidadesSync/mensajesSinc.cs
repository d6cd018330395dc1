/*
 * Declares data-contract messages for synchronization: one carries a clues value with an optional
 * totalDescarga, another lists patient and home-visit keys with an action each under a clues. The
 * two interfaces declare a request-to-response step and a response-handling step that reports
 * success as a bool.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Runtime.Serialization;

    [DataContract]
    public class DescargaDatos
    {
        [DataMember]
        public string clues { set; get; }
        [DataMember]
        public int totalDescarga { set; get; }

        public DescargaDatos()
        {
            // -1 marks totalDescarga as not set; ShouldSerializetotalDescarga reads this value.
            this.totalDescarga = -1;
        }

        /// <summary>
        /// Serializers that honour the ShouldSerialize naming pattern, such as XmlSerializer, omit
        /// totalDescarga when it is -1 and write any other value.
        /// </summary>
        public bool ShouldSerializetotalDescarga()
        {
            if (this.totalDescarga == -1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Datos de requerimiento de datos a descargar de visitas a domicilio
    /// para confirmar recibido de información
    /// </summary>
    [DataContract]
    public class ConfirmarVisitasRecibidas
    {
        [DataMember]
        public string cvePaciente { set; get; }

        [DataMember]
        public int cveVisitaDom { set; get; }

        [DataMember]
        public int accion { set; get; }
    }

    [DataContract]
    public class reqVisitasConfirmar
    {
        [DataMember]
        public string clues { set; get; }

        [DataMember]
        public System.Collections.Generic.List<ConfirmarVisitasRecibidas> AVisConfirmar;
    }
}

public interface IProcesaRequest
{
    Response procesaRequest(Request request);
}

public interface IProcesaResponse
{
    bool procesaResponse(Response response);
}
