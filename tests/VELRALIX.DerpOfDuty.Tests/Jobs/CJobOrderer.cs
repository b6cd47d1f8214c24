using System;
using System.Collections.Generic;
using System.Linq;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace VELRALIX.DerpOfDuty.Tests.Jobs
{
	/// <summary>
	/// The job tests share one running game. Exiting ends it for good, so the exit test runs
	/// last, and the crash test, which has to clear the game's crash state, just before it.
	/// </summary>
	public sealed class CJobOrderer : ITestCaseOrderer
	{
		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> pTestCases) where T : ITestCase
		{
			string[] sLast = { nameof(JobTests.ExceptionInUpdateShowsTheCrashScreen), nameof(JobTests.StartThenBackTwiceExitsTheGame) };
			return pTestCases.OrderBy(p => Array.IndexOf(sLast, p.TestMethod.Method.Name)).ThenBy(p => p.TestMethod.Method.Name);
		}
	}
}
