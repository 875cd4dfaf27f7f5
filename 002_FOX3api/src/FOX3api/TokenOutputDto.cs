namespace FOX3api
{
	/// <summary>
	/// Dto that forms a basis for all the requests with a service timestamp,
	/// that may force the client updating its master data version.
	/// </summary>
	public class TokenOutputDto : AbstractOutputDto
	{
		/// <summary>
		/// Latest client version known to the server.
		/// </summary>
		public string lastClientVersion { get; set; }
		/// <summary>
		/// Master data version; a different value from the cached one means the client should
		/// refresh its master data.
		/// </summary>
		public long mdversion { get; set; }
		/// <summary>
		/// Server time as a long, usable in place of the device clock.
		/// </summary>
		public long serverTime { get; set; }

		public string token { get; set; }
	}
}
