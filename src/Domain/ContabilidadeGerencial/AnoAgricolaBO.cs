/*
 * Models an agricultural year: its start and end years, an active flag, a display label, and the
 * first and last dates of the year. The dates are derived by Atualiza from a month stored in the
 * system parameters, or by AlteraMesInicial from a month the caller supplies. Valida checks the
 * years against the FORMATO_ANO parameter and throws one exception listing every failure.
 * GeraLancamentoDeEncerramento uses DataFinal and AnoFormatado to build a closing accounting
 * entry. That entry zeroes each account balance passed in and sends the net difference to the
 * account configured under CONTA_CONTABIL_LUCROS.
 */
namespace Domain.ContabilidadeGerencial
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using DataTransfer.DTO;

	public class AnoAgricolaBO : BasicBO
	{
		private int anoInicial;
		private int anoFinal;
		private bool ativo;
		private string anoFormatado;
		/// <summary>
		/// DataInicial and DataFinal are derived, not validated: nothing in this class compares
		/// them with AnoFinal.
		/// </summary>
		private DateTime dataInicial;
		private DateTime dataFinal;

		public int AnoInicial
		{
			get
			{
				return this.anoInicial;
			}
			set
			{

				// Each setter stores the value and calls ln only when the value really changes, so
				// assigning the current value does nothing; every setter in these classes follows
				// this pattern.
				if (this.anoInicial != value)
				{
					this.anoInicial = value;
					this.ln(jr.AnoInicial);
				}

			}
		}

		public int AnoFinal
		{
			get
			{
				return this.anoFinal;
			}
			set
			{

				if (this.anoFinal != value)
				{
					this.anoFinal = value;
					this.ln(jr.AnoFinal);
				}

			}
		}

		public bool Ativo
		{
			get
			{
				return this.ativo;
			}
			set
			{

				if (this.ativo != value)
				{
					this.ativo = value;
					this.ln(jr.Ativo);
				}

			}
		}

		public string AnoFormatado
		{
			get
			{
				return this.anoFormatado;
			}
			set
			{

				// The comparison is ordinal and treats two nulls as equal, so replacing null with
				// null makes no ln call.
				if (!string.Equals(this.anoFormatado, value, StringComparison.Ordinal))
				{
					this.anoFormatado = value;
					this.ln(jr.AnoFormatado);
				}

			}
		}

		public DateTime DataInicial
		{
			get
			{
				return this.dataInicial;
			}
			set
			{

				if (!DateTime.Equals(this.dataInicial, value))
				{
					this.dataInicial = value;
					this.ln(jr.DataInicial);
				}

			}
		}

		public DateTime DataFinal
		{
			get
			{
				return this.dataFinal;
			}
			set
			{

				if (!DateTime.Equals(this.dataFinal, value))
				{
					this.dataFinal = value;
					this.ln(jr.DataFinal);
				}

			}
		}

		/// <summary>
		/// The system parameter is read again on every access and is not cached; new DateTime
		/// throws ArgumentOutOfRangeException if the stored value is outside 1 to 12.
		/// </summary>
		private int MesInicial
		{
			get
			{
				return repositorio.ParametrosDeSistema.ValorDeParametroAsInt("MES_INICIAL_DO_ANO_AGRICOLA");
			}
		}

		public void Atualiza(AnoAgricolaDTO anoAgricolaDTO)
		{
			this.AnoInicial = anoAgricolaDTO.AnoInicial;
			this.AnoFinal = anoAgricolaDTO.AnoFinal;
			this.AnoFormatado = anoAgricolaDTO.AnoFormatado;
			this.Ativo = anoAgricolaDTO.Ativo;
			this.TimeStamp = anoAgricolaDTO.TimeStamp;

			// A year of 1900 or less, including the default 0, leaves both dates as they were.
			// Example: AnoInicial 2023 with month 7 gives 2023-07-01 to 2024-06-30, because
			// 2024-07-01 minus one day is the last day of June.
			if (this.AnoInicial > 1900)
			{
				this.DataInicial = new DateTime(this.AnoInicial, this.MesInicial, 1);
				this.DataFinal = this.DataInicial.AddYears(1).AddDays(-1);
			}

		}

		public void AlteraMesInicial(int mesInicial)
		{
			// The range is checked here so the caller gets this message instead of the
			// ArgumentOutOfRangeException that new DateTime would throw.
			if (mesInicial < 1 || mesInicial > 12)
			{
				throw new Exception("Mês incorreto!");
			}

			// The dates are derived as in Atualiza but from the argument, which is not stored; a
			// later Atualiza call therefore recomputes them from the system parameter.
			if (this.AnoInicial > 1900)
			{
				this.DataInicial = new DateTime(this.AnoInicial, mesInicial, 1);
				this.DataFinal = this.DataInicial.AddYears(1).AddDays(-1);
			}
		}

		/// <summary>
		/// Every failed rule adds one line, and a single Exception carries them all, so the caller
		/// sees every problem at once; an AnoInicial of 0 fails both of the first two rules.
		/// </summary>
		public void Valida()
		{
			StringBuilder stringBuilder = new StringBuilder();
			string formatoAno = repositorio.ParametrosDeSistema.ValorDeParametro("FORMATO_ANO");

			if (this.AnoInicial == 0)
			{
				stringBuilder.AppendLine("Ano não informado!");
			}

			if (this.AnoInicial < 1000 || this.AnoInicial > 9999)
			{
				stringBuilder.AppendLine("O ano deve possuir 4 dígitos!");
			}

			// AnoFinal is checked only when FORMATO_ANO is exactly "aaaa/aaaa"; with any other
			// value, AnoFinal is never validated.
			if (string.Equals(formatoAno, "aaaa/aaaa", StringComparison.Ordinal) && this.AnoFinal == 0)
			{
				stringBuilder.AppendLine("Ano final não informado!");
			}

			if (string.Equals(formatoAno, "aaaa/aaaa", StringComparison.Ordinal) && (this.AnoFinal < 1000 || this.AnoFinal > 9999))
			{
				stringBuilder.AppendLine("O ano final deve possuir 4 dígitos!");
			}

			if (stringBuilder.Length > 0)
			{
				throw new Exception(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Builds a closing entry but does not save it. For each account movement it adds one leg
		/// that moves the net balance to the opposite side. It then adds a final leg on the profit
		/// and loss account for whatever difference remains, so the debit and credit totals match.
		/// An account that cannot be found, or a profit and loss account that is not configured,
		/// stops the whole process with an exception.
		/// </summary>
		public LancamentoContabilDTO GeraLancamentoDeEncerramento(int idEmpresa, List<MovimentoContabilDTO> movimentos)
		{
			var contaDeLucrosEPrejuizos = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_LUCROS");
			
			if (contaDeLucrosEPrejuizos == null)
			{
				throw new Exception("Conta de lucros e prejuízos não definida!");
			}

			contaDeLucrosEPrejuizos.Repositorio = repositorio;
			// The entry is dated on DataFinal, so the dates must already have been derived; if
			// they were not, it carries the default DateTime.
			LancamentoContabilDTO lancamentoContabilDTO = new LancamentoContabilDTO()
			{
				DataReferencia = new DateTime?(this.DataFinal),
				Historico = "ENCERRAMENTO DO EXERCÍCIO " + this.AnoFormatado,
				IdAnoAgricola = this.Id,
				IdEmpresa = idEmpresa,
				IdOrigem = idEmpresa,
				Origem = "EncerramentoDeExercicio",
				IsTransferenciaDeSaldo = true
			};

			foreach (var movimento in movimentos)
			{
				ContaContabilBO contaContabilBO = repositorio.ContasContabeis.ConsultaConta(movimento.IdConta);

				if (contaContabilBO == null)
				{
					throw new Exception(string.Format("Conta contábil {0} não encontrada!", movimento.IdConta));
				}

				// A repository the account already has is kept; otherwise the account is given
				// this object's repository.
				contaContabilBO.Repositorio = contaContabilBO.Repositorio ?? repositorio;

				// For a credit-natured account the net is credit minus debit. Example: credits
				// 1000 and debits 200 give 800, which is debited to bring the account to zero; a
				// negative net is credited as a positive amount instead.
				if (contaContabilBO.Natureza == "CREDORA")
				{
					decimal valorCredito = movimento.ValorCredito - movimento.ValorDebito;

					// Accounts whose net is zero produce no leg at all.
					if (valorCredito != new Decimal(0))
					{
						var partida = new LancamentoContabilDTO.Partida()
						{
							IdContaContabil = movimento.IdConta,
							CodigoReduzidoDaContaContabil = new int?(movimento.CodigoReduzidoDaConta),
							NomeDaContaContabil = string.Format("{0} - {1}", movimento.CodigoReduzidoDaConta, movimento.NomeDaConta),
							ValorDebito = valorCredito > new Decimal(0) ? new Decimal?(valorCredito) : new Decimal?(),
							ValorCredito = valorCredito < new Decimal(0) ? new Decimal?(-valorCredito) : new Decimal?()
						};
						
						lancamentoContabilDTO.Partidas.Add(partida);
					}
				}
				else
				{
					// Any nature other than exactly "CREDORA", including null, is handled as
					// debit-natured: a positive net is credited and a negative net is debited.
					decimal valorDebito = movimento.ValorDebito - movimento.ValorCredito;

					if (valorDebito != new Decimal(0))
					{
						var partida = new LancamentoContabilDTO.Partida()
						{
							IdContaContabil = movimento.IdConta,
							CodigoReduzidoDaContaContabil = new int?(movimento.CodigoReduzidoDaConta),
							NomeDaContaContabil = string.Format("{0} - {1}", movimento.CodigoReduzidoDaConta, movimento.NomeDaConta),
							ValorDebito = valorDebito < new Decimal(0) ? new Decimal?(-valorDebito) : new Decimal?(),
							ValorCredito = valorDebito > new Decimal(0) ? new Decimal?(valorDebito) : new Decimal?()
						};
						
						lancamentoContabilDTO.Partidas.Add(partida);
					}
				}
			}

			// Enumerable.Sum over nullable decimals skips nulls and returns 0 rather than null, so
			// the comparisons below always have values to compare.
			Decimal? totalDebitos = lancamentoContabilDTO.Debitos.Sum(c => c.ValorDebito);
			Decimal? totalCreditos = lancamentoContabilDTO.Creditos.Sum(c => c.ValorCredito);
			// The entry's Valor is the larger of the two totals, which is also the total of each
			// side once the balancing leg below is added.
			lancamentoContabilDTO.Valor = totalDebitos > totalCreditos ? totalDebitos : totalCreditos;

			// Example: legs with debits of 800 and credits of 500 make the else branch credit 300
			// to the profit and loss account, and both sides total 800; when the totals are equal,
			// no balancing leg is added.
			if (totalDebitos < totalCreditos)
			{
				var partida = new LancamentoContabilDTO.Partida()
				{
					IdContaContabil = contaDeLucrosEPrejuizos.Id,
					CodigoReduzidoDaContaContabil = new int?(contaDeLucrosEPrejuizos.CodigoReduzido),
					NomeDaContaContabil = string.Format("{0} - {1}", contaDeLucrosEPrejuizos.CodigoReduzido, contaDeLucrosEPrejuizos.Nome)
				};

				partida.ValorDebito = totalCreditos - totalDebitos;
				
				lancamentoContabilDTO.Partidas.Add(partida);
			}
			else
			{
				if (totalDebitos > totalCreditos)
				{
					var partida = new LancamentoContabilDTO.Partida()
					{
						IdContaContabil = contaDeLucrosEPrejuizos.Id,
						CodigoReduzidoDaContaContabil = new int?(contaDeLucrosEPrejuizos.CodigoReduzido),
						NomeDaContaContabil = string.Format("{0} - {1}", contaDeLucrosEPrejuizos.CodigoReduzido, contaDeLucrosEPrejuizos.Nome)
					};

					partida.ValorCredito = totalDebitos - totalCreditos;
					
					lancamentoContabilDTO.Partidas.Add(partida);
				}
			}

			return lancamentoContabilDTO;
		}
	}
}
