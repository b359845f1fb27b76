/*
 * Holds the dup entries read from cobr.
 */
using System;
using System.Xml.Serialization;

namespace nfe310
{
    /// <summary>Cobrança da NF-e (grupo cobr).</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobr
    {
        /// <summary>
        /// Items serialize as sibling dup elements, with no wrapper element.
        /// </summary>
        [XmlElement("dup")]
        public TNFeInfNFeCobrDup[] dup { get; set; }
    }
}
