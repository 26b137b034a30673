// Stand-in for the host's core services: severities, help contexts and the environment.
using System;
using System.Diagnostics;

namespace torneTec.SystemDesk.Core
{
    /// <summary>Severity of a message, ordered from lowest to highest.</summary>
    public enum Severity
    {
        /// <summary>Information.</summary>
        Info,
        /// <summary>Warning.</summary>
        Warning,
        /// <summary>Error.</summary>
        Error
    }

    /// <summary>A help page that can be shown.</summary>
    public interface IHelpContext
    {
        /// <summary>Shows the help page.</summary>
        void Show();
    }

    /// <summary>Creates help contexts. There is no help system: showing one only writes a trace line.</summary>
    public static class HelpManager
    {
        /// <summary>Creates the help context of a module and context id.</summary>
        public static IHelpContext CreateHelpContext(int mainModuleNumber, int subModuleNumber, int contextId)
        {
            return new HelpContext(mainModuleNumber + "." + subModuleNumber + "." + contextId);
        }

        private class HelpContext : IHelpContext
        {
            private readonly string id;

            public HelpContext(string id)
            {
                this.id = id;
            }

            public void Show()
            {
                Trace.WriteLine("Help context " + id);
            }
        }
    }

    /// <summary>The application's environment.</summary>
    public static class EnvironmentManager
    {
        /// <summary>Gets or sets the project root directory; by default the current directory.</summary>
        public static string ProjectRoot { get; set; } = Environment.CurrentDirectory;
    }
}
