/*
 * Represents a user profile as a change-tracked business object with a name. It answers a few
 * yes/no permission questions by asking the repository whether a permission record exists for this
 * profile's Id and a fixed interface element id. Each permission property queries again on every
 * read; nothing is cached.
 */
using System;
using DataTransfer.DTO;

namespace Domain.Administracao
{
    public class PerfilBO : BasicBO
    {
        public string Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                alterado(Propriedade.Nome);
            }
        }

        private string nome;

        public bool IsPermitidoLancamentoParaAnosAgricolasInativos
        {
            get
            {
                // Each of these properties passes a fixed element id to isPossuiPermissao and
                // returns its answer.
                return isPossuiPermissao(192);
            }
        }

        public bool IsPermitidaAprovacaoDeRequisicaoDeCompra
        {
            get
            {
                return isPossuiPermissao(36);
            }
        }

        public bool IsPermitidaAprovacaoDeOrdemDeCompra
        {
            get
            {
                return isPossuiPermissao(37);
            }
        }

        public bool IsPermitidoMovimentarAdiantamentosEmDataAnteriorAUltimaBaixa
        {
            get
            {
                return isPossuiPermissao(999);
            }
        }

        public void Atualiza(PerfilDTO perfilDTO)
        {
            this.Nome = perfilDTO.Nome;
            // Only Nome and TimeStamp are copied from the DTO; Id and the repository stay as they
            // are.
            this.TimeStamp = perfilDTO.TimeStamp;
        }

        /// <summary>
        /// Returns true when ConsultaPermissao finds a record for this profile and element, and
        /// false when it returns null. Any exception, such as one from a missing repository, is
        /// caught and also returns false, so a failed lookup reads the same as a denied permission.
        /// </summary>
        private bool isPossuiPermissao(int idElementoDeInterface)
        {
            try
            {
                return repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(Id, idElementoDeInterface) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
