/*
 * Serializable record of an approved purchase requisition, holding the requisition id, the
 * approver's id and name, and comments.
 */
namespace Domain.Compras
{
    using System;
    using System.Xml.Serialization;

    using Infra;

    [Serializable]
    public class RequisicaoDeCompraAprovada
    {
        public int IdRequisicao { get; set; }

        public int IdAprovador { get; set; }

        public string NomeDoAprovador { get; set; }

        public string Comentarios { get; set; }
    }
}
