/*
 * Declares an interface with no members, so implementing it adds no obligations.
 */
namespace DataTransfer.Interfaces
{
	public interface IFiltroDoFluxoDeCaixaProjetadoDTO
	{
	}
}
