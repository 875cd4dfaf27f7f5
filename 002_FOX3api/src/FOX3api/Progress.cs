/*
 * Four stages then COMPLETE = 4; STAGEn has value n minus one, so STAGE3 is 2.
 */
using System;
namespace FOX3api
{
	public enum Progress
	{
		STAGE1=0,
		STAGE2=1,
		STAGE3=2,
		STAGE4=3,
		COMPLETE=4
	}
}
