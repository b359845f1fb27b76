using System;
using System.Xml.Serialization;

namespace nfe310
{
    /// <summary>Tipo de operação da NF-e (tpNF): 0 - entrada, 1 - saída.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeTpNF
    {
        [XmlEnum("0")]
        Item0,
        [XmlEnum("1")]
        Item1
    }
}
