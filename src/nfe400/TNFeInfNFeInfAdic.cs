using System;
using System.Xml.Serialization;

namespace nfe400
{
    /// <summary>Informações adicionais da NF-e (grupo infAdic).</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeInfAdic
    {
        public string infCpl { get; set; }
    }
}
