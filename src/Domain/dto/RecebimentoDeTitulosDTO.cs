/*
 * Carries a batch receipt of receivable titles between layers as a data contract with
 * single-letter member names, so changing a DataMember Name changes the serialized form.
 * CalculaTotais rolls the per-title receipts in Recebimentos up into the header amounts. Valida
 * then checks those amounts against the titles in TitulosRecebidos, the favoured account and the
 * financial movement. For each adjustment amount that is not zero, it also runs the nested
 * ClassificacaoContabil.Valida against the supplied chart of accounts, gathering the messages into
 * one exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using DataTransfer.DTO;
using DataTransfer.Interfaces;
using Domain.entity;
using Infra.Type;
using Infra.TypeExtension;
using JetBrains.Annotations;
using PropertyChanged;

namespace Domain.dto
{
	[DataContract(Name = "DC120")]
	[AddINotifyPropertyChangedInterface]
	public class RecebimentoDeTitulosDTO
	{
		/// <summary>
		/// Backing field for DataDeRecebimento; the setter stores only the ToUtc form of the
		/// assigned value, also on deserialization, since the DataMember sits on the property.
		/// </summary>
		private DateTime dataDeRecebimento;

		[DataMember(Name = "A")]
		public bool IsConsolidado { get; set; }
		
		[DataMember(Name ="B", EmitDefaultValue = false)]
		public ExtendedBindingList<RecebimentoDeTitulo> Recebimentos { get; set; }
		
		[DataMember(Name = "C", EmitDefaultValue = false)]
		public List<ContaAReceber> TitulosRecebidos { get; set; }
		
		[DataMember(Name = "D")]
		public DateTime DataDeRecebimento
		{
			get { return dataDeRecebimento;}
			set { dataDeRecebimento = value.ToUtc(); }
		}
		
		[DataMember(Name = "E")]
		public int IdContaFavorecida { get; set; }
		
		[DataMember(Name = "F")]
		public decimal ValorDaMovimentacaoFinanceira { get; set; }
		
		[DataMember(Name = "G", EmitDefaultValue = false)]
		public string NumeroDoDocumentoBancario { get; set; }
		
		[DataMember(Name = "H", EmitDefaultValue = false)]
		public string NumeroDoCheque { get; set; }

		[DataMember(Name = "I")]
		public decimal ValorPrincipal { get; set; }
		
		[DataMember(Name = "J")]
		public decimal ValorDosDescontos { get; set; }
		
		[DataMember(Name = "K")]
		public decimal ValorDaMulta { get; set; }
		
		[DataMember(Name = "L")]
		public decimal ValorDosJuros { get; set; }
		
		[DataMember(Name = "M")]
		public decimal ValorDeOutrosAcrescimos { get; set; }
		
		[DataMember(Name = "N")]
		public decimal ValorDaVariacaoCambial { get; set; }
		
		[DataMember(Name = "O")]
		public decimal ValorParaRecebimento { get; set; }
		
		[DataMember(Name = "P", EmitDefaultValue = false)]
		public string NumeroDaLiquidacao { get; set; }
		
		[DataMember(Name = "Q", EmitDefaultValue = false)]
		public string NumeroDaDotacao { get; set; }
		
		[DataMember(Name = "R", EmitDefaultValue = false)]
		public ClassificacaoContabil ClassificacaoDesconto { get; set; }
		
		[DataMember(Name = "S", EmitDefaultValue = false)]
		public ClassificacaoContabil ClassificacaoMulta { get; set; }
		
		[DataMember(Name= "T", EmitDefaultValue = false)]
		public ClassificacaoContabil ClassificacaoJuros { get; set; }
		
		[DataMember(Name = "U", EmitDefaultValue = false)]
		public ClassificacaoContabil ClassificacaoOutrosAcrescimos { get; set; }
		
		[DataMember(Name = "V", EmitDefaultValue = false)]
		public ClassificacaoContabil ClassificacaoVariacaoCambial { get; set; }

		/// <summary>
		/// Accounting account chosen for one adjustment (discount, fine, interest, other additions
		/// or exchange variation), with the business unit and cost center it carries; Referencia
		/// names it in error messages.
		/// </summary>
		[DataContract(Name = "DC121")]
        [AddINotifyPropertyChangedInterface]
		public class ClassificacaoContabil : DTOBase
		{
			[DataMember(Name = "A", EmitDefaultValue = false)]
			public string Referencia { get; set; }
			
			[DataMember(Name = "B", EmitDefaultValue = false)]
			public int IdConta { get; set; }
			
			[DataMember(Name = "C", EmitDefaultValue = false)]
			public int CodigoReduzidoDaConta { get; set; }
			
			[DataMember(Name = "D", EmitDefaultValue = false)]
			public string NomeDaConta { get; set; }
			
			[DataMember(Name = "E", EmitDefaultValue = false)]
			public bool ExigeUnidadeDeNegocio { get; set; }
			
			[DataMember(Name = "F", EmitDefaultValue = false)]
			public bool ExigeCentroDeCustos { get; set; }
			
			[DataMember(Name = "G", EmitDefaultValue = false)]
			public int? IdUnidadeDeNegocio { get; set; }
			
			[DataMember(Name = "H", EmitDefaultValue = false)]
			public string NomeDaUnidadeDeNegocio { get; set; }
			
			[DataMember(Name = "I", EmitDefaultValue = false)]
			public int? IdCentroDeCusto { get; set; }
			
			[DataMember(Name = "J", EmitDefaultValue = false)]
			public string NomeDoCentroDeCusto { get; set; }
			
			/// <summary>
			/// Missing, unknown or non-analytic accounts throw at once; business unit and cost
			/// center problems are collected and thrown together at the end.
			/// </summary>
			public void Valida(IEnumerable<ContaContabilDTO> contasContabeis)
			{
				var erros = new StringBuilder();

				if (this.IdConta == 0)
				{
					throw new Exception("Conta para " + Referencia + " não informada!");
				}

				// An empty list stops here with the not-registered message, before Max below could
				// run on an empty sequence.
				ContaContabilDTO conta = contasContabeis.Where(c => c.Id == this.IdConta).FirstOrDefault();
				if(conta == null)
				{
					throw new Exception("A conta informada para " + Referencia + " não consta no cadastro!");
				}

				// An account counts as analytic only if its Grau equals the highest Grau in the
				// whole list, e.g. with grades 1 to 4 an account of grade 3 is rejected.
				int grauMaximo = contasContabeis.Select(c => c.Grau).Max();
				if(conta.Grau < grauMaximo)
				{
					throw new Exception("A conta informada para " + this.Referencia + " não é analítica!");
				}

				// A business unit is demanded only when the account requires one and no cost
				// center; if it requires both, only the cost center is checked as mandatory.
				if (!conta.ExigeCentroDeCustos && conta.ExigeUnidadeDeNegocios)
                {
					if(!this.IdUnidadeDeNegocio.HasValue || this.IdUnidadeDeNegocio.Value == 0)
                    {
						erros.AppendLine("Unidade de negócio para " + this.Referencia + " não informada!");
                    }
                }

				// When the account does not require a business unit, any positive id is flagged;
				// null or zero pass.
				if(!conta.ExigeUnidadeDeNegocios)
                {
					if(this.IdUnidadeDeNegocio.HasValue)
					{
						if(this.IdUnidadeDeNegocio.Value > 0)
						{
							erros.AppendLine("Unidade de negócio desnecessária para " + this.Referencia + "!");
						}
					}
                }

				if(conta.ExigeCentroDeCustos)
                {
					if(!this.IdCentroDeCusto.HasValue || this.IdCentroDeCusto.Value == 0)
                    {
						erros.AppendLine("Centro de custos para " + this.Referencia + " não informado!");
                    }
                }

				if(!conta.ExigeCentroDeCustos)
				{
					if (this.IdCentroDeCusto.HasValue)
					{
						if (this.IdCentroDeCusto.Value > 0)
						{
							erros.AppendLine("Centro de custos desnecessário para " + this.Referencia + "!");
						}
					}
				}

				if (erros.Length > 0)
					throw new Exception(erros.ToString());
			}
		}
		
		/// <summary>
		/// Recebimentos must be set. ValorParaRecebimento = principal - discounts + fine + interest
		/// + other additions + exchange variation, e.g. 100 - 5 + 2 + 1 + 0 + 0 = 98.
		/// </summary>
		public void CalculaTotais()
		{
			this.ValorPrincipal = this.Recebimentos.Sum(c => c.ValorPrincipal);
			this.ValorDosDescontos = this.Recebimentos.Sum(c => c.ValorDosDescontos);
			this.ValorDaMulta = this.Recebimentos.Sum(c => c.ValorDaMulta);
			this.ValorDosJuros = this.Recebimentos.Sum(c => c.ValorDosJuros);
			this.ValorDeOutrosAcrescimos = this.Recebimentos.Sum(c => c.ValorDeOutrosAcrescimos);
			this.ValorDaVariacaoCambial = this.Recebimentos.Sum(c => c.ValorDaVariacaoCambial);
			this.ValorParaRecebimento = this.ValorPrincipal - this.ValorDosDescontos + this.ValorDaMulta + this.ValorDosJuros + this.ValorDeOutrosAcrescimos + this.ValorDaVariacaoCambial;
		}
		
		/// <summary>
		/// Collects each failed rule into one message and throws once at the end, except that a
		/// receipt without exactly one matching title makes Single throw straight out. Amounts are
		/// read as stored, so CalculaTotais must run first for the header totals to reflect
		/// Recebimentos.
		/// </summary>
		public void Valida(IEnumerable<ContaContabilDTO> contasContabeis)
		{
			var erros = new StringBuilder();

			// Comparing with a null maximum yields false, so the date check is then skipped.
			DateTime? dataMaximaTitulos = TitulosRecebidos.Max(t => t.DataEmissao);
			if(DataDeRecebimento < dataMaximaTitulos)
			{
				erros.AppendLine("Data de recebimento inferior à data de emissão!");
			}

			if (this.Recebimentos.Where(recebimento => recebimento.ValorParaRecebimento < 0).Any())
			{
				erros.AppendLine("Recebimento(s) com valor negativo!");
			}

			foreach (var recebimento in this.Recebimentos)
			{
				// Only the first receipt whose principal exceeds its title's
				// ValorPrincipalAReceber is reported; break stops the loop.
				ContaAReceber contaAReceber = this.TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).Single();
				if(recebimento.ValorPrincipal > contaAReceber.ValorPrincipalAReceber)
				{
					erros.AppendLine("Valor principal superior ao saldo a receber!");
					break;
				}
			}

			if (this.IdContaFavorecida == 0)
			{
				erros.AppendLine("Conta favorecida não informada!");
			}

			// A movement value of zero or less skips the comparison, so only a positive movement
			// value is checked against the total to receive.
			if (this.ValorDaMovimentacaoFinanceira > 0)
            {
				if(this.ValorParaRecebimento != this.ValorDaMovimentacaoFinanceira)
                {
					erros.AppendLine("Valor da baixa não corresponde ao valor do lançamento financeiro!");
                }
            }

			// Each classification is validated only when its amount is nonzero, and its exception
			// message is appended instead of ending Valida, so one call reports problems in
			// several classifications.
			if(this.ValorDosDescontos != 0)
			{
				try
				{
					this.ClassificacaoDesconto.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}
			}

			if(this.ValorDaMulta != 0)
			{
				try
				{
					this.ClassificacaoMulta.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}
			}

			if(this.ValorDosJuros != 0)
			{
				try
				{
					this.ClassificacaoJuros.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}
			}

			if(this.ValorDeOutrosAcrescimos != 0)
			{
				try
				{
					this.ClassificacaoOutrosAcrescimos.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}
			}

			if(this.ValorDaVariacaoCambial != 0)
			{
				try
				{
					this.ClassificacaoVariacaoCambial.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.AppendLine(ex.Message);
				}
			}

			if (erros.Length > 0)
				throw new Exception(erros.ToString());
		}
    }
}
