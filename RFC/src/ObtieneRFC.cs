namespace RFC
{
    /// <summary>
    /// Homonymy and check character of an RFC; the calculation is clsRFC's, shared with it.
    /// </summary>
    public class ObtieneRFC : clsRFC
    {
        /// <summary>
        /// A company's RFC base has 11 characters (3 letters, yymmdd, homonymy); its check character
        /// is computed over 12 positions, so the base is padded with a leading blank.
        /// </summary>
        public override string ObtieneDigitoVerificador(string rfc)
        {
            return base.ObtieneDigitoVerificador(rfc.PadLeft(12));
        }
    }
}
