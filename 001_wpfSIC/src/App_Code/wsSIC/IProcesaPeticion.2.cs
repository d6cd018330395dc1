namespace wpf_SIC.App_Code.wsSIC
{
    interface IProcesaPeticion
    {
        bool ProcesaPeticion(Request request);
    }
}
