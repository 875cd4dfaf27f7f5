/*
 * Carries gameVer, osVer and a list of ClientLog entries, plus eventsMd5.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ClientLogInDto : BaseInputDto
	{
		public string gameVer { get; set; }

		public List<ClientLog> logs { get; set; }

		public string osVer { get; set; }
	}
}
