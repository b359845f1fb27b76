using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Imobilizado;
using Xunit;

namespace Domain.Tests.C2
{
	public class ImovelRuralBOTests
	{
		[Fact]
		public void C2_32_imovel_atualiza_reaproveitando_contrapartes_e_exploracoes_pelo_id()
		{
			var imovel = new ImovelRuralBO { Id = 3 };
			var exploracao = new ImovelRuralBO.Exploracao { Id = 8 };
			imovel.AdicionaExploracao(exploracao);
			imovel.AdicionaContraparte(new ImovelRuralBO.Contraparte { Id = 9 });
			imovel.Atualiza(new ImovelRuralDTO
			{
				Nome = "Fazenda Boa Vista", Matricula = "M-12", IsHabilitadoParaLancamentos = true,
				Contrapartes = new List<ImovelRuralDTO.Contraparte> { new ImovelRuralDTO.Contraparte { Nome = "João", PercentagemDeParticipacao = 50 } },
				Exploracoes = new List<ImovelRuralDTO.Exploracao>
				{
					new ImovelRuralDTO.Exploracao { Id = 8, IdEmpresa = 1, CodigoDoTipoDeExploracao = 2, PercentagemDeParticipacao = 50 },
					new ImovelRuralDTO.Exploracao { IdEmpresa = 2, CodigoDoTipoDeExploracao = 4 }
				}
			});
			Assert.Equal(("Fazenda Boa Vista", "M-12", true), (imovel.Nome, imovel.Matricula, imovel.IsHabilitadoParaLancamentos));
			Assert.Same(exploracao, imovel.Exploracoes[0]);
			Assert.Equal(new[] { (1, true, false), (2, false, true) }, imovel.Exploracoes.Select(e => (e.IdEmpresa, e.IsCondominio, e.IsParceria)));
			var contraparte = Assert.Single(imovel.Contrapartes);
			Assert.Equal((0, "João", 50m), (contraparte.Id, contraparte.Nome, contraparte.PercentagemDeParticipacao));
			imovel.Id = 4;
			Assert.Equal(new[] { 4, 4, 4 }, imovel.Exploracoes.Select(e => e.IdImovel).Append(contraparte.IdImovel));
			imovel.RemoveExploracoes(imovel.Exploracoes.ToList());
			Assert.Empty(imovel.Exploracoes);
		}
	}
}
