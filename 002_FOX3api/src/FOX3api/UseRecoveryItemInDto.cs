/*
 * Adds only a ConfigRecoveryType value to BaseInputDto.
 */
namespace FOX3api
{
	public class UseRecoveryItemInDto : BaseInputDto
	{
		public ConfigRecoveryType type { get; set; }
	}
}
