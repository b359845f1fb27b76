/*
 * Tests the manifest business object. Atualiza fills the header and builds the notes with their
 * transport units, CTes, drivers, vehicles, insurance and predominant product from a nested DTO,
 * and ids set later flow down to those children. The status string then moves through the
 * registration methods for transmission, rejection, authorisation, closing and cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Vendas;
using Moq;
using Xunit;
using D = DataTransfer.DTO.MDFeDTO;

namespace Domain.Tests.C6
{
	public class MDFeBOTests
	{
		/// <summary>
		/// Builds one note with one transport unit, plus one CTe, one driver, one vehicle with no
		/// owner, and full insurance and product data; D aliases the manifest DTO.
		/// </summary>
		static D Dto() => new D
		{
			NumeroDoManifesto = "15", SerieDoManifesto = "1", SituacaoMDFe = "Digitado", IdEmpresa = 2, IdInscricaoEstadual = 3, Modal = 1,
			MunicipioDeOrigem = new MunicipioDTO { Id = 10 }, MunicipioDeDestino = new MunicipioDTO { Id = 20 },
			NotasFiscais = new List<D.NotaFiscal> { new D.NotaFiscal { Id = 4, ChaveDeAcesso = "4324", Valor = 900m, MunicipioDeDescarga = new MunicipioDTO { CodigoIbge = "4314902", Nome = "Porto Alegre" },
				UnidadesDeTransporte = new List<D.NotaFiscal.UnidadeDeTransporte> { new D.NotaFiscal.UnidadeDeTransporte { IdentificacaoDaUnidade = "ABC1D23", QuantidadeRateada = 30m } } } },
			CTes = new List<D.CTe> { new D.CTe { IdCTe = 8 } },
			Condutores = new List<D.Condutor> { new D.Condutor { IdCondutor = 6 } },
			Veiculos = new List<D.Veiculo> { new D.Veiculo { IdVeiculo = 9, IdProprietario = null } },
			InfoSeguro = new D.Seguro { NumeroDaApolice = "AP-1", InfoResponsavel = new D.Seguro.ResponsavelSeguro { Cnpj = "1" }, InfoSeguradora = new D.Seguro.Seguradora { Nome = "Seg" } },
			InfoProdutoPredominante = new D.ProdutoPredominante { Descricao = "Soja", Ncm = "12019000", CepCarregamento = "99010000" },
		};

		[Fact]
		public void C6_28_Atualiza_monta_cabecalho_notas_unidades_ctes_condutores_veiculos_seguro_e_produto()
		{
			var mdfe = new MDFeBO();
			mdfe.Atualiza(Dto());
			// Calling Atualiza twice still leaves a single note, so the collections are rebuilt
			// rather than appended to.
			mdfe.Atualiza(Dto());
			mdfe.Id = 77;
			var nota = Assert.Single(mdfe.NotasFiscais);
			// The note Id is set after Atualiza to check that it reaches the transport unit.
			nota.Id = 40;

			Assert.Equal(new object[] { "15", 10, 20, "Digitado" }, new object[] { mdfe.NumeroDoManifesto, mdfe.IdMunicipioOrigem, mdfe.IdMunicipioDestino, mdfe.SituacaoMDFe });
			// The note flattens the unloading municipality's code and name, takes the loading
			// postcode from the predominant product, and holds the manifest Id 77 set afterwards.
			Assert.Equal(new object[] { "4324", "4314902", "Porto Alegre", "99010000", 900m, 77 }, new object[] { nota.ChaveDeAcesso, nota.CodigoDoMunicipioDescarga, nota.NomeDoMunicipioDescarga, nota.CepCarregamento, nota.Valor, nota.IdMDFe });
			var unidade = Assert.Single(nota.UnidadesDeTransporte);
			Assert.Equal(("ABC1D23", 30m, 40), (unidade.IdentificacaoDaUnidade, unidade.QuantidadeRateada, unidade.IdNotaFiscal));
			Assert.Equal(8, Assert.Single(mdfe.CTes).IdCTe);
			Assert.Equal((6, 77), (Assert.Single(mdfe.Condutores).IdCondutor, mdfe.Condutores.Single().IdMDFe));
			// A null owner in the DTO becomes 0 on the vehicle.
			Assert.Equal((9, 0, 77), (Assert.Single(mdfe.Veiculos).IdVeiculo, mdfe.Veiculos.Single().IdProprietario, mdfe.Veiculos.Single().IdMDFe));
			Assert.Equal(("AP-1", "Seg"), (mdfe.InfoSeguro.NumeroDaApolice, mdfe.InfoSeguro.InfoSeguradora.Nome));
			Assert.Equal(("Soja", 77), (mdfe.InfoProdutoPredominante.Descricao, mdfe.InfoProdutoPredominante.IdMDFe));

			mdfe.RemoveProdutoPredominante();
			mdfe.RemoveNotaFiscal(nota);
			// Removing the product leaves the reference null, and removing the note empties the
			// list.
			Assert.Null(mdfe.InfoProdutoPredominante);
			Assert.Empty(mdfe.NotasFiscais);
		}

		[Fact]
		public void C6_28_ouvinte_le_a_inscricao_nova()
		{
			var repo = Fakes.Repo();
			repo.Setup(r => r.InscricoesEstaduais.Consulta(It.IsAny<int>())).Returns((int id) => new InscricaoEstadualBO { Id = id });
			var mdfe = new MDFeBO { IdInscricaoEstadual = 1 }.Com(repo);
			Assert.Equal(1, mdfe.InscricaoEstadual.Id);
			var lidas = new List<int>();
			mdfe.PropertyChanged += (s, e) => { if (e.PropertyName == "InscricaoEstadual") lidas.Add(mdfe.InscricaoEstadual.Id); };
			// The handler already reads registration 2 when the notification for the resolved
			// registration fires.
			mdfe.IdInscricaoEstadual = 2;
			Assert.Equal(new[] { 2 }, lidas);
		}

		[Fact]
		public void C6_29_registra_os_eventos_da_sefaz()
		{
			var mdfe = new MDFeBO();
			// Each registration sets the status string; transmission also stores the receipt
			// number, and authorisation stores the emission date, access key, protocol and XML.
			mdfe.RegistraTransmissao("REC-1");
			Assert.Equal(("Transmitido", "REC-1"), (mdfe.SituacaoMDFe, mdfe.NumeroReciboSefaz));
			mdfe.RegistraRejeicao();
			Assert.Equal("Rejeitado", mdfe.SituacaoMDFe);
			mdfe.RegistraAutorizacaoDeUso(new DateTime(2024, 6, 1), "CHAVE", "PROT", "<xml/>");
			Assert.Equal(new object[] { "Autorizado", new DateTime(2024, 6, 1), "CHAVE", "PROT", "<xml/>" }, new object[] { mdfe.SituacaoMDFe, mdfe.DataDeEmissao, mdfe.ChaveDeAcesso, mdfe.NumeroProtocoloAutorizacao, mdfe.ArquivoXml });
			mdfe.RegistraEncerramento();
			Assert.Equal("Encerrado", mdfe.SituacaoMDFe);
			// Cancellation still changes the status after closing.
			mdfe.RegistraCancelamento();
			Assert.Equal("Cancelado", mdfe.SituacaoMDFe);
		}
	}
}
