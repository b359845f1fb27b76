/*
 * Serializable record of an approved purchase order: the order id and the id and name of the
 * approver.
 */
namespace Domain.Compras
{
    using System;
    using System.Xml.Serialization;

    using Infra;

    [Serializable]
    public class OrdemDeCompraAprovada
    {
        public int IdOrdem { get; set; }
        
        public int IdAprovador { get; set; }

        public string NomeDoAprovador { get; set; }
    }
}
