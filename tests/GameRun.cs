// Starts the game as the host does, on a fresh data folder, and drives it with the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class GameRun
    {
        readonly StringWriter output = new StringWriter();

        public GameRun(bool editor = false, bool offline = false, string dataPath = null)
        {
            if (dataPath == null)
            {
                dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
                Created.Add(dataPath);
            }
            DataPath = dataPath;
            Session = new HostSession(DataPath, editor, offline, output);
        }

        internal static readonly List<string> Created = new List<string>();

        public string DataPath { get; }

        public HostSession Session { get; }

        public App App => App.Instance;

        /// <summary>Runs the commands and returns what the host printed for them.</summary>
        public string Do(params string[] commands)
        {
            output.GetStringBuilder().Clear();
            foreach (string command in commands)
            {
                Session.Execute(command);
            }
            return output.ToString();
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public static T[] FindAll<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        /// <summary>A player past the tutorial, set up as given, in the lobby.</summary>
        public static GameRun InLobby(Action<UserProperty> setup, bool editor = false, Action beforeTitle = null)
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            setup(run.App.UserProperty);
            run = run.Restart(editor);
            beforeTitle?.Invoke();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5");
            return run;
        }

        /// <summary>Ends this run as the player leaves the game, and starts again on the same data.</summary>
        public GameRun Restart(bool editor = false, bool offline = false)
        {
            Session.Execute("quit");
            return new GameRun(editor, offline, DataPath);
        }
    }

    /// <summary>Removes the data folders its tests made.</summary>
    public abstract class GameTest : IDisposable
    {
        public void Dispose()
        {
            foreach (string path in GameRun.Created)
            {
                try { Directory.Delete(path, true); } catch (IOException) { }
            }
            GameRun.Created.Clear();
        }
    }
}
