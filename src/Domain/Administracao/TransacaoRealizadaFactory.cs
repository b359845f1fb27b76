/*
 * Builds records of a transaction a user carried out on a screen, either as a
 * TransacaoRealizadaDTO or as a TransacaoRealizadaBO. The overloads differ only in where the user,
 * IP and computer name come from (a Session, CredenciaisDeUsuario or a plain user name) and in
 * whether an origin id, description and duration are given. DataEHora is always the local
 * DateTime.Now at the moment of the call. Duracao is a DateTime, so a TimeSpan duration is turned
 * into a time of day on the current date.
 */
using System;
using Domain.dto;

namespace Domain.Administracao
{
    using DataTransfer.DTO;

    public class TransacaoRealizadaFactory
    {
        /// <summary>
        /// session.Usuario.Nome is read directly, so a null session or user throws. The duration
        /// goes through text: 1.5 seconds becomes "00:00:01.5000000", and Convert.ToDateTime parses
        /// that time-only string onto today's date.
        /// </summary>
        public TransacaoRealizadaDTO Cria(Session session, string nomeDaTela, string nomeDaTransacao, TimeSpan duracao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                Duracao = Convert.ToDateTime(duracao.ToString())
            };
        }

        public TransacaoRealizadaDTO Cria(Session session, string nomeDaTela, string nomeDaTransacao, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Descricao = descricao
            };
        }

        public TransacaoRealizadaDTO Cria(Session session, string nomeDaTela, string nomeDaTransacao, int idOrigem, TimeSpan duracao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                IdOrigem = idOrigem,
                Duracao = Convert.ToDateTime(duracao.ToString())
            };
        }

        public TransacaoRealizadaDTO Cria(Session session, string nomeDaTela, string nomeDaTransacao, int idOrigem, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = session.EnderecoIpDoComputadorCliente,
                NomeDoComputador = session.NomeDoComputadorCliente,
                NomeDoUsuario = session.Usuario.Nome,
                IdOrigem = idOrigem,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Descricao = descricao
            };
        }

        /// <summary>
        /// The IP, computer name and user name come from the credentials instead of a session; no
        /// origin id is set.
        /// </summary>
        public TransacaoRealizadaDTO Cria(CredenciaisDeUsuario credenciais, string nomeDaTela, string nomeDaTransacao, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = credenciais.EnderecoIpDoComputadorCliente,
                NomeDoComputador = credenciais.NomeDoComputadorCliente,
                NomeDoUsuario = credenciais.NomeDoUsuario,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Descricao = descricao
            };
        }

        /// <summary>
        /// No client data is available here, so Ip and NomeDoComputador are empty strings.
        /// DateTime.Today (midnight) is the value a zero duration would give in the other
        /// overloads, since "00:00:00" parses to today at 00:00.
        /// </summary>
        public TransacaoRealizadaDTO Cria(string nomeDoUsuario, string nomeDaTela, string nomeDaTransacao, int idOrigem, string descricao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = String.Empty,
                NomeDoComputador = String.Empty,
                NomeDoUsuario = nomeDoUsuario,
                IdOrigem = idOrigem,
                Duracao = DateTime.Today,
                Descricao = descricao
            };
        }

        /// <summary>
        /// Same as the overload above, but Duracao encodes the given duration as a time of day on
        /// the current date.
        /// </summary>
        public TransacaoRealizadaDTO Cria(string nomeDoUsuario, string nomeDaTela, string nomeDaTransacao, int idOrigem, TimeSpan duracao, string descricao)
        {
            return new TransacaoRealizadaDTO
            {
                DataEHora = DateTime.Now,
                Duracao = Convert.ToDateTime(duracao.ToString()),
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = String.Empty,
                NomeDoComputador = String.Empty,
                NomeDoUsuario = nomeDoUsuario,
                IdOrigem = idOrigem,
                Descricao = descricao
            };
        }

        /// <summary>
        /// Fills the same fields as the DTO overload without a duration, but returns a business
        /// object; no Repositorio is assigned.
        /// </summary>
        public Administracao.TransacaoRealizadaBO CriaTransacao(string nomeDoUsuario, string nomeDaTela, string nomeDaTransacao, int idOrigem, string descricao)
        {
            return new TransacaoRealizadaBO()
            {
                DataEHora = DateTime.Now,
                Tela = nomeDaTela,
                Transacao = nomeDaTransacao,
                Ip = String.Empty,
                NomeDoComputador = String.Empty,
                NomeDoUsuario = nomeDoUsuario,
                IdOrigem = idOrigem,
                Duracao = DateTime.Today,
                Descricao = descricao
            };
        }
    }
}
