using System;
using System.Xml.Serialization;

namespace nfe200
{
    /// <summary>Grupo infNFe da NF-e versão 2.00 (leiaute da SEFAZ), com os campos que o sistema lê.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFe
    {
        public TNFeInfNFeIde ide { get; set; }

        public TNFeInfNFeEmit emit { get; set; }

        public TNFeInfNFeDest dest { get; set; }

        [XmlElement("det")]
        public TNFeInfNFeDet[] det { get; set; }

        public TNFeInfNFeCobr cobr { get; set; }

        public TNFeInfNFeInfAdic infAdic { get; set; }

        [XmlAttribute]
        public string versao { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }
}
