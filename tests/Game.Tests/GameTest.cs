using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts the game from SplashScene in a data folder of its own.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string m_Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest() : this(true) { }

        protected GameTest(bool behindLicence)
        {
            Host.Game.Output = null;
            Host.Game.Start(m_Dir);
            if (behindLicence) AcceptTrial();
        }

        /// <summary>The way to the scenes past LicenseScene, which then opens LoginScene: on the
        /// first run its trial, accepted; later runs tick straight on.</summary>
        internal static void AcceptTrial()
        {
            Host.Game.Do("scene LicenseScene");
            if (Host.Game.Find("AcceptButton") != null) Host.Game.Click("AcceptButton");
            else Host.Game.Frames(1);
        }

        /// <summary>The host's assets for every test class, before any test: the game's image
        /// table loads its images once a process.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Assets() { Resources.Assets = Host.Game.Asset; }

        protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

        public virtual void Dispose()
        {
            try { Directory.Delete(m_Dir, true); } catch (IOException) { }
        }
    }
}
