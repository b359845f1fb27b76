/*
 * Holds one approval request: the company and user who asked, when, which operation code, an
 * optional origin id and a free-form Dados string, plus the situation code and, once judged, the
 * evaluator, evaluation date and justification. Every setter returns early when the new value
 * equals the stored one, and otherwise stores it and passes to ln the Att entry of that property
 * along with the entries of any property computed from it. The requesting user is loaded lazily
 * from repositorio and cached until IdUsuarioSolicitante changes. Atualiza copies a DTO in, either
 * fully for a new request or only the evaluation fields for an existing one.
 */
using Constants.VO;
using DataTransfer.DTO;
using System;
using static Constants.VO.OperacaoAAprovarVO;
using static Constants.VO.SituacaoDeAprovacaoVO;

namespace Domain.Administracao {
    public class AprovacaoBO : BasicBO {
        int idUsuarioSolicitante;
        /// <summary>
        /// Result of the UsuarioSolicitante getter; null means not loaded yet, and the
        /// IdUsuarioSolicitante setter puts it back to null.
        /// </summary>
        UsuarioBO usuarioSolicitante; //cache
        private int idEmpresa;
        private DateTime dataDaSolicitacao;
        private int codigoDaOperacao;
        private int? idOrigem;
        private string dados;
        private int codigoDaSituacao;
        private int? idUsuarioAvaliador;
        private DateTime? dataDaAvaliacao;
        private string justificativa;

        public int IdEmpresa {
            get {
                return idEmpresa;
            }
            set {
                if (idEmpresa == value) {
                    return;
                }
                idEmpresa = value;
                ln(Att.IdEmpresa);
            }
        }

        public int IdUsuarioSolicitante {
            get {
                return idUsuarioSolicitante;
            }
            set {
                if (idUsuarioSolicitante == value)
                    return;
                idUsuarioSolicitante = value;
                // Att.UsuarioSolicitante is passed as well, since that property is looked up from
                // this id.
                ln(Att.UsuarioSolicitante);
                ln(Att.IdUsuarioSolicitante);
                // Dropping the cached user makes the next UsuarioSolicitante read query the new
                // id; e.g. after changing 4 to 9, user 9 is loaded instead of the cached user 4.
                usuarioSolicitante = null;
            }
        }

        public DateTime DataDaSolicitacao {
            get {
                return dataDaSolicitacao;
            }
            set {
                // DateTime.Equals compares ticks only, so a value that differs just in Kind counts
                // as unchanged and is not stored.
                if (DateTime.Equals(dataDaSolicitacao, value)) {
                    return;
                }
                dataDaSolicitacao = value;
                ln(Att.DataDaSolicitacao);
            }
        }

        public int CodigoDaOperacao {
            get {
                return codigoDaOperacao;
            }
            set {
                if (codigoDaOperacao == value) {
                    return;
                }
                codigoDaOperacao = value;
                // Each Is... operation flag below is computed from this code, so all of them go to
                // ln together with CodigoDaOperacao; a new flag must be added to this list to be
                // passed as well.
                ln(Att.IsAlteracaoDeVencimentoDeContaAPagar);
                ln(Att.IsAlteracaoDeVencimentoDeContaAReceber);
                ln(Att.IsAlteracaoDeDuplicatasDeFaturaDeVenda);
                ln(Att.IsAlteracaoDeDuplicatasDeNFDeVenda);
                ln(Att.IsAjusteDeEstoque);
                ln(Att.IsCompraSemOrdem);
                ln(Att.IsMedicaoAcimaDaContratada);
                ln(Att.IsPagamentoDeTituloComAcrescimo);
                ln(Att.CodigoDaOperacao);
            }
        }

        public int? IdOrigem {
            get {
                return idOrigem;
            }
            set {
                // Nullable.Equals treats two nulls as equal and a null against any number as
                // different, so setting null over 12 does store it and call ln.
                if (Nullable.Equals<int>(idOrigem, value)) {
                    return;
                }
                idOrigem = value;
                ln(Att.IdOrigem);
            }
        }

        public string Dados {
            get {
                return dados;
            }
            set {
                // Ordinal comparison is case-sensitive: changing "abc" to "ABC" counts as a change
                // and reaches ln.
                if (string.Equals(dados, value, StringComparison.Ordinal)) {
                    return;
                }
                dados = value;
                ln(Att.Dados);
            }
        }

        public int CodigoDaSituacao {
            get {
                return codigoDaSituacao;
            }
            set {
                if (codigoDaSituacao == value) {
                    return;
                }
                codigoDaSituacao = value;
                // The four situation flags are derived from this code, so they are passed to ln
                // before CodigoDaSituacao itself.
                ln(Att.IsPendente);
                ln(Att.IsAprovada);
                ln(Att.IsIndeferida);
                ln(Att.IsCancelada);
                ln(Att.CodigoDaSituacao);
            }
        }

        public int? IdUsuarioAvaliador {
            get {
                return idUsuarioAvaliador;
            }
            set {
                if (Nullable.Equals<int>(idUsuarioAvaliador, value)) {
                    return;
                }
                idUsuarioAvaliador = value;
                ln(Att.IdUsuarioAvaliador);
            }
        }

        public DateTime? DataDaAvaliacao {
            get {
                return dataDaAvaliacao;
            }
            set {
                if (Nullable.Equals<DateTime>(dataDaAvaliacao, value)) {
                    return;
                }
                dataDaAvaliacao = value;
                ln(Att.DataDaAvaliacao);
            }
        }

        public string Justificativa {
            get {
                return justificativa;
            }
            set {
                if (string.Equals(justificativa, value, StringComparison.Ordinal)) {
                    return;
                }
                justificativa = value;
                ln(Att.Justificativa);
            }
        }

        public UsuarioBO UsuarioSolicitante {
            get {
                if (null != usuarioSolicitante) {
                    return usuarioSolicitante;
                }
                // Runs only when nothing is cached; a missing user throws instead of returning
                // null, so this getter never hands back null.
                usuarioSolicitante = repositorio.Usuarios.Consulta(idUsuarioSolicitante);
                if (null == usuarioSolicitante) {
                    throw new Exception(string.Format("Usuário {0} não encontrado!", idUsuarioSolicitante));
                }
                // The loaded user keeps its own Repositorio if it already has one and otherwise
                // gets this object's repositorio.
                usuarioSolicitante.Repositorio = usuarioSolicitante.Repositorio ?? repositorio;
                return usuarioSolicitante;
            }
        }

        public bool IsPendente {
            get {
                // Compares against the Codigo of the matching SituacaoDeAprovacaoVO entry; a code
                // that matches none of the four makes all four flags false.
                return CodigoDaSituacao == SituacaoDeAprovacaoVO.Pendente.Codigo;
            }
        }
        public bool IsAprovada {
            get {
                return CodigoDaSituacao == SituacaoDeAprovacaoVO.Aprovada.Codigo;
            }
        }
        public bool IsIndeferida {
            get {
                return CodigoDaSituacao == SituacaoDeAprovacaoVO.Indeferida.Codigo;
            }
        }
        public bool IsCancelada {
            get {
                return CodigoDaSituacao == SituacaoDeAprovacaoVO.Cancelada.Codigo;
            }
        }

        public bool IsAlteracaoDeVencimentoDeContaAPagar {
            get {
                // The operation flags work the same way against the OperacaoAAprovarVO entries
                // brought in by the using static import; a code matching none of them makes all
                // eight false.
                return CodigoDaOperacao == AlteracaoDeVencimentoDeContaAPagar.Codigo;
            }
        }

        public bool IsAlteracaoDeVencimentoDeContaAReceber {
            get {
                return CodigoDaOperacao == AlteracaoDeVencimentoDeContaAReceber.Codigo;
            }
        }

        public bool IsAlteracaoDeDuplicatasDeFaturaDeVenda {
            get {
                return CodigoDaOperacao == AlteracaoDeDuplicatasDeFaturaDeVenda.Codigo;
            }
        }

        public bool IsAlteracaoDeDuplicatasDeNFDeVenda {
            get {
                return CodigoDaOperacao == AlteracaoDeDuplicatasDeNFDeVenda.Codigo;
            }
        }

        public bool IsAjusteDeEstoque {
            get {
                return CodigoDaOperacao == AjusteDeEstoque.Codigo;
            }
        }

        public bool IsCompraSemOrdem {
            get {
                return CodigoDaOperacao == CompraSemOrdem.Codigo;
            }
        }

        public bool IsMedicaoAcimaDaContratada {
            get {
                return CodigoDaOperacao == MedicaoAcimaDaContratada.Codigo;
            }
        }

        public bool IsPagamentoDeTituloComAcrescimo {
            get {
                return CodigoDaOperacao == PagamentoDeTituloComAcrescimo.Codigo;
            }
        }

        public void Atualiza(AprovacaoDTO aprovacaoDTO) {
            // An existing request (Id above zero) takes only the evaluation result: situation,
            // evaluation date and evaluator; operation, Dados, request date, company, origin,
            // requester and justification keep their current values.
            if (aprovacaoDTO.Id > 0) {
                CodigoDaSituacao = aprovacaoDTO.CodigoDaSituacao;
                DataDaAvaliacao = aprovacaoDTO.DataDaAvaliacao;
                // The null-conditional yields null when the DTO has no evaluator, which clears
                // IdUsuarioAvaliador.
                IdUsuarioAvaliador = aprovacaoDTO.UsuarioAvaliador?.Id;
                return;
            }

            // A new request (Id zero or below) copies every field; the DTO's Empresa and
            // UsuarioSolicitante must be non-null, since their Id is read without a null check.
            CodigoDaOperacao = aprovacaoDTO.CodigoDaOperacao;
            CodigoDaSituacao = aprovacaoDTO.CodigoDaSituacao;
            Dados = aprovacaoDTO.Dados;
            DataDaAvaliacao = aprovacaoDTO.DataDaAvaliacao;
            DataDaSolicitacao = aprovacaoDTO.DataDaSolicitacao;
            IdEmpresa = aprovacaoDTO.Empresa.Id;
            IdOrigem = aprovacaoDTO.IdOrigem;
            IdUsuarioAvaliador = aprovacaoDTO.UsuarioAvaliador?.Id;
            IdUsuarioSolicitante = aprovacaoDTO.UsuarioSolicitante.Id;
            Justificativa = aprovacaoDTO.Justificativa;
        }
    }
}
