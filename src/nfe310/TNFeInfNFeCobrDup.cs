/*
 * Keeps all three fields as raw XML text, so any date or number parsing falls to the caller.
 */
using System;
using System.Xml.Serialization;

namespace nfe310
{
    /// <summary>Duplicata da NF-e (grupo dup).</summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobrDup
    {
        public string nDup { get; set; }

        public string dVenc { get; set; }

        public string vDup { get; set; }
    }
}
