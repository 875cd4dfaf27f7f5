/*
 * Holds one string, eventsMd5, which each class built on it inherits.
 */
namespace FOX3api
{
	public class BaseInputDto
	{
		public string eventsMd5 { get; set; }
	}
}
