/*
 * One item: a prod child element plus the nItem attribute.
 */
using System;
using System.Xml.Serialization;

namespace nfe400
{
    /// <summary>Item da NF-e (grupo det).</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDet
    {
        public TNFeInfNFeDetProd prod { get; set; }

        /// <summary>
        /// Read from an attribute on det rather than a child element, and kept as text.
        /// </summary>
        [XmlAttribute]
        public string nItem { get; set; }
    }
}
