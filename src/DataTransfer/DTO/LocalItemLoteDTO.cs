/*
 * Keys an item at a location, with an optional lot; a null IdLote means no lot.
 */
namespace DataTransfer.DTO
{
	public class LocalItemLoteDTO
	{
		public int IdItem { get; set; }
		public int IdLocal { get; set; }
		public int? IdLote { get; set; }
	}
}
