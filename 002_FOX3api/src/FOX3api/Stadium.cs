/*
 * Bundles three config objects for a stadium: the stadium itself, its environment and its
 * lighting, each set independently.
 */
namespace FOX3api
{
	public class Stadium
	{
		public Stadium()
		{
		}

		public ConfigStadium stadium
		{
			get;
			set;
		}

		public ConfigStadiumEnvironment stadiumEnvironment
		{
			get;
			set;
		}

		public ConfigStadiumLighting stadiumLighting
		{
			get;
			set;
		}
	}
}
