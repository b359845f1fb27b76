/*
 * Tests for the rural property. Atualiza merges explorations from the DTO by id, reusing instances
 * whose id matches. It derives the condominium and partnership flags from the exploration type
 * code and pushes the property id into its children. It also checks that PropertyChanged for
 * InscricaoEstadual fires once the new inscription can already be read.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Imobilizado;
using Moq;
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
			// Exploration 8 and counterpart 9 exist before the update.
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
			// The DTO exploration with id 8 keeps the same instance.
			Assert.Same(exploracao, imovel.Exploracoes[0]);
			// Type code 2 sets IsCondominio and code 4 sets IsParceria.
			Assert.Equal(new[] { (1, true, false), (2, false, true) }, imovel.Exploracoes.Select(e => (e.IdEmpresa, e.IsCondominio, e.IsParceria)));
			// The DTO counterpart has no id, and it replaces counterpart 9 rather than being added
			// beside it.
			var contraparte = Assert.Single(imovel.Contrapartes);
			Assert.Equal((0, "João", 50m), (contraparte.Id, contraparte.Nome, contraparte.PercentagemDeParticipacao));
			imovel.Id = 4;
			// After the update, both explorations and the counterpart follow the new property id
			// 4.
			Assert.Equal(new[] { 4, 4, 4 }, imovel.Exploracoes.Select(e => e.IdImovel).Append(contraparte.IdImovel));
			imovel.RemoveExploracoes(imovel.Exploracoes.ToList());
			Assert.Empty(imovel.Exploracoes);

			var dto = new ImovelRuralDTO { Contrapartes = new List<ImovelRuralDTO.Contraparte> { new ImovelRuralDTO.Contraparte(), new ImovelRuralDTO.Contraparte() },
				Exploracoes = new List<ImovelRuralDTO.Exploracao> { new ImovelRuralDTO.Exploracao(), new ImovelRuralDTO.Exploracao() } };
			imovel.Atualiza(dto);
			imovel.Atualiza(dto);
			// Applying the same DTO twice still leaves 2 of each, so entries without an id replace
			// the old ones rather than piling up.
			Assert.Equal((2, 2), (imovel.Contrapartes.Count, imovel.Exploracoes.Count));
		}

		[Fact]
		public void C2_32_ouvinte_le_a_inscricao_nova()
		{
			var repo = Fakes.Repo();
			// The inscription lookup returns an object with whatever id was asked for.
			repo.M(r => r.InscricoesEstaduais).Setup(i => i.Consulta(It.IsAny<int>())).Returns((int id) => new Domain.Vendas.InscricaoEstadualBO { Id = id });
			var imovel = new ImovelRuralBO { Repositorio = repo.Object, IdInscricaoEstadual = 1 };
			Assert.Equal(1, imovel.InscricaoEstadual.Id);
			var lidas = new List<int>();
			// The handler reads the property during the notification.
			imovel.PropertyChanged += (s, e) => { if (e.PropertyName == "InscricaoEstadual") lidas.Add(imovel.InscricaoEstadual.Id); };
			imovel.IdInscricaoEstadual = 2;
			// The handler sees inscription 2, so the new id is already in effect when the event
			// fires.
			Assert.Equal(new[] { 2 }, lidas);
		}
	}
}
