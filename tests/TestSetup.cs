using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps its state in statics, as it would in one running engine: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup
{
  /// <summary>Points the save files and preferences at a fresh folder for this run.</summary>
  [ModuleInitializer]
  internal static void Initialize()
  {
    string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(folder);
    Environment.SetEnvironmentVariable(UnityEngine.Application.k_dataPathVariable, folder);
  }
}
