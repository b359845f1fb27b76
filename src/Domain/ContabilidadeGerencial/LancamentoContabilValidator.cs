/*
 * Decides whether an accounting entry for a given date may still be recorded, and throws with that
 * date when it may not. An entry passes if any of these holds: its date is later than the closing
 * date in the system parameters; the user's profile has permission for functionality 703; or a
 * current authorization of the user covers the date. The first three Valida overloads also let
 * forecasts pass. The overloads differ in how they get the user and in how they treat a missing
 * date or user.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.interfaces;
using Domain.service;
using System;
using System.Linq;


namespace Domain.ContabilidadeGerencial
{
    public class LancamentoContabilValidator : BasicService
    {
        /// <summary>
        /// Cached for the lifetime of this validator after the first successful read; a missing
        /// parameter is not cached, so every read retries and throws.
        /// </summary>
        private DateTime? dataDeEncerramento;
        private DateTime DataDeEncerramento
        {
            get
            {
                if (dataDeEncerramento.HasValue) return dataDeEncerramento.Value;

                dataDeEncerramento = repositorio.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL");
                if (!dataDeEncerramento.HasValue)
                {
                    throw new Exception("Data de encerramento contábil não encontrada!");
                }

                return dataDeEncerramento.Value;
            }
        }

        public LancamentoContabilValidator(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public void Valida(DateTime dataDeReferencia, UsuarioDTO usuario, bool isPrevisao)
        {
            // Short-circuit order matters: a date inside the period skips every user lookup, while
            // isPrevisao is tested last, so a forecast still reads the closing date and throws if
            // that parameter is missing.
            if (!isDentroDoPrazo(dataDeReferencia)
                && !isPermitidoForaDoPrazo(usuario)
                && !isPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(dataDeReferencia, usuario) && !isPrevisao) throw new Exception(string.Format("A contabilidade de {0:dd/MM/yyyy} já está encerrada!", dataDeReferencia));
        }

        public void Valida(DateTime? dataDeReferencia, UsuarioDTO usuario, bool isPrevisao)
        {
            // A missing date is accepted with no check.
            if (!dataDeReferencia.HasValue) return;

            if (!isDentroDoPrazo(dataDeReferencia.Value)
                && !isPermitidoForaDoPrazo(usuario)
                && !isPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(dataDeReferencia.Value, usuario)&& !isPrevisao) throw new Exception(string.Format("A contabilidade de {0:dd/MM/yyyy} já está encerrada!", dataDeReferencia));
        }

        public void Valida(DateTime dataDeReferencia, int idUsuario, bool isPrevisao)
        {
            var usuario = repositorio.Usuarios.Consulta(idUsuario);

            // An unknown user id returns without checking the date.
            if (usuario == null) return;

            if (!isDentroDoPrazo(dataDeReferencia)
                && !isPermitidoForaDoPrazo(usuario)
                && !isPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(dataDeReferencia, usuario)&& !isPrevisao) throw new Exception(string.Format("A contabilidade de {0:dd/MM/yyyy} já está encerrada!", dataDeReferencia));
        }

        /// <summary>
        /// Uses the session user and takes no forecast flag, so every entry is checked.
        /// </summary>
        public void Valida(DateTime dataDeReferencia)
        {
            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();

            if (!isDentroDoPrazo(dataDeReferencia)
                && !isPermitidoForaDoPrazo(usuario)
                && !isPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(dataDeReferencia, usuario)) throw new Exception(string.Format("A contabilidade de {0:dd/MM/yyyy} já está encerrada!", dataDeReferencia));
        }

        private bool isDentroDoPrazo(DateTime dataDeReferencia)
        {
            // Strictly later only: a reference equal to the closing instant counts as closed, and
            // one hour later on the same day counts as open, because the time of day is part of
            // the comparison.
            return DateTime.Compare(dataDeReferencia, DataDeEncerramento) > 0;
        }

        private bool isPermitidoForaDoPrazo(UsuarioDTO usuario)
        {
            // Permission is tied to the user's profile; any permission record found for
            // functionality 703 is enough.
            return repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 703) != null;
        }

        private bool isPermitidoForaDoPrazo(UsuarioBO usuario)
        {
            return repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 703) != null;
        }

        private bool isPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(DateTime dataDeReferencia, UsuarioDTO usuario)
        {
            var autorizacoes = repositorio.AutorizacoesDeLancamentoForaDoPrazo.ListaAutorizacoesVigentes(usuario.Id);

            if (!autorizacoes.Any())
            {
                return false;
            }

            // Both bounds are inclusive, so a reference equal to DataDeReferenciaInicial or
            // DataDeReferenciaFinal is covered.
            if (!autorizacoes.Any(a => a.DataDeReferenciaInicial <= dataDeReferencia && a.DataDeReferenciaFinal >= dataDeReferencia))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same check as the UsuarioDTO overload, for the UsuarioBO that the session lookup
        /// returns.
        /// </summary>
        private bool isPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(DateTime dataDeReferencia, UsuarioBO usuario)
        {
            var autorizacoes = repositorio.AutorizacoesDeLancamentoForaDoPrazo.ListaAutorizacoesVigentes(usuario.Id);

            if (!autorizacoes.Any())
            {
                return false;
            }

            if (!autorizacoes.Any(a => a.DataDeReferenciaInicial <= dataDeReferencia && a.DataDeReferenciaFinal >= dataDeReferencia))
            {
                return false;
            }

            return true;
        }
    }
}
