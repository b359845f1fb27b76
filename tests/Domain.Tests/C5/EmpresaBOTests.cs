/*
 * Covers the company business object. Atualiza merges DTO addresses by Id, and AsEmpresaDTO and
 * the address labels resolve municipality and state through the repository. CriaPermissao grants a
 * user only once, and the document and NFS-e labels derive from the nature, the document number
 * and the municipality code. The mocked repository links municipality 5 to state 51, whose
 * abbreviation feeds every "municipality - state" string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Moq;
using Xunit;

namespace Domain.Tests.C5
{
	public class EmpresaBOTests
	{
		static Moq.Mock<Domain.interfaces.IRepositorio> RepoComMunicipio()
		{
			var repo = Fakes.Repo();
			repo.Sub(r => r.Municipios).Setup(m => m.ConsultaMunicipio(5)).Returns(new MunicipioBO { Nome = "Sorriso", CodigoIBGE = "5107925", CodigoTom = "8999", IdEstado = 51 });
			repo.Sub(r => r.UnidadesDaFederacao).Setup(u => u.ConsultaUnidade(51)).Returns(new UnidadeDaFederacaoBO { Sigla = "MT" });
			return repo;
		}

		/// <summary>
		/// The only address flagged as head office; the label test relies on it being picked over a
		/// non-head-office address added before it.
		/// </summary>
		static EmpresaBO.Endereco Sede() => new EmpresaBO.Endereco { Id = 1, Logradouro = "Rua A", Numero = "10", Bairro = "Centro", Cep = "78890-000", IdMunicipio = 5, IsSede = true };

		[Fact]
		public void C5_12_Atualiza_recria_enderecos_reaproveitando_pelo_Id()
		{
			var empresa = new EmpresaBO { Id = 3 };
			var existente = Sede();
			empresa.AdicionaEnderecos(new[] { existente, new EmpresaBO.Endereco { Id = 2, Logradouro = "Velho" } });

			empresa.Atualiza(new EmpresaDTO { Nome = "Fazenda", Natureza = "JURIDICA", CnpjCpf = "12.345.678/0001-90", CodigoRegimeTributario = 3,
				MunicipioNFSe = "GIF", Enderecos = new List<EmpresaDTO.Endereco> {
					new EmpresaDTO.Endereco { Id = 1, Logradouro = "Rua B", IsSede = true },
					new EmpresaDTO.Endereco { Id = 0, Logradouro = "Rua C", IsEntrega = true } } });

			Assert.Equal("Fazenda", empresa.Nome);
			Assert.Equal(3, empresa.CodigoRegimeTributario);
			Assert.Equal(new[] { "Rua B", "Rua C" }, empresa.Enderecos.Select(e => e.Logradouro));
			// Id 1 updates the existing instance to "Rua B", Id 2 is absent from the DTO and
			// dropped, and Id 0 creates a new address.
			Assert.Same(existente, empresa.Enderecos[0]);
			// Every address, new or reused, takes the company Id 3.
			Assert.All(empresa.Enderecos, e => Assert.Equal(3, e.IdEmpresa));
			empresa.RemoveEndereco(existente);
			Assert.Equal("Rua C", Assert.Single(empresa.Enderecos).Logradouro);
		}

		[Fact]
		public void C5_13_AsEmpresaDTO_exporta_enderecos_com_municipio()
		{
			var empresa = new EmpresaBO { Id = 3, Nome = "Fazenda", Natureza = "FISICA", Repositorio = RepoComMunicipio().Object };
			empresa.AdicionaEndereco(Sede());

			var dto = empresa.AsEmpresaDTO;

			Assert.Equal("Fazenda", dto.Nome);
			// A nature of FISICA sets IsFisica and clears IsJuridica.
			Assert.True(dto.IsFisica && !dto.IsJuridica);
			var endereco = Assert.Single(dto.Enderecos);
			Assert.Equal("Sorriso", endereco.NomeDoMunicipio);
			Assert.Equal("5107925", endereco.CodigoIbgeDoMunicipio);
			Assert.Equal("8999", endereco.CodigoTomDoMunicipio);
			// The combined label joins the municipality name and the state abbreviation with " -
			// ".
			Assert.Equal("Sorriso - MT", endereco.NomeDoMunicipioESiglaDoEstado);
			Assert.Equal(3, endereco.IdEmpresa);
		}

		[Fact]
		public void C5_13_ouvinte_le_o_estado_novo()
		{
			var repo = Fakes.Repo();
			repo.Sub(r => r.UnidadesDaFederacao).Setup(u => u.ConsultaUnidade(It.IsAny<int>())).Returns((int id) => new UnidadeDaFederacaoBO { Id = id });
			var municipio = new MunicipioBO { Repositorio = repo.Object, IdEstado = 1 };
			Assert.Equal(1, municipio.Estado.Id);
			var lidos = new List<int>();
			municipio.PropertyChanged += (s, e) => { if (e.PropertyName == "Estado") lidos.Add(municipio.Estado.Id); };
			// The handler already reads state 2 when the notification for the resolved state
			// fires.
			municipio.IdEstado = 2;
			Assert.Equal(new[] { 2 }, lidos);
		}

		[Fact]
		public void C5_14_CriaPermissao_so_para_usuario_ainda_nao_autorizado()
		{
			var empresa = new EmpresaBO { Id = 3 };
			empresa.AdicionaUsuariosAutorizados(new[] { 1, 2 });

			var permissao = empresa.CriaPermissao(7);

			Assert.Equal(3, permissao.IdEmpresa);
			Assert.Equal(7, permissao.IdUsuario);
			// User 2 was already authorised and user 7 became authorised on the first call, so
			// both repeat requests return null and the list grows by exactly one.
			Assert.Null(empresa.CriaPermissao(2));
			Assert.Null(empresa.CriaPermissao(7));
			Assert.Equal(new[] { 1, 2, 7 }, empresa.IdsUsuariosAutorizados);
		}

		[Fact]
		public void C5_15_rotulos_endereco_e_plataforma_nfse()
		{
			var empresa = new EmpresaBO { Natureza = "JURIDICA", CnpjCpf = "12.345.678/0001-90", MunicipioNFSe = "GIF", Repositorio = RepoComMunicipio().Object };
			empresa.AdicionaEndereco(new EmpresaBO.Endereco { Logradouro = "Rua Z", IsSede = false, IdMunicipio = 5 });
			empresa.AdicionaEndereco(Sede());

			// Stripping the punctuation from the formatted CNPJ leaves only its 14 digits.
			Assert.Equal("12345678000190", empresa.CnpjCpfSemFormatacao);
			Assert.Equal("CNPJ 12.345.678/0001-90", empresa.CnpjCpfComRotulo);
			// The municipality code maps to a shared value-object instance, so the check is by
			// reference.
			Assert.Same(PlataformaNFSeVO.Gif, empresa.PlataformaNFSe);
			Assert.Equal("Rua A, 10 - Centro", empresa.EnderecoDaSede.EnderecoCompleto);
			Assert.Equal("Rua A, 10 - Centro - Sorriso - MT", empresa.EnderecoDaSede.EnderecoComMunicipioEEstado);
			Assert.Equal("Rua A, 10 - Centro - Sorriso - MT - 78890-000", empresa.EnderecoDaSede.EnderecoComMunicipioEstadoECep);

			empresa.Natureza = "FISICA";
			empresa.CnpjCpf = "123.456.789-01";
			empresa.MunicipioNFSe = " ";
			Assert.Equal("CPF 123.456.789-01", empresa.CnpjCpfComRotulo);
			// A whitespace-only code yields no platform, and the CPF prefix follows the change of
			// nature.
			Assert.Null(empresa.PlataformaNFSe);
			empresa.CnpjCpf = null;
			// A null document gives an empty label, not a bare prefix.
			Assert.Equal("", empresa.CnpjCpfComRotulo);
		}
	}
}
