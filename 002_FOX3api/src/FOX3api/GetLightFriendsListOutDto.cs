/*
 * Adds a list of LightFriend entries to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GetLightFriendsListOutDto : SingleFoxUserOutDto
	{
		public List<LightFriend> friends { get; set; }
	}
}
