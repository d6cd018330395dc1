/*
 * Wraps a list of patients that is serialized as a sync request body.
 */
using System.Collections.Generic;

namespace wpf_SIC.App_Code.EntidadesSync
{
    public class ReqPaciente
    {
        public List<PacienteSync> APaciente;
        public ReqPaciente()
        { }
    }
}
