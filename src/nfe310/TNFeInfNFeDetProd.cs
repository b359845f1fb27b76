using System;
using System.Xml.Serialization;

namespace nfe310
{
    /// <summary>Valores do produto do item (grupo prod), no formato do XML (ponto decimal).</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetProd
    {
        public string vProd { get; set; }

        public string vFrete { get; set; }

        public string vSeg { get; set; }

        public string vDesc { get; set; }

        public string vOutro { get; set; }
    }
}
