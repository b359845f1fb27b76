using System;
using System.Xml.Serialization;

namespace nfe400
{
    /// <summary>Elemento que o campo Item de dest contém: CNPJ, CPF ou idEstrangeiro.</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe", IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        CNPJ,
        CPF,
        idEstrangeiro
    }
}
