/*
 * Records a permission for one user to post entries outside the normal deadline. It stores two
 * date ranges, one for reference and one for validity, along with who created it, when, and why.
 * Autoriza fills these fields from a DTO, stamps the current local time, and assigns a new Uid.
 * Cancela marks the permission as cancelled once, recording the cancelling user and the time. A
 * second cancellation is rejected with an exception.
 */
namespace Domain.ContabilidadeGerencial
{
	using System;
	using DataTransfer.DTO;

	public class AutorizacaoDeLancamentoForaDoPrazoBO : BasicBO
	{
		private int idUsuario;
		private DateTime dataDeReferenciaInicial;
		private DateTime dataDeReferenciaFinal;
		private DateTime dataDeVigenciaInicial;
		private DateTime dataDeVigenciaFinal;
		private DateTime dataEHoraDaCriacao;
		/// <summary>
		/// This field stays null while the permission is active; Cancela sets it together with
		/// idUsuarioCancelador, and that non-null value is the test for an existing cancellation.
		/// </summary>
		private DateTime? dataEHoraDoCancelamento;
		private int idUsuarioCriador;
		private int? idUsuarioCancelador;
		private string motivo;
		public int IdUsuario
		{
			get
			{
				return this.idUsuario;
			}
			set
			{
				// The local variable refers to this same instance, so ln is called on this object
				// just as in the other setters.
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (this.idUsuario != value)
				{
					this.idUsuario = value;
					lancamentoForaDoPrazoBo.ln(jr.IdUsuario);
				}

			}
		}

		public DateTime DataDeReferenciaInicial
		{
			get
			{
				return this.dataDeReferenciaInicial;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!DateTime.Equals(this.dataDeReferenciaInicial, value))
				{
					this.dataDeReferenciaInicial = value;
					lancamentoForaDoPrazoBo.ln(jr.DataDeReferenciaInicial);
				}

			}
		}

		public DateTime DataDeReferenciaFinal
		{
			get
			{
				return this.dataDeReferenciaFinal;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!DateTime.Equals(this.dataDeReferenciaFinal, value))
				{
					this.dataDeReferenciaFinal = value;
					lancamentoForaDoPrazoBo.ln(jr.DataDeReferenciaFinal);
				}

			}
		}

		public DateTime DataDeVigenciaInicial
		{
			get
			{
				return this.dataDeVigenciaInicial;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!DateTime.Equals(this.dataDeVigenciaInicial, value))
				{
					this.dataDeVigenciaInicial = value;
					lancamentoForaDoPrazoBo.ln(jr.DataDeVigenciaInicial);
				}

			}
		}

		public DateTime DataDeVigenciaFinal
		{
			get
			{
				return this.dataDeVigenciaFinal;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!DateTime.Equals(this.dataDeVigenciaFinal, value))
				{
					this.dataDeVigenciaFinal = value;
					lancamentoForaDoPrazoBo.ln(jr.DataDeVigenciaFinal);
				}

			}
		}

		public DateTime DataEHoraDaCriacao
		{
			get
			{
				return this.dataEHoraDaCriacao;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!DateTime.Equals(this.dataEHoraDaCriacao, value))
				{
					this.dataEHoraDaCriacao = value;
					lancamentoForaDoPrazoBo.ln(jr.DataEHoraDaCriacao);
				}

			}
		}

		public DateTime? DataEHoraDoCancelamento
		{
			get
			{
				return this.dataEHoraDoCancelamento;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				// Nullable.Equals treats two nulls as equal and treats null and a value as
				// different, so clearing a value that is already null makes no ln call.
				if (!Nullable.Equals<DateTime>(this.dataEHoraDoCancelamento, value))
				{
					this.dataEHoraDoCancelamento = value;
					lancamentoForaDoPrazoBo.ln(jr.DataEHoraDoCancelamento);
				}

			}
		}

		public int IdUsuarioCriador
		{
			get
			{
				return this.idUsuarioCriador;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (this.idUsuarioCriador != value)
				{
					this.idUsuarioCriador = value;
					lancamentoForaDoPrazoBo.ln(jr.IdUsuarioCriador);
				}

			}
		}

		public int? IdUsuarioCancelador
		{
			get
			{
				return this.idUsuarioCancelador;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!Nullable.Equals<int>(this.idUsuarioCancelador, value))
				{
					this.idUsuarioCancelador = value;
					lancamentoForaDoPrazoBo.ln(jr.IdUsuarioCancelador);
				}

			}
		}

		public string Motivo
		{
			get
			{
				return this.motivo;
			}
			set
			{
				AutorizacaoDeLancamentoForaDoPrazoBO lancamentoForaDoPrazoBo = this;

				if (!string.Equals(this.motivo, value, StringComparison.Ordinal))
				{
					this.motivo = value;
					lancamentoForaDoPrazoBo.ln(jr.Motivo);
				}

			}
		}

		/// <summary>
		/// Copies the start and end of the DTO's PeriodoDeReferencia and PeriodoDeVigencia into the
		/// four date properties. The creator comes from the argument, not from the DTO. Nothing
		/// here checks that a start date comes before its end date.
		/// </summary>
		public void Autoriza(AutorizacaoDeLancamentoForaDoPrazoDTO autorizacaoDTO, int idUsuarioCriador)
		{
			this.DataDeReferenciaInicial = autorizacaoDTO.PeriodoDeReferencia.DataInicial;
			this.DataDeReferenciaFinal = autorizacaoDTO.PeriodoDeReferencia.DataFinal;
			this.DataDeVigenciaInicial = autorizacaoDTO.PeriodoDeVigencia.DataInicial;
			this.DataDeVigenciaFinal = autorizacaoDTO.PeriodoDeVigencia.DataFinal;
			// DateTime.Now is local server time, and the same clock is used for the cancellation
			// time.
			this.DataEHoraDaCriacao = DateTime.Now;
			this.IdUsuario = autorizacaoDTO.IdUsuario;
			this.IdUsuarioCriador = idUsuarioCriador;
			this.Motivo = autorizacaoDTO.Motivo;
			// Each call generates a fresh Guid, so calling Autoriza again on the same object
			// replaces the Uid.
			this.Uid = Guid.NewGuid();
		}

		/// <summary>
		/// Cancelling is allowed only once; the check uses DataEHoraDoCancelamento alone, not
		/// IdUsuarioCancelador.
		/// </summary>
		public void Cancela(int idUsuarioCancelador)
		{
			if (this.DataEHoraDoCancelamento.HasValue)
			{
				throw new Exception(string.Format("A autorização {0} já está cancelada!", this.Id));
			}

			// The time is set before the cancelling user, and each setter calls ln separately.
			this.DataEHoraDoCancelamento = new DateTime?(DateTime.Now);
			this.IdUsuarioCancelador = new int?(idUsuarioCancelador);
		}
	}
}
