/*
 * Holds an anotação tied to an object (IdObjeto) through a vinculo. Its setters call ln only when
 * a value really differs. Atualiza copies a DTO through those setters. CriaEmail loads an e-mail
 * account, builds SMTP parameters from it and the note, and then records the sending in Texto.
 */
using System;
using System.Linq;

using Constants.VO;

using Infra.Email;

using DataTransfer.DTO;

namespace Domain.Anotacoes
{
	public class AnotacaoBO : BasicBO
	{
		private int? idMotivo;
		public int? IdMotivo
		{
			get { return idMotivo; }
			set
			{
				// Nullable.Equals treats two nulls as equal and null against a value as different,
				// so only a real change reaches ln.
				if (Nullable.Equals(idMotivo, value)) { return; }
				idMotivo = value;
				ln(jr.IdMotivo);
			}
		}

		private int idVinculo;
		public int IdVinculo
		{
			get { return idVinculo; }
			set
			{
				if (idVinculo == value) { return; }
				idVinculo = value;
				// Vinculo is computed from IdVinculo, so both names are passed to ln on each
				// change.
				ln(jr.Vinculo);
				ln(jr.IdVinculo);
			}
		}

		private int idObjeto;
		public int IdObjeto
		{
			get { return idObjeto; }
			set
			{
				if (idObjeto == value) { return; }
				idObjeto = value;
				ln(jr.IdObjeto);
			}
		}

		private DateTime dataDeCriacao;
		public DateTime DataDeCriacao
		{
			get { return dataDeCriacao; }
			set
			{
				if (DateTime.Equals(dataDeCriacao, value)) { return; }
				dataDeCriacao = value;
				ln(jr.DataDeCriacao);
			}
		}

		private int idUsuario;
		public int IdUsuario
		{
			get { return idUsuario; }
			set
			{
				if (idUsuario == value) { return; }
				idUsuario = value;
				ln(jr.IdUsuario);
			}
		}

		private string texto;
		public string Texto
		{
			get { return texto; }
			set
			{
				if (String.Equals(texto, value, StringComparison.Ordinal)) { return; }
				texto = value;
				ln(jr.Texto);
			}
		}

		private DateTime? dataDeAlteracao;
		public DateTime? DataDeAlteracao
		{
			get { return dataDeAlteracao; }
			set
			{
				if (Nullable.Equals(dataDeAlteracao, value)) { return; }
				dataDeAlteracao = value;
				ln(jr.DataDeAlteracao);
			}
		}

		// Concretos

		public VinculoDeAnotacaoVO Vinculo
		{
			get
			{
				return VinculoDeAnotacaoVO.Vinculo(IdVinculo);
			}
		}

		// Métodos 

		public void Atualiza(AnotacaoDTO anotacaoDTO)
		{
			// Each field goes through its setter, so fields that already match the DTO cause no ln
			// call.
			DataDeAlteracao = anotacaoDTO.DataDeAlteracao;
			DataDeCriacao = anotacaoDTO.DataDeCriacao;
			IdMotivo = anotacaoDTO.IdMotivo;
			IdObjeto = anotacaoDTO.IdObjeto;
			IdUsuario = anotacaoDTO.IdUsuario;
			IdVinculo = anotacaoDTO.IdVinculo;
			Texto = anotacaoDTO.Texto;
		}

		public ParametrosParaEMail CriaEmail(int idContaDeEmail, string destinatarios)
		{
			Domain.Administracao.ContaDeEmailBO contaDeEmail = repositorio.ContasDeEmails.ConsultaConta(idContaDeEmail);
			// A missing account stops with an exception before any parameters are built.
			if (contaDeEmail == null) { throw new Exception("Conta de e-mail não encontrada!"); }
			contaDeEmail.Repositorio = repositorio;

			// Recipients are split on ';' with empty parts kept, so "a@x;b@y" gives two entries
			// and a trailing ';' adds an empty one. The subject is the vinculo name, a space and
			// IdObjeto, and the account's Descricao follows the text after a blank line.
			ParametrosParaEMail email =
			   new ParametrosParaEMail
			   {
				   Host = contaDeEmail.ServidorSMTP,
				   Porta = contaDeEmail.Porta,
				   NomeDoUsuario = contaDeEmail.Usuario,
				   Senha = contaDeEmail.Senha,
				   Token = contaDeEmail.Token,
				   IsSslHabilitado = contaDeEmail.IsSslHabilitado,
				   Remetente = contaDeEmail.Usuario,
				   Destinatarios = destinatarios.Split(';').ToList(),
				   EmailsParaResposta = contaDeEmail.EmailParaResposta,
				   Assunto = $"{Vinculo.Nome} {IdObjeto}",
				   Texto = Texto + "\r\n\r\n" + contaDeEmail.Descricao
			   };

			// This runs after the parameters are built, so the note goes into the stored Texto but
			// not into this e-mail. Each call adds another note.
			Texto += $"\r\nEnviado a {destinatarios} em {DateTime.Now:dd/MM/yyyy HH:mm}";

			return email;
		}
	}
}
