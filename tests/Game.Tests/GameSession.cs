using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One running player, as a person starts it, on its own data folder. Each session loads the
    /// game into its own load context, so its static state is its own: a restart is a fresh
    /// start, and two sessions can play each other.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        private readonly StringBuilder output = new StringBuilder();
        private readonly bool ownFolder;
        private readonly bool ownCloud;
        private AssemblyLoadContext context;
        private Assembly game;
        private dynamic player;

        public readonly string DataFolder;
        public readonly string User;
        public readonly string CloudFolder;
        public readonly int Port;

        public GameSession(string dataFolder = null, string user = "tester", int port = 17700, string cloudFolder = null)
        {
            ownFolder = dataFolder == null;
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            ownCloud = cloudFolder == null;
            CloudFolder = cloudFolder ?? Path.Combine(Path.GetTempPath(), "gamecloud-" + Guid.NewGuid().ToString("N"));
            User = user;
            Port = port;
            start();
        }

        private void start()
        {
            string dir = AppContext.BaseDirectory;
            context = new AssemblyLoadContext("session", true);
            context.Resolving += (c, name) =>
            {
                string path = Path.Combine(dir, name.Name + ".dll");
                return File.Exists(path) ? c.LoadFromAssemblyPath(path) : null;
            };
            // The message formatter caches the types it reads, so each session reads with its own copy.
            context.LoadFromAssemblyPath(Path.Combine(dir, "System.Runtime.Serialization.Formatters.dll"));
            Assembly playerAssembly = context.LoadFromAssemblyPath(Path.Combine(dir, "Player.dll"));
            game = context.LoadFromAssemblyPath(Path.Combine(dir, "Game.dll"));
            dynamic settings = Activator.CreateInstance(playerAssembly.GetType("Player.Settings"));
            settings.DataFolder = DataFolder;
            settings.User = User;
            settings.CloudFolder = CloudFolder;
            settings.Port = Port;
            player = Activator.CreateInstance(playerAssembly.GetType("Player.Player"), settings, (TextWriter)new SessionWriter(output));
            player.Start();
        }

        /// <summary>Runs the commands and returns what the player printed meanwhile.</summary>
        public string Run(params string[] commands)
        {
            int from;
            lock (output)
                from = output.Length;
            foreach (string c in commands)
                player.Execute(c);
            lock (output)
                return output.ToString(from, output.Length - from);
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        /// <summary>Quits the player and starts it again on the same data folder.</summary>
        public void Restart()
        {
            player.Quit();
            Assert.Empty(Errors);
            context.Unload();
            start();
        }

        /// <summary>A static field or property of the session's game, e.g. ("SelvaTec.Common.CommonState", "BGMState").</summary>
        public dynamic Static(string typeName, string member)
        {
            Type t = game.GetType(typeName, true);
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = t.GetField(member, flags);
            return f != null ? f.GetValue(null) : t.GetProperty(member, flags).GetValue(null);
        }

        public void SetStatic(string typeName, string member, object value)
        {
            FieldInfo f = game.GetType(typeName, true).GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(null, value is string && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, (string)value) : value);
        }

        /// <summary>Calls a static method of the session's game or its stand-ins.</summary>
        public object Call(string typeName, string method, params object[] args)
        {
            Type t = game.GetType(typeName, true);
            return t.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
        }

        /// <summary>The object at PATH, active or not, found as the player's commands find it.</summary>
        public dynamic Find(string path)
        {
            return game.GetType("UnityEngine.Host").GetMethod("Find").Invoke(null, new object[] { path, false });
        }

        public bool IsActive(string path)
        {
            return Find(path).activeInHierarchy;
        }

        /// <summary>The first component of type typeName on the object at PATH.</summary>
        public dynamic Component(string path, string typeName)
        {
            dynamic go = Find(path);
            return go == null ? null : go.GetComponent(game.GetType(typeName, true));
        }

        public Type GameType(string typeName)
        {
            return game.GetType(typeName, true);
        }

        /// <summary>The exceptions game code threw and the player logged, as Unity does.</summary>
        public System.Collections.IList Errors
        {
            get { return (System.Collections.IList)Static("UnityEngine.Host", "Errors"); }
        }

        /// <summary>Quits the player; a game exception logged on the way fails the test.</summary>
        public void Dispose()
        {
            try
            {
                player.Quit();
                if (Errors.Count > 0)
                    throw new InvalidOperationException("the game logged " + Errors.Count + " exception(s): " + Errors[0]);
            }
            finally
            {
                context.Unload();
                if (ownFolder && Directory.Exists(DataFolder))
                    Directory.Delete(DataFolder, true);
                if (ownCloud && Directory.Exists(CloudFolder))
                    Directory.Delete(CloudFolder, true);
            }
        }

        private class SessionWriter : TextWriter
        {
            private readonly StringBuilder sb;

            public SessionWriter(StringBuilder sb)
            {
                this.sb = sb;
            }

            public override Encoding Encoding { get { return Encoding.UTF8; } }

            public override void Write(char value)
            {
                lock (sb)
                    sb.Append(value);
            }

            public override void Write(string value)
            {
                lock (sb)
                    sb.Append(value);
            }
        }
    }
}
