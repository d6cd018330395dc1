/*
 * Runs a request through whichever IProcesaPeticion strategy is set, either by the constructor or
 * through TipoPeticion. correProceso discards the strategy's bool result and needs a strategy set
 * first.
 */
namespace wpf_SIC.App_Code.wsSIC
{
    class ProcesaMetodo
    {
        IProcesaPeticion tipoPeticion;
        public ProcesaMetodo(IProcesaPeticion procesapeticion)
        {
            this.TipoPeticion = procesapeticion;
        }

        public ProcesaMetodo()
        {
        }

        public IProcesaPeticion TipoPeticion
        {
            get { return this.tipoPeticion; }
            set { this.tipoPeticion = value; }
        }

        public void correProceso(Request request)
        {
            this.TipoPeticion.ProcesaPeticion(request);
        }
    }
}
