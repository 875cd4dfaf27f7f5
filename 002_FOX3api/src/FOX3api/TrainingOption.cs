/*
 * Describes one training choice: id, title, achievementText, trainingType, trainingLevel,
 * requiredPower, grantXP and weight. The class only stores these values and applies none of them.
 */
using FOX3api;

namespace FOX3api
{
	public class TrainingOption
	{
		public TrainingOption()
		{
		}

		public string achievementText
		{
			get;
			set;
		}

		public int grantXP
		{
			get;
			set;
		}

		public int id
		{
			get;
			set;
		}

		public int requiredPower
		{
			get;
			set;
		}

		public string title
		{
			get;
			set;
		}

		public int trainingLevel
		{
			get;
			set;
		}

		public TrainingType trainingType
		{
			get;
			set;
		}

		public int weight
		{
			get;
			set;
		}
	}
}
