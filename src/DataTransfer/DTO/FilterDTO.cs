/*
 * Abstract base: every concrete filter must implement Descriptions, which returns a map from
 * string keys to string values.
 */
using System.Collections.Generic;

namespace DataTransfer.DTO
{
	public abstract class FilterDTO
	{
		public abstract Dictionary<string, string> Descriptions();
	}
}
