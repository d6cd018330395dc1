namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Collections.Generic;

    /// <summary>
    /// Clase auxiliar para entrada de pacientes por sincronización
    /// </summary>
    public class entPacienteReqListaDescarga
    {
        /// <summary>
        /// Null until it is assigned. The download routine reads the server reply through this
        /// type, so this field must match the reply's APaciente array.
        /// </summary>
        public List<entPacienteDescarga> APaciente;

        public entPacienteReqListaDescarga()
        {
        }
    }
}
