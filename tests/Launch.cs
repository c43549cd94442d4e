using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Launch {
	public static string NewPrefs() {
		return Path.Combine(Directory.CreateTempSubdirectory("cups").FullName, "prefs.json");
	}
}
