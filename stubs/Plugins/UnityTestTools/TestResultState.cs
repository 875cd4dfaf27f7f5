// Stand-in for Unity Test Tools' UnityTest.TestResultState: the game's ITestResult only names the type.
namespace UnityTest
{
	public enum TestResultState : byte
	{
	}
}
