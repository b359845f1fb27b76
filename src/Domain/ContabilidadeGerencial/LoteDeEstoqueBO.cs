using DataTransfer.DTO;
using System;

namespace Domain.ContabilidadeGerencial
{
    public class LoteDeEstoqueBO : BasicBO
    {
        #region membros

        private int idItemDeEstoque;
        private string numero;
        private DateTime? dataDeValidade;
        #endregion Membros

        #region Propriedades

        /// <summary>
        /// Id do item de estoque para o qual este lote foi gerado. Caso o item seja alterado, este parâmetro também
        /// deverá se alterado, a fim de manter a consistência da integridade referencial
        /// </summary>
        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value) { return; }
                idItemDeEstoque = value;
                OnPropertyChanged(Jr.IdItemDeEstoque);
            }
        }

        /// <summary>
        /// Número do lote. Este número é único para um mesmo item de estoque.
        /// </summary>
        public string Numero
        {
            get { return numero; }
            set
            {
                if (string.Equals(numero, value)) { return; }
                numero = value;
                // Descricao is derived from Numero and DataDeValidade, so both setters notify it
                // as well as their own property.
                OnPropertyChanged(Jr.Descricao);
                OnPropertyChanged(Jr.Numero);
            }
        }

        /// <summary>
        /// Data de validade do lote.
        /// </summary>
        public DateTime? DataDeValidade
        {
            get { return dataDeValidade; }
            set
            {
                // The nullable values are compared as objects: null to null is no change, while
                // null to a date or a date to null is.
                if (DateTime.Equals(dataDeValidade, value)) { return; }
                dataDeValidade = value;
                OnPropertyChanged(Jr.Descricao);
                OnPropertyChanged(Jr.DataDeValidade);
            }
        }

        public string Descricao
        {
            get
            {
                // With a date, this yields Numero, then " - Validade ", then the date as dd/MM/yy.
                // Without one, it yields Numero alone, which may be null.
                if (DataDeValidade.HasValue) { return $"{Numero} - Validade {DataDeValidade:dd/MM/yy}"; }
                return Numero;
            }
        }

        #endregion

        #region Métodos
        /// <summary>
        /// Atualiza os dados do BO utilizando a camada de serviço como intermediária.
        /// </summary>
        public void Atualiza(LoteDeEstoqueDTO loteDTO)
        {
            DataDeValidade = loteDTO.DataDeValidade;
            IdItemDeEstoque = loteDTO.IdItemDeEstoque;
            Numero = loteDTO.Numero;
            TimeStamp = loteDTO.TimeStamp;
        }
        #endregion

    }
}
