/*
 * Declares an empty class with no members.
 */
namespace DataTransfer.DTO
{
	public class ReciboDTO
	{
	}
}
