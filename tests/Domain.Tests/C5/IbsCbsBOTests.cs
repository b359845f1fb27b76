/*
 * Checks that IbsCbsBO.Atualiza flattens the nested IbsCbsDTO groups into its flat nullable
 * fields: general regime, presumed credits, single-phase, credit transfer and the free-zone
 * credit. It also checks that fields whose group is absent in a later DTO come back null.
 */
using Domain.Vendas;
using Xunit;
using static DataTransfer.DTO.IbsCbsIsDTO;

namespace Domain.Tests.C5
{
	public class IbsCbsBOTests
	{
		[Fact]
		public void C5_61_Atualiza_achata_os_grupos_do_ibs_cbs()
		{
			var ibsCbs = new IbsCbsBO();
			ibsCbs.Atualiza(new IbsCbsDTO
			{
				Origem = "NotaFiscalDeSaida", IdOrigem = 9,
				SituacaoTributaria = new DataTransfer.DTO.SituacaoTributariaDTO { Id = 200 }, ClasseTributaria = new DataTransfer.DTO.ClasseTributariaDTO { Id = 7 },
				IbsCbsRegimeGeral = new RegimeGeralDTO
				{
					ValorBcIbsCbs = 1000m, ValorIbs = 1.5m,
					IbsDaUF = new TributoDTO { Aliquota = 0.1m, ValorTributo = 1m, Diferido = new DiferimentoDTO { PercDiferimento = 10m, ValorDiferimento = 0.1m } },
					IbsDoMunicipio = new TributoDTO { Aliquota = 0.05m, ValorTributo = 0.5m },
					Cbs = new TributoDTO { Aliquota = 0.9m, ValorTributo = 9m, ReducaoDeAliquota = new ReducaoDeAliquotaDTO { PercReducaoAliquota = 60m, AliquotaEfetiva = 0.36m } },
					TributacaoRegular = new TributacaoRegularDTO { IdSituacaoTributaria = 1, AliquotaCbs = 0.9m, ValorCbs = 9m }
				},
				CreditoPresumidoOperacao = new CreditoPresumidoOperacaoDTO { Codigo = "1", CreditoPresumidoCbs = new CreditoPresumidoDTO { PercentagemCredito = 2m, ValorCredito = 20m } },
				IbsCbsMonofasico = new MonofasicoDTO { IbsCbsMonofasicoPadrao = new MonofasiaDTO { QuantidadeTributada = 100m, AliquotaIbs = 0.2m }, IbsCbsMonofasicoDiferido = new MonofasiaDTO { AliquotaCbs = 5m }, TotalCbsMonofasico = 3m },
				TransferenciaDeCredito = new TransferenciaDeCreditoDTO { ValorIbs = 4m },
				CreditoPresumidoIbsZfm = new CreditoPresumidoIbsZfmDTO { CompetenciaApuracao = "2026-01", Tipo = "2", Valor = 6m }
			});

			// The tax situation and class DTOs are reduced to their Ids, 200 and 7.
			Assert.Equal(("NotaFiscalDeSaida", 9, 200, 7), (ibsCbs.Origem, ibsCbs.IdOrigem, ibsCbs.IdCstIBSCBS.Value, ibsCbs.IdClassTribIBSCBS.Value));
			// The deferral nested under IbsDaUF lands on the UF-suffixed deferral fields.
			Assert.Equal((1000m, 0.1m, 10m, 0.1m, 1m), (ibsCbs.ValorBcIbsCbs.Value, ibsCbs.AliquotaIbsUf.Value, ibsCbs.PercDiferimentoIbsUf.Value, ibsCbs.ValorDiferimentoIbsUf.Value, ibsCbs.ValorIbsUf.Value));
			Assert.Equal((0.05m, 0.5m, 1.5m), (ibsCbs.AliquotaIbsMunicipio.Value, ibsCbs.ValorIbsMunicipio.Value, ibsCbs.ValorIbs.Value));
			// The rate reduction nested under Cbs fills PercReducaoAliquotaCbs and
			// AliquotaEfetivaCbs.
			Assert.Equal((0.9m, 60m, 0.36m, 9m), (ibsCbs.AliquotaCbs.Value, ibsCbs.PercReducaoAliquotaCbs.Value, ibsCbs.AliquotaEfetivaCbs.Value, ibsCbs.ValorCbs.Value));
			// Cbs carried no Diferido group, so its deferral percentage stays null.
			Assert.Null(ibsCbs.PercDiferimentoCbs);
			Assert.Equal(("1", 2m, 20m), (ibsCbs.CodigoCredPresOper, ibsCbs.PercCredPresCbs.Value, ibsCbs.ValorCredPresCbs.Value));
			// The deferred single-phase group's AliquotaCbs of 5 is stored as
			// PercDiferimentoCbsMonofasia.
			Assert.Equal((100m, 0.2m, 5m, 3m), (ibsCbs.QBcMonofasia.Value, ibsCbs.AliquotaAdRemIbs.Value, ibsCbs.PercDiferimentoCbsMonofasia.Value, ibsCbs.ValorTotalCbsMonofasicaItem.Value));
			Assert.Equal((4m, "2026-01", "2", 6m), (ibsCbs.ValorIbsTransferido.Value, ibsCbs.CompetApurCredPresIbsZfm, ibsCbs.TipoCredPresIbsZfm, ibsCbs.ValorCredPresIbsZfm.Value));
			Assert.Equal((1, 0.9m, 9m), (ibsCbs.IdCstRegularIbsCbs.Value, ibsCbs.AliquotaRegularCbs.Value, ibsCbs.ValorRegularCbs.Value));

			// A DTO with only Origem clears the values set by the previous call, so nothing from
			// that call leaks into this update.
			ibsCbs.Atualiza(new IbsCbsDTO { Origem = "X" });
			Assert.Null(ibsCbs.AliquotaCbs);
			Assert.Null(ibsCbs.IdCstIBSCBS);
			Assert.Null(ibsCbs.QBcMonofasia);

			ibsCbs.Atualiza(new IbsCbsDTO { IbsCbsRegimeGeral = new RegimeGeralDTO { ValorIbs = 2m, TributacaoRegular = new TributacaoRegularDTO { ValorCbs = 3m } } });
			// ValorIbs comes from the regime group itself, ValorCbs stays null without a Cbs
			// group, and ValorRegularCbs reads the regular-taxation group.
			Assert.Equal((2m, null, 3m), (ibsCbs.ValorIbs.Value, ibsCbs.ValorCbs, ibsCbs.ValorRegularCbs.Value));
		}
	}
}
