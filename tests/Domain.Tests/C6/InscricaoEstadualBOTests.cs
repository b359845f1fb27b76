/*
 * Tests the state-registration business object. Atualiza copies the DTO fields and the id of the
 * nested address, and a contingency NFe mode stamps a contingency time. That timestamp is set when
 * contingency starts, kept through repeated updates in the same mode, and cleared when the mode
 * returns to normal.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C6
{
	public class InscricaoEstadualBOTests
	{
		[Fact]
		public void C6_50_InscricaoEstadual_Atualiza_series_ambientes_e_contingencia()
		{
			var dto = new InscricaoEstadualDTO { Numero = "123456", Nome = "Matriz", IdEmpresa = 2, Ativa = true, Endereco = new EmpresaDTO.Endereco { Id = 5 }, SerieNF = "1",
				IsEmissaoDeNFeHabilitada = true, AmbienteNFe = "Produção", ModoNFe = "Contingência", PerfilEFD = "A", PossuiDireitoCreditoIcms = true,
				SerieMDFe = "2", AmbienteMDFe = "Homologação", SerieCTe = "3", ModoCTe = "Normal", IdContabilista = 8 };
			var inscricao = new InscricaoEstadualBO();

			// Captured before Atualiza, so the stamped time can be bounded from below.
			var antes = DateTime.Now;
			inscricao.Atualiza(dto);
			var contingencia = inscricao.DataEHoraContingencia;
			inscricao.Atualiza(dto);

			Assert.Equal(new object[] { "123456", "Matriz", 2, true, 5, "1", "Produção", "A", true, "2", "Homologação", "3", "Normal", 8 },
				new object[] { inscricao.Numero, inscricao.Nome, inscricao.IdEmpresa, inscricao.Ativa, inscricao.IdEndereco, inscricao.SerieNF, inscricao.AmbienteNFe, inscricao.PerfilEFD,
					inscricao.PossuiDireitoCreditoIcms, inscricao.SerieMDFe, inscricao.AmbienteMDFe, inscricao.SerieCTe, inscricao.ModoCTe, inscricao.IdContabilista });
			Assert.True(contingencia >= antes);
			// A second Atualiza while still in contingency keeps the first stamp instead of
			// renewing it.
			Assert.Equal(contingencia, inscricao.DataEHoraContingencia);
			dto.ModoNFe = "Normal";
			dto.Endereco = null;
			inscricao.Atualiza(dto);
			Assert.Null(inscricao.DataEHoraContingencia);
			// A null nested address clears the address id as well.
			Assert.Null(inscricao.IdEndereco);
		}

		[Fact]
		public void C6_50_ouvinte_le_o_endereco_novo()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.EnderecosDeEmpresas.ConsultaEndereco(It.IsAny<int>())).Returns((int id) => new Domain.ContabilidadeGerencial.EnderecoDeEmpresaBO { Id = id });
			var inscricao = new InscricaoEstadualBO { IdEndereco = 1 }.Com(repo);
			Assert.Equal(1, inscricao.Endereco.Id);
			var lidos = new List<int>();
			inscricao.PropertyChanged += (s, e) => { if (e.PropertyName == "Endereco") lidos.Add(inscricao.Endereco.Id); };
			// The handler already reads address 2, so the lookup uses the new id by the time the
			// notification arrives.
			inscricao.IdEndereco = 2;
			Assert.Equal(new[] { 2 }, lidos);
		}
	}
}
