/*
 * Tests ClienteFornecedorBO against a mocked IRepositorio: updating from the edit DTO (Pix data,
 * categories, bank accounts, change messages and CNPJ uniqueness), creating a client from the
 * sender and recipient of a CTe, and listing SPED participant field changes. Dto builds a
 * legal-entity record with Id 9, one category and one bank account, and Repo answers the CNPJ
 * lookup so duplicate detection can be steered per test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class ClienteFornecedorBOTests
	{
		static ClienteFornecedorDTO Dto(string cnpj = "11222333000181", string chavePix = "pix@acme.com") => new ClienteFornecedorDTO
		{
			Id = 9, Juridica = true, Cnpj = cnpj, Nome = "ACME", Logradouro = "RUA A", Numero = "10", IdMunicipio = 3, DataDaUltimaRevisao = D(2024, 3, 1),
			Pais = new ClienteFornecedorDTO.PaisDTO { CodigoIso = "BR" }, DadosPix = new ClienteFornecedorDTO.DadosPixDTO { Chave = chavePix },
			IdsCategorias = new List<int> { 4 },
			ContasCorrentes = new List<ClienteFornecedorDTO.ContaCorrente> { new ClienteFornecedorDTO.ContaCorrente { Id = 2, IdBanco = 1, CodigoDaAgencia = "123", NumeroDaConta = "456-7" } },
		};

		/// <summary>
		/// The lookup by the default CNPJ yields a record with the given id, or null when no id is
		/// passed, meaning no record holds that CNPJ.
		/// </summary>
		static Mock<IRepositorio> Repo(int? idDoMesmoCnpj = null)
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.ClientesFornecedores).Setup(c => c.ConsultaPeloCnpj("11222333000181")).Returns(idDoMesmoCnpj == null ? null : new ClienteFornecedorBO { Id = idDoMesmoCnpj.Value });
			return repo;
		}

		[Fact]
		public void C3_26_atualiza_cliente_com_mensagens_de_alteracao()
		{
			// The revision date in the change message is formatted by the current culture, so
			// pt-BR is set for the block and restored on dispose.
			using (new PtBr())
			{
				// Repo(9) reports the CNPJ as held by id 9, the DTO's own id, so no duplicate
				// error is raised.
				var clifor = new ClienteFornecedorBO { Repositorio = Repo(9).Object };
				clifor.Atualiza(Dto());

				Assert.Equal("ACME", clifor.Nome);
				Assert.Equal("BR", clifor.CodigoIsoDoPais);
				Assert.Equal("pix@acme.com", clifor.DadosPix.Chave);
				Assert.Equal(4, Assert.Single(clifor.Categorias).IdCategoria);
				var conta = Assert.Single(clifor.ContasCorrentes);
				Assert.Equal("456-7", conta.Numero);
				// The object starts with no revision date and no Pix key, so both changes become
				// messages joined by a newline, with "nenhuma" for the missing previous value.
				Assert.Equal("Data da última revisão alterada de nenhuma para 01/03/24\nChave pix alterada de nenhuma para pix@acme.com", clifor.MensagensDeAlteracao);
				clifor.Id = 9;
				Assert.Equal(9, conta.IdClienteFornecedor);

				var categoria = clifor.Categorias.Single();
				var duas = Dto();
				duas.IdsCategorias.Add(6);
				// Calling Atualiza twice with categories 4 and 6 must leave one entry per id and
				// keep the original object for 4, so existing categories are matched rather than
				// rebuilt.
				clifor.Atualiza(duas);
				clifor.Atualiza(duas);
				Assert.Equal(new[] { 4, 6 }, clifor.Categorias.Select(c => c.IdCategoria));
				Assert.Same(categoria, clifor.Categorias[0]);
			}
		}

		[Fact]
		public void C3_26_mensagens_so_quando_muda()
		{
			// The revision date already equals the DTO's and the Pix key is null, so nothing
			// changes and MensagensDeAlteracao stays null rather than empty.
			var clifor = new ClienteFornecedorBO { Repositorio = Repo().Object, DataDaUltimaRevisao = D(2024, 3, 1) };
			clifor.Atualiza(Dto(chavePix: null));
			Assert.Null(clifor.MensagensDeAlteracao);

			var semPix = Dto();
			semPix.DadosPix = null;
			clifor.Atualiza(semPix);
			Assert.Null(clifor.DadosPix);
			Assert.Single(clifor.ContasCorrentes);
		}

		[Theory]
		[InlineData(5, "11222333000181", "Cnpj já cadastrado!")]
		[InlineData(9, "11222333000181", null)]
		[InlineData(5, "00000000000000", null)]
		public void C3_26_cnpj_unico(int idDoOutro, string cnpj, string erro)
		{
			var repo = Repo(idDoOutro);
			// Repo only answers for the default CNPJ, so the second CNPJ gets its own lookup
			// returning the same other id.
			repo.Com(r => r.ClientesFornecedores).Setup(c => c.ConsultaPeloCnpj("00000000000000")).Returns(new ClienteFornecedorBO { Id = idDoOutro });
			// A record with a different id under the same CNPJ is refused with "Cnpj já
			// cadastrado!", while a match on the DTO's own id 9 is accepted.
			Assert.Equal(erro, Record.Exception(() => new ClienteFornecedorBO { Repositorio = repo.Object }.Atualiza(Dto(cnpj)))?.Message);
		}

		static CTeDTO.EnderecoDTO Endereco(string ibge) => new CTeDTO.EnderecoDTO
		{
			Logradouro = "AV B", Numero = "5", Bairro = "CENTRO",
			Municipio = new CTeDTO.MunicipioDTO { CodigoIbge = ibge, UnidadeDaFederacao = new CTeDTO.UnidadeDaFederacaoDTO { Pais = new CTeDTO.PaisDTO { CodigoIso = "BR" } } },
		};

		[Fact]
		public void C3_27_cria_cliente_do_remetente_e_do_destinatario_do_cte()
		{
			var repo = new Mock<IRepositorio>();
			// The sender has no IdContaCliente, so it takes the parametrized client account 112;
			// the recipient keeps its preset 115 and, having a CPF instead of a CNPJ, is not
			// Juridica.
			repo.Com(r => r.ContasContabeis).Setup(c => c.ConsultaContaParametrizada("CONTA_CONTABIL_CLIENTES")).Returns(new ContaContabilBO { Id = 112 });
			repo.Com(r => r.Municipios).Setup(m => m.ConsultaMunicipioPeloCodigoIbge("5103403")).Returns(new MunicipioBO { Id = 3 });

			var remetente = new ClienteFornecedorBO { Repositorio = repo.Object };
			remetente.Atualiza(new CTeDTO.RemetenteDTO { Cnpj = "11222333000181", Nome = "ACME", NomeFantasia = "ACME AGRO", Endereco = Endereco("5103403") });
			var destinatario = new ClienteFornecedorBO { Repositorio = repo.Object, IdContaCliente = 115 };
			destinatario.Atualiza(new CTeDTO.DestinatarioDTO { Cpf = "12345678909", Nome = "JOSÉ", Endereco = Endereco("5103403") });

			Assert.True(remetente.IsCliente && remetente.Juridica && remetente.Ativo);
			Assert.Equal(112, remetente.IdContaCliente);
			Assert.Equal(3, remetente.IdMunicipio);
			Assert.Equal("ACME AGRO", remetente.NomeFantasia);
			Assert.Equal("BR", remetente.CodigoIsoDoPais);
			Assert.False(destinatario.Juridica);
			Assert.Equal(115, destinatario.IdContaCliente);
			// An IBGE code with no municipality in the repository makes Atualiza throw a plain
			// Exception naming the code.
			var erro = Assert.Throws<Exception>(() => destinatario.Atualiza(new CTeDTO.DestinatarioDTO { Endereco = Endereco("1") }));
			Assert.Equal("Município do destinatário com código IBGE 1 não encontrado!", erro.Message);
		}

		[Fact]
		public void C3_28_detecta_alteracoes_do_participante_sped()
		{
			var repo = new Mock<IRepositorio>();
			repo.Com(r => r.Municipios).Setup(m => m.ConsultaMunicipio(3)).Returns(new MunicipioBO { CodigoIBGE = "5103403" });
			var clifor = new ClienteFornecedorBO { Repositorio = repo.Object, Id = 9, Nome = "ACME", Cnpj = "11222333000181", IdMunicipio = 3, Logradouro = "RUA A", Numero = "10" };
			var dto = Dto();
			dto.Nome = "ACME LTDA";
			dto.IdMunicipio = 4;
			dto.Bairro = "CENTRO";

			var alteracoes = clifor.DetectaAlteracoesSped(dto);

			// Only the changed name, municipality and district are reported, in field-number
			// order; the municipality's old content is the IBGE code looked up for IdMunicipio 3,
			// and the district had no previous value.
			Assert.Equal(new[] { "03", "08", "13" }, alteracoes.Select(a => a.NumeroDoCampo));
			Assert.Equal(new[] { "ACME", "5103403", null }, alteracoes.Select(a => a.ConteudoAnterior));
			Assert.All(alteracoes, a => Assert.Equal(9, a.IdClienteFornecedor));
			Assert.Equal(DateTime.Today, alteracoes[0].DataAlteracao);
		}
	}
}
