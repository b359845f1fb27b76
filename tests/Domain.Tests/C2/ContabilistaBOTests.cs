using DataTransfer.DTO;
using Domain.IRPF;
using Xunit;

namespace Domain.Tests.C2
{
	public class ContabilistaBOTests
	{
		[Fact]
		public void C2_25_contabilista_copia_os_dados()
		{
			var contabilista = new ContabilistaBO();
			// Every DTO field, including the municipality id and the active flag, must be copied
			// onto the BO unchanged.
			contabilista.Atualiza(new ContabilistaDTO { Nome = "Ana", Crc = "PR-1234", Cpf = "12345678909", IdMunicipio = 4106902, Email = "ana@x.com", Ativo = true });
			Assert.Equal(("Ana", "PR-1234", "12345678909", 4106902, "ana@x.com", true), (contabilista.Nome, contabilista.Crc, contabilista.Cpf, contabilista.IdMunicipio, contabilista.Email, contabilista.Ativo));
		}
	}
}
