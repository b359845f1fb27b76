using System;
using System.Xml.Serialization;

namespace nfe310
{
    /// <summary>Elemento que o campo Item de emit contém: CNPJ ou CPF.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        CNPJ,
        CPF
    }
}
