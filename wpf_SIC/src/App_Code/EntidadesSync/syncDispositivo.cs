/*
 * Describes one device for sync by its cveDispositivo, clues, fechaInstalacion and accion.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using Newtonsoft.Json;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class syncDispositivo
    {
        public syncDispositivo()
        {
            // Strings start empty and accion starts at -1. With no ShouldSerialize methods, all
            // four members are always written, and an unset fechaInstalacion goes out as
            // DateTime.MinValue through formatoFecha2.
            this.cveDispositivo = string.Empty;
            this.clues = string.Empty;
            this.accion = -1;
        }

        [DataMember]
        public string cveDispositivo { get; set; }

        [DataMember]
        public string clues { get; set; }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fechaInstalacion { get; set; }

        [DataMember]
        public int accion { get; set; }
    }
}
