/*
 * Maps a fixed set of four-letter uppercase words to a replacement in which the second letter
 * becomes X, for example BACA to BXCA. The constructor fills the private dictionary once per
 * instance, and obtenerPalabraSustituida only reads from it. A word with no entry yields an empty
 * string, so callers can test for String.Empty to tell that no substitution applies.
 */
using System;
using System.Collections.Generic;

namespace wpf_SIC.App_Code.Entidades
{
    class PalabrasIncovenientes
    {
        /// <summary>
        /// Keys are unique and compared with the default case-sensitive string comparer, so "baca"
        /// gets no match. Values may repeat: MEAR and MIAR both map to MXAR, and PITO and PUTO both
        /// map to PXTO.
        /// </summary>
        Dictionary<String, String> p = new Dictionary<String, String>();
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException when a key is already present, so adding a
        /// duplicate entry here makes every construction of this class fail.
        /// </summary>
        public PalabrasIncovenientes() 
        {
            p.Add("BACA","BXCA");
            p.Add("LOCO","LXCO");
            p.Add("BAKA","BXKA");
            p.Add("LOKA","LXKA");
            p.Add("BUEI","BXEI");
            p.Add("LOKO","LXKO");
            p.Add("BUEY","BXEY");
            p.Add("MAME","MXME");
            p.Add("CACA","CXCA");
            p.Add("MAMO","MXMO");
            p.Add("CACO","CXCO");
            p.Add("MEAR","MXAR");
            p.Add("CAGA","CXGA");
            p.Add("MEAS","MXAS");
            p.Add("CAGO","CXGO");
	        p.Add("MEON","MXON");
            p.Add("CAKA","CXKA");
            p.Add("MIAR","MXAR");
            p.Add("CAKO","CXKO");
	        p.Add("MION","MXON");
            p.Add("COGE","CXGE");
            p.Add("MOCO","MXCO");
            p.Add("COGI","CXGI");
            p.Add("MOKO","MXKO");
            p.Add("COJA","CXJA");
            p.Add("MULA","MXLA");
            p.Add("COJE","CXJE");
            p.Add("MULO","MXLO");
            p.Add("COJI","CXJI");
            p.Add("NACA","NXCA");
            p.Add("COJO","CXJO");
            p.Add("NACO","NXCO");
            p.Add("COLA","CXLA");
            p.Add("PEDA","PXDA");
            p.Add("CULO","CXLO");
            p.Add("PEDO","PXDO");
            p.Add("FALO","FXLO");
            p.Add("PENE","PXNE");
            p.Add("FETO","FXTO");
            p.Add("PIPI","PXPI");
            p.Add("GETA","GXTA");
            p.Add("PITO","PXTO");
            p.Add("GUEI","GXEI");
            p.Add("POPO","PXPO");
            p.Add("GUEY","GXEY");
            p.Add("PUTA","PXTA");
            p.Add("JETA","JXTA");
            p.Add("PUTO","PXTO");
            p.Add("JOTO","JXTO");
            p.Add("QULO","QXLO");
            p.Add("KACA","KXCA");
            p.Add("RATA","RXTA");
            p.Add("KACO","KXCO");
            p.Add("ROBA","RXBA");
            p.Add("KAGA","KXGA");
            p.Add("ROBE","RXBE");
            p.Add("KAGO","KXGO");
            p.Add("ROBO","RXBO");
            p.Add("KAKA","KXKA");
            p.Add("RUIN","RXIN");
            p.Add("KAKO","KXKO");
            p.Add("SENO","SXNO");
            p.Add("KOGE","KXGE");
            p.Add("TETA","TXTA");
            p.Add("KOGI","KXGI");
            p.Add("VACA","VXCA");
            p.Add("KOJA","KXJA");
            p.Add("VAGA","VXGA");
            p.Add("KOJE","KXJE");
            p.Add("VAGO","VXGO");
            p.Add("KOJI","KXJI");
            p.Add("VAKA","VXKA");
            p.Add("KOJO","KXJO");
            p.Add("VUEI","VXEI");
            p.Add("KOLA","KXLA");
            p.Add("VUEY","VXEY");
            p.Add("KULO","KXLO");
            p.Add("WUEI","WXEI");
            p.Add("LILO","LXLO");
            p.Add("WUEY","WXEY");
            p.Add("LOCA","LXCA");
        }

        /// <summary>
        /// Gets its result with a single exact-key lookup. The input is not trimmed or uppercased
        /// first, so callers must pass the word in the same form as the keys.
        /// </summary>
        public string obtenerPalabraSustituida(string palabra) 
        {
            string palabraSustituida= string.Empty;
            // ContainsKey throws ArgumentNullException for a null word, so null never reaches the
            // empty-string result.
            if (p.ContainsKey(palabra))
            {
                palabraSustituida = p[palabra];
            }

            return palabraSustituida;
        }
    }
}
