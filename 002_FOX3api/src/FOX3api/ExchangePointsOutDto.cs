/*
 * Adds PointExchangeStatus and PresentedItem lists to the fields of SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ExchangePointsOutDto : SingleFoxUserOutDto
	{
		public List<PointExchangeStatus> pointsExchangeStatus { get; set; }

		public List<PresentedItem> presents { get; set; }
	}
}
