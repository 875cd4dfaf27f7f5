/*
 * Outcome of one training, holding the completed option, success level and trainee. It also gives
 * counts of balls, tickets and training points, and flags for level-up and kadai completion.
 */
namespace FOX3api 
{
	public class EndTrainingReport 
	{
		public int balls { get; set; }
		public TrainingOption completedTraining { get; set; }
		public bool kadaiCompleted { get; set; }
		public bool levelUp { get; set; }
		public SuccessType successLevel { get; set; }
		public int tickets { get; set; }
		public KadaiSelectedForTraining trainee { get; set; }
		public int trainingPts { get; set; }
	}
}
