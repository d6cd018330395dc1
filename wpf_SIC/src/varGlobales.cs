/// <summary>
/// Holds process-wide session values shared through static properties. For example, clue is read by
/// the synchronization calls to fill their requests.
/// </summary>
public static class varGlobales
{    
    public static string nombreUsuario { get; set; }
    public static string clue { get; set; }
    public static string idUsuario { get; set; }
    public static bool esClues { get; set; }
    public static bool personalizado { get; set; }
    public static string cveNumConsultaRep { get; set; }
    public static string descripUnidadMed { get; set; }
    public static string fecha_Consulta { get; set; }
}
