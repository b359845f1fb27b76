/*
 * Checks that VeiculoBO.Atualiza copies the DTO fields, and that Proprietario is read through the
 * repository from IdProprietario when the property is accessed.
 */
using System;
using DataTransfer.DTO;
using Domain.interfaces;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C3
{
	public class VeiculoBOTests
	{
		[Fact]
		public void C3_25_atualiza_veiculo_e_busca_proprietario()
		{
			var repo = new Mock<IRepositorio>();
			var proprietario = new ProprietarioDeVeiculoBO();
			repo.Com(r => r.ProprietariosDeVeiculos).Setup(p => p.ConsultaProprietario(5)).Returns(proprietario);
			var veiculo = new VeiculoBO { Repositorio = repo.Object };
			veiculo.Atualiza(new VeiculoDTO { Placa = "ABC1D23", Tara = 15000, CapacidadeKg = 37000, IdProprietario = 5, IsVeiculoDeTracao = true });

			Assert.Equal("ABC1D23", veiculo.Placa);
			Assert.Equal(37000, veiculo.CapacidadeKg);
			Assert.Same(proprietario, veiculo.Proprietario);
			// The loaded owner receives the vehicle's repository.
			Assert.Same(repo.Object, proprietario.Repositorio);
			veiculo.Atualiza(new VeiculoDTO { IdProprietario = 6 });
			// Id 6 has no setup, so reading Proprietario throws instead of returning null.
			Assert.Equal("Proprietário não encontrado!", Assert.Throws<Exception>(() => veiculo.Proprietario).Message);
			veiculo.Atualiza(new VeiculoDTO());
			// When the DTO carries no owner id, Proprietario is null and does not throw.
			Assert.Null(veiculo.Proprietario);
		}
	}
}
