/*
 * Adds lists of ClientAverage and ClientCounter entries to BaseInputDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class MetricsInDto : BaseInputDto
	{
		public List<ClientAverage> averages { get; set; }

		public List<ClientCounter> counters { get; set; }
	}
}
