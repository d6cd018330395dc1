namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Collections.Generic;

    /// <summary>
    /// Clase auxiliar para salida de pacientes por sincronización
    /// </summary>
    public class entPacienteRespListaDescarga
    {
        /// <summary>
        /// Has the same shape as the request wrapper. The field stays null until it is assigned or
        /// deserialized.
        /// </summary>
        public List<entPacienteDescarga> APaciente;

        public entPacienteRespListaDescarga()
        {
        }
    }
}
