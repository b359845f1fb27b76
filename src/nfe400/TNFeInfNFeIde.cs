/*
 * Identification data where natOp, serie, nNF and dhEmi stay text, while tpNF and tpAmb bind to
 * enum types.
 */
using System;
using System.Xml.Serialization;

namespace nfe400
{
    /// <summary>Identificação da NF-e (grupo ide).</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeIde
    {
        public string natOp { get; set; }

        public string serie { get; set; }

        public string nNF { get; set; }

        public string dhEmi { get; set; }

        public TNFeInfNFeIdeTpNF tpNF { get; set; }

        /// <summary>
        /// Any tpAmb text other than 1 or 2 makes deserialization fail.
        /// </summary>
        public TAmb tpAmb { get; set; }
    }
}
