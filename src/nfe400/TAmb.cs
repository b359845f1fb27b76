/*
 * XmlEnum attributes tie the members to the text values "1" and "2".
 */
using System;
using System.Xml.Serialization;

namespace nfe400
{
    /// <summary>Ambiente de emissão (tpAmb): 1 - produção, 2 - homologação.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TAmb
    {
        /// <summary>
        /// Serialized as "1", not as the member name.
        /// </summary>
        [XmlEnum("1")]
        Item1,
        [XmlEnum("2")]
        Item2
    }
}
