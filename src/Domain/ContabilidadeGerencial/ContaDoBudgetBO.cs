/*
 * Holds one budget account, with its parent account id, Grau, Ordem and Natureza, and calls notify
 * for each property whose value actually changes. Atualiza copies a ContaDoBudgetDTO into it.
 */
using DataTransfer.DTO;
using Domain.Administracao;

using DC = DAL.Constants;

namespace Domain.ContabilidadeGerencial
{
    public class ContaDoBudgetBO : BasicBO
    {
        #region propriedades

        private string nome;
        public string Nome
        {
            get { return nome; }
            set
            {
                if (nome == value) return;
                nome = value;

                notify(DC.ContaDoBudget.Nome);
            }
        }

        /// <summary>
        /// Nullable, so an account can have no parent account id.
        /// </summary>
        private int? idContaMae;
        public int? IdContaMae
        {
            get { return idContaMae; }
            set
            {
                if (idContaMae == value) return;
                idContaMae = value;

                notify(DC.ContaDoBudget.IdContaMae);
            }
        }

        private int grau;
        public int Grau
        {
            get { return grau; }
            set
            {
                if (grau == value) return;
                grau = value;

                notify(DC.ContaDoBudget.Grau);
            }
        }

        private int ordem;

        public int Ordem
        {
            get { return ordem; }
            set
            {
                if (ordem == value) return;
                ordem = value;

                notify(DC.ContaDoBudget.Ordem);
            }
        }

        private string natureza;
        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (natureza == value) return;
                natureza = value;

                notify(DC.ContaDoBudget.Natureza);
            }
        }

        #endregion

        /// <summary>
        /// TimeStamp is copied straight from the DTO, and the other fields go through their
        /// setters, so values that are unchanged raise no notification. A null contaDTO throws at
        /// the first access.
        /// </summary>
        public void Atualiza(ContaDoBudgetDTO contaDTO)
        {
            this.TimeStamp = contaDTO.TimeStamp;
            this.Nome = contaDTO.Nome;
            this.IdContaMae = contaDTO.IdContaMae;
            this.Grau = contaDTO.Grau;
            this.Ordem = contaDTO.Ordem;
            this.Natureza = contaDTO.Natureza;
        }
    }
}
