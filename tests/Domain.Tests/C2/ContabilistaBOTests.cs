/*
 * Tests ContabilistaBO: Atualiza copies each DTO field onto the object, and changing IdMunicipio
 * reloads Municipio through the repository before the Municipio notification is raised.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.IRPF;
using Moq;
using Xunit;

namespace Domain.Tests.C2
{
	public class ContabilistaBOTests
	{
		[Fact]
		public void C2_25_contabilista_copia_os_dados()
		{
			var contabilista = new ContabilistaBO();
			contabilista.Atualiza(new ContabilistaDTO { Nome = "Ana", Crc = "PR-1234", Cpf = "12345678909", IdMunicipio = 4106902, Email = "ana@x.com", Ativo = true });
			Assert.Equal(("Ana", "PR-1234", "12345678909", 4106902, "ana@x.com", true), (contabilista.Nome, contabilista.Crc, contabilista.Cpf, contabilista.IdMunicipio, contabilista.Email, contabilista.Ativo));
		}

		[Fact]
		public void C2_25_ouvinte_le_o_municipio_novo()
		{
			var repo = Fakes.Repo();
			repo.M(r => r.Municipios).Setup(m => m.ConsultaMunicipio(It.IsAny<int>())).Returns((int id) => new Domain.Financeiro.MunicipioBO { Id = id });
			var contabilista = new ContabilistaBO { Repositorio = repo.Object, IdMunicipio = 1 };
			Assert.Equal(1, contabilista.Municipio.Id);
			var lidos = new List<int>();
			// Reading Municipio inside the handler and getting [2] shows a single notification,
			// with the new municipality already loaded.
			contabilista.PropertyChanged += (s, e) => { if (e.PropertyName == "Municipio") lidos.Add(contabilista.Municipio.Id); };
			contabilista.IdMunicipio = 2;
			Assert.Equal(new[] { 2 }, lidos);
		}
	}
}
