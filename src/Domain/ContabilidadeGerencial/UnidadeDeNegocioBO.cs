/*
 * Models a unit in a parent-child hierarchy: a name, an active flag and an optional parent id,
 * with the parent object loaded on demand from repositorio.UnidadesDeNegocio and cached. Setting
 * IdUnidadeMae drops that cache so the next UnidadeMae read reloads it. Atualiza refreshes every
 * value plus TimeStamp from a UnidadeDeNegocioDTO.
 */
using DataTransfer.DTO;
using System;

namespace Domain.ContabilidadeGerencial
{
    public class UnidadeDeNegocioBO : BasicBO
    {
        #region Membros

        private int? idUnidadeMae;
        private string nome;
        private bool ativa;
        private UnidadeDeNegocioBO unidadeMae;

        #endregion

        #region Propriedades

        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value)) { return; }
                nome = value;
                OnPropertyChanged(Jr.Nome);
            }
        }

        public int? IdUnidadeMae
        {
            get { return idUnidadeMae; }
            set
            {
                // int.Equals here binds to object.Equals on the boxed nullables, so null to null
                // is a no-op while null to a value counts as a change.
                if (int.Equals(idUnidadeMae, value)) { return; }
                idUnidadeMae = value;
                OnPropertyChanged(Jr.UnidadeMae);
                OnPropertyChanged(Jr.IdUnidadeMae);
                unidadeMae = null;
            }
        }

        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if (ativa == value) { return; }
                ativa = value;
                OnPropertyChanged(Jr.Ativa);
            }
        }

        public UnidadeDeNegocioBO UnidadeMae
        {
            get
            {
                if (this.unidadeMae != null) { return this.unidadeMae; }

                // A null parent id yields null without touching the repository; an id the
                // repository cannot find throws instead of returning null.
                if (!idUnidadeMae.HasValue) { return null; }

                unidadeMae = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeMae.Value);
                if (unidadeMae == null) { throw new Exception($"Unidade mãe {idUnidadeMae} não encontrada!"); }
                // The loaded parent keeps any repositorio it already has and otherwise borrows
                // this one, so reading its own UnidadeMae further up the chain also works.
                unidadeMae.repositorio = unidadeMae.repositorio ?? repositorio;

                return unidadeMae;
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Atualiza os dados do BO utilizando a camada de serviço como intermediária.
        /// </summary>
        public void Atualiza(UnidadeDeNegocioDTO unidadeDTO)
        {
            Ativa = unidadeDTO.Ativa;
            IdUnidadeMae = unidadeDTO.IdUnidadeMae;
            Nome = unidadeDTO.Nome;
            TimeStamp = unidadeDTO.TimeStamp;
        }
        #endregion
    }
}
