/*
 * Checks that an accounting export BO copies every simple property of a filled DTO except Id.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Xunit;

namespace Domain.Tests.C0
{
	public class ExportacaoContabilBOTests
	{
		[Fact]
		public void C0_56_registra_a_exportacao_contabil()
		{
			var dto = Fakes.Preenchido<ExportacaoContabilDTO>();
			var bo = new ExportacaoContabilBO();
			bo.Atualiza(dto);
			Fakes.Copiou(dto, bo, "Id");
		}
	}
}
