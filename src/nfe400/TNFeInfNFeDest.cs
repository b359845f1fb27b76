using System;
using System.Xml.Serialization;

namespace nfe400
{
    /// <summary>Destinatário da NF-e (grupo dest); Item é o CNPJ, o CPF ou o id de estrangeiro.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDest
    {
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlElement("idEstrangeiro", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType1 ItemElementName { get; set; }

        public string xNome { get; set; }

        public TEndereco enderDest { get; set; }

        public string IE { get; set; }
    }
}
